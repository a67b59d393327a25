/*
 * Turns the rows of a data table into an items/item XML fragment for uploading and returns it as a
 * string. Each row gets fixed child elements from named columns, plus image and attachment groups
 * whose link attribute holds the file path.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;

namespace SYRAVIO.VALBETOR.DataManage.Comm
{
	/// <summary>
	/// 把要同步的资料库数据写成上传用的XML片段：
	/// items/item(title,url,author,source,releasetime,desc,content,images/image[@link],appendixs/appendix[@link])
	/// </summary>
	public class CreateUploadData
	{
		public CreateUploadData() { }

		/// <param name="Data">DataTable表的行</param>
		/// <param name="SettingPath">程序目录，相对路径的图片与附件以此为根</param>
		public string CreateData(DataTable Data, string SettingPath)
		{
			StringWriter sw = new StringWriter();
			// WriteStartDocument is never called, so the result has no XML declaration.
			XmlTextWriter xw = new XmlTextWriter(sw);
			xw.WriteStartElement("items");
			foreach (DataRow dr in Data.Rows)
			{
				xw.WriteStartElement("item");
				xw.WriteElementString("title", dr["Title"].ToString());
				xw.WriteElementString("url", dr["URL"].ToString());
				xw.WriteElementString("author", dr["Author"].ToString());
				xw.WriteElementString("source", dr["Source"].ToString());
				xw.WriteElementString("releasetime", dr["SourceReleaseTime"].ToString());
				xw.WriteElementString("desc", dr["Desc"].ToString());
				xw.WriteElementString("content", dr["Content"].ToString());
				WriteFile(xw, "images", "image", dr["Image"].ToString(), SettingPath);
				WriteFile(xw, "appendixs", "appendix", dr["SourceFile"].ToString(), SettingPath);
				xw.WriteEndElement();
			}
			xw.WriteEndElement();
			// Closing flushes the writer before the buffer is read.
			xw.Close();
			return sw.ToString();
		}

		private static void WriteFile(XmlTextWriter xw, string Group, string Name, string File, string SettingPath)
		{
			xw.WriteStartElement(Group);
			// The group element is always written and is left empty when the column is empty; at
			// most one child is written per group.
			if (File.Length > 0)
			{
				xw.WriteStartElement(Name);
				// Relative paths are resolved against SettingPath.
				xw.WriteAttributeString("link", Path.IsPathRooted(File) ? File : Path.Combine(SettingPath, File));
				xw.WriteEndElement();
			}
			xw.WriteEndElement();
		}
	}
}
