/*
 * Runs one import or export job whose type and target are fixed at construction. Work dispatches
 * on the type. It maps IOException and UnauthorizedAccessException to 4203 and XmlException to
 * 4202, and any other exception propagates. Exports load each record by ID and write either XML
 * through XmlTextWriter or a labelled text format. Imports parse those same formats and store each
 * record through SaveData. Each job sets ProgressMax before its loop and moves the progress one
 * step per record. Cancel only sets a volatile flag that loops check between records, so a
 * cancelled job returns 0 and leaves a partial file or partly imported data.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using SYRAVIO.GeneralBase;
using SYRAVIO.VALBETOR.DataManage.Entity;

namespace SYRAVIO.VALBETOR.UI.ImportExport
{
    /// <summary>
    /// 资料库的导入导出（由 FrmImportExport 在工作线程中调用）。
    /// 工作类型：0 导出文件夹（含下级文件夹和其中的数据，XML）；1 把导出的文件夹导入到当前文件夹下；
    /// 2 导出当前文件夹中的数据；3 把数据导入到当前文件夹；4 导出选中的数据。
    /// 数据文件按扩展名取格式：.xml 为 XML，其他为文本。
    /// 文件夹文件：&lt;Directory Name Desc TagType&gt; 下为 &lt;Data&gt; 与下级 &lt;Directory&gt;；
    /// 数据 XML：&lt;DataList&gt; 下为 &lt;Data&gt;，其子元素为 Title、URL、Author、Source、SourceReleaseTime、
    /// Image、SourceFile、Desc、Content、ResourceID、TagType、CreateTime、Tags。
    /// </summary>
    public class ImportExportData : IProgressWorking
    {
        /// <summary>
        /// 文本格式中一条数据的结束行
        /// </summary>
        private const string TextSeparator = "----------------------------------------";
        /// <summary>
        /// Export writes CreateTime in this fixed form, and import reads it back with
        /// Convert.ToDateTime.
        /// </summary>
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// 文本格式的单行字段：标签文字与数据字段，顺序即写出的顺序
        /// </summary>
        private static readonly string[] TextLabels = { "标题：", "网址：", "作者：", "来源：", "发布时间：", "图片：", "附件：", "标签：" };
        /// <summary>
        /// These labels stand alone on their own lines and open the multi-line sections that follow
        /// them.
        /// </summary>
        private const string TextDesc = "摘要：";
        private const string TextContent = "内容：";

        /// <summary>
        /// Selects the branch in Work: 0 to 4, and any other value does nothing.
        /// </summary>
        private int m_WorkType;
        /// <summary>
        /// 类型 0 到 3 为当前文件夹的ID，类型 4 为以','分隔的数据ID
        /// </summary>
        private string m_OtherInfo;
        /// <summary>
        /// Volatile because Cancel is called from another thread while Work runs on the worker
        /// thread.
        /// </summary>
        private volatile bool m_Cancel = false;
        private IShowProgress m_Progress;

        public ImportExportData(int WorkType, string OtherInfo)
        {
            m_WorkType = WorkType;
            m_OtherInfo = OtherInfo;
        }

        #region IProgressWorking 成员

        public int WorkType
        {
            get { return m_WorkType; }
        }

        /// <summary>
        /// 做导入或导出，返回 0 表示完成（或已取消），否则为消息号：4202 文件格式不对，4203 读写文件失败
        /// </summary>
        public int Work(string FileName, IShowProgress Progress, ShowMessageWraper MessageBox)
        {
            // Stored first so every helper below can report progress.
            m_Progress = Progress;
            try
            {
                switch (m_WorkType)
                {
                    case 0:
                        // A non-numeric m_OtherInfo throws FormatException, which is not among the
                        // caught exceptions.
                        return ExportDirectory(FileName, Convert.ToInt32(m_OtherInfo));
                    case 1:
                        return ImportDirectory(FileName, Convert.ToInt32(m_OtherInfo));
                    case 2:
                        return ExportData(FileName, GetDataIDsInDir(Convert.ToInt32(m_OtherInfo)));
                    case 3:
                        return ImportData(FileName, Convert.ToInt32(m_OtherInfo));
                    case 4:
                        // Type 4 parses a comma-separated list of IDs rather than a single folder
                        // ID.
                        return ExportData(FileName, GetDataIDs(m_OtherInfo));
                }
            }
            catch (IOException)
            {
                // Covers a missing file, a bad path or a read or write error.
                return 4203;
            }
            catch (UnauthorizedAccessException)
            {
                return 4203;
            }
            catch (XmlException)
            {
                // Malformed XML during Load ends up here. The explicit root-name checks return
                // 4202 too.
                return 4202;
            }
            // Reached for an unknown work type, which does nothing.
            return 0;
        }

        public void Cancel()
        {
            m_Cancel = true;
        }

        #endregion

        #region 导出

        /// <summary>
        /// 文件夹中数据的ID
        /// </summary>
        private static int[] GetDataIDsInDir(int DirID)
        {
            int count;
            // Selects rows whose TBDirectoryID equals DirID, ordered by TBID; column 0 of each row
            // is the record ID.
            DataTable dt = new EntityDataTable().GetAllEntityByValues(new object[] { DirID }, new string[] { "TBDirectoryID" }, "TBID",
                new string[] { "TBID" }, new string[] { "0" }, 0, 0, out count);
            int[] ids = new int[dt.Rows.Count];
            for (int i = 0; i < ids.Length; i++)
                ids[i] = Convert.ToInt32(dt.Rows[i][0]);
            return ids;
        }

        private static int[] GetDataIDs(string Ids)
        {
            ArrayList list = new ArrayList();
            // For example, "3, ,12," gives [3, 12]. Blank entries are skipped, and a non-numeric
            // entry throws FormatException.
            foreach (string id in Ids.Split(','))
                if (id.Trim().Length > 0) list.Add(Convert.ToInt32(id.Trim()));
            return (int[])list.ToArray(typeof(int));
        }

        private static bool IsXmlFile(string FileName)
        {
            // The comparison ignores case, so ".XML" also counts as XML.
            return Path.GetExtension(FileName).ToLower() == ".xml";
        }

        private int ExportData(string FileName, int[] Ids)
        {
            // The total is the number of IDs, even if the job is cancelled part way.
            m_Progress.ProgressMax = Ids.Length;
            if (IsXmlFile(FileName))
            {
                // Creates the file or overwrites an existing one.
                using (XmlTextWriter xw = new XmlTextWriter(FileName, Encoding.UTF8))
                {
                    xw.Formatting = Formatting.Indented;
                    xw.WriteStartDocument();
                    xw.WriteStartElement("DataList");
                    foreach (int id in Ids)
                    {
                        // Cancelling stops before the next record, but the closing tags below are
                        // still written, so the file stays well-formed.
                        if (m_Cancel) break;
                        WriteData(xw, new EntityDataTable(id));
                    }
                    xw.WriteEndElement();
                    xw.WriteEndDocument();
                }
            }
            else
            {
                // false means an existing file is overwritten rather than appended to.
                using (StreamWriter sw = new StreamWriter(FileName, false, Encoding.UTF8))
                {
                    foreach (int id in Ids)
                    {
                        if (m_Cancel) break;
                        EntityDataTable data = new EntityDataTable(id);
                        // The order must match TextLabels, because import stores each line at the
                        // index of its label.
                        string[] values = { data.TBTitle, data.TBURL, data.TBAuthor, data.TBSource, data.TBSourceReleaseTime,
                            data.TBImage, data.TBSourceFile, EntityDataTable.GetTagsByDataID(id) };
                        for (int i = 0; i < TextLabels.Length; i++)
                            sw.WriteLine(TextLabels[i] + values[i].Replace("\r", "").Replace("\n", " "));
                        sw.WriteLine(TextDesc);
                        // The summary and content are written as they are, across as many lines as
                        // they contain.
                        sw.WriteLine(data.TBDesc);
                        sw.WriteLine(TextContent);
                        sw.WriteLine(data.TBContent);
                        // This separator line is what the text reader uses to end a record.
                        sw.WriteLine(TextSeparator);
                        m_Progress.AddProgress(data.TBTitle, 0);
                    }
                }
            }
            return 0;
        }

        private void WriteData(XmlTextWriter xw, EntityDataTable data)
        {
            xw.WriteStartElement("Data");
            xw.WriteElementString("Title", data.TBTitle);
            xw.WriteElementString("URL", data.TBURL);
            xw.WriteElementString("Author", data.TBAuthor);
            xw.WriteElementString("Source", data.TBSource);
            xw.WriteElementString("SourceReleaseTime", data.TBSourceReleaseTime);
            xw.WriteElementString("Image", data.TBImage);
            xw.WriteElementString("SourceFile", data.TBSourceFile);
            xw.WriteElementString("Desc", data.TBDesc);
            xw.WriteElementString("Content", data.TBContent);
            xw.WriteElementString("ResourceID", data.TBResourceID.ToString());
            xw.WriteElementString("TagType", data.TBTagType.ToString());
            xw.WriteElementString("CreateTime", data.TBCreateTime.ToString(TimeFormat));
            xw.WriteElementString("Tags", EntityDataTable.GetTagsByDataID(data.TBID));
            xw.WriteEndElement();
            // One progress step per record, in both folder and data-list exports.
            m_Progress.AddProgress(data.TBTitle, 0);
        }

        private int ExportDirectory(string FileName, int DirID)
        {
            EntityDirectory dir = new EntityDirectory(DirID);
            // The total counts the data in this folder and in all nested folders, matching one
            // step per WriteData.
            m_Progress.ProgressMax = CountDirectory(dir);
            using (XmlTextWriter xw = new XmlTextWriter(FileName, Encoding.UTF8))
            {
                xw.Formatting = Formatting.Indented;
                xw.WriteStartDocument();
                // The chosen folder itself becomes the root Directory element.
                WriteDirectory(xw, dir);
                xw.WriteEndDocument();
            }
            return 0;
        }

        /// <summary>
        /// 文件夹及其下级文件夹中的数据条数，作为进度的总数
        /// </summary>
        private static int CountDirectory(EntityDirectory dir)
        {
            // Adds the folder's own data count to each subfolder's total. A folder with 4 items
            // and subfolders holding 3 and 0 gives 7.
            int count = EntityDataTable.DataCountInDir(dir.TBID);
            EntityBaseIDParent[] subs = dir.GetSubEntityArray();
            if (subs != null)
                foreach (EntityDirectory sub in subs)
                    count += CountDirectory(sub);
            return count;
        }

        private void WriteDirectory(XmlTextWriter xw, EntityDirectory dir)
        {
            xw.WriteStartElement("Directory");
            xw.WriteAttributeString("Name", dir.TBName);
            xw.WriteAttributeString("Desc", dir.TBDesc);
            xw.WriteAttributeString("TagType", dir.TBTagType.ToString());
            // Data is written before subfolders, so a folder's Data elements come before its
            // nested Directory elements.
            foreach (int id in GetDataIDsInDir(dir.TBID))
            {
                if (m_Cancel) break;
                WriteData(xw, new EntityDataTable(id));
            }
            EntityBaseIDParent[] subs = dir.GetSubEntityArray();
            if (subs != null)
                foreach (EntityDirectory sub in subs)
                    if (!m_Cancel) WriteDirectory(xw, sub);
            xw.WriteEndElement();
        }

        #endregion

        #region 导入

        private int ImportDirectory(string FileName, int ParentID)
        {
            XmlDocument doc = new XmlDocument();
            // A missing file throws FileNotFoundException, an IOException, so Work returns 4203.
            doc.Load(FileName);
            XmlElement root = doc.DocumentElement;
            // Rejects the file before anything is imported.
            if (root.Name != "Directory")
                return 4202;
            // "//Data" counts Data elements at any depth, giving one step per ReadData in the
            // recursion.
            m_Progress.ProgressMax = root.SelectNodes("//Data").Count;
            ReadDirectory(root, ParentID);
            return 0;
        }

        /// <summary>
        /// 在 ParentID 下建文件夹（已有同名文件夹时并入它），再导入其中的数据和下级文件夹
        /// </summary>
        private void ReadDirectory(XmlElement xe, int ParentID)
        {
            string name = xe.GetAttribute("Name");
            EntityDirectory dir = null;
            // Matches by name among ParentID's subfolders, and the last match wins. Importing
            // "News" under a parent that already has "News" merges into it, and the file's Desc
            // and TagType are ignored.
            EntityBaseIDParent[] subs = new EntityDirectory(ParentID).GetSubEntityArray();
            if (subs != null)
                foreach (EntityDirectory sub in subs)
                    if (sub.TBName == name) dir = sub;
            if (dir == null)
            {
                dir = new EntityDirectory();
                dir.TBName = name;
                dir.TBDesc = xe.GetAttribute("Desc");
                // An empty TagType attribute becomes 0.
                dir.TBTagType = xe.GetAttribute("TagType").Length > 0 ? Convert.ToInt32(xe.GetAttribute("TagType")) : 0;
                dir.TBParentID = ParentID;
                // TBID is read only after Update, when the folder's data and subfolders are
                // imported.
                dir.Update();
            }
            foreach (XmlNode xn in xe.ChildNodes)
            {
                // Returning here unwinds the recursion, because each caller's loop checks the flag
                // again.
                if (m_Cancel) return;
                // Elements other than Data and Directory are ignored.
                if (xn.Name == "Data")
                    ReadData((XmlElement)xn, dir.TBID);
                else if (xn.Name == "Directory")
                    ReadDirectory((XmlElement)xn, dir.TBID);
            }
        }

        private int ImportData(string FileName, int DirID)
        {
            if (IsXmlFile(FileName))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(FileName);
                if (doc.DocumentElement.Name != "DataList")
                    return 4202;
                // Only Data elements directly under DataList are imported.
                XmlNodeList list = doc.DocumentElement.SelectNodes("Data");
                m_Progress.ProgressMax = list.Count;
                foreach (XmlElement xe in list)
                {
                    if (m_Cancel) break;
                    ReadData(xe, DirID);
                }
                return 0;
            }

            // Every file without the .xml extension is parsed as text.
            ArrayList records = ReadTextRecords(FileName);
            if (records == null)
                return 4202;
            m_Progress.ProgressMax = records.Count;
            foreach (string[] values in records)
            {
                if (m_Cancel) break;
                EntityDataTable data = new EntityDataTable();
                // values follows ReadTextRecords's order: indexes 0 to 6 are single-line fields, 7
                // is the tags, 8 the summary and 9 the content.
                data.TBTitle = values[0];
                data.TBURL = values[1];
                data.TBAuthor = values[2];
                data.TBSource = values[3];
                data.TBSourceReleaseTime = values[4];
                data.TBImage = values[5];
                data.TBSourceFile = values[6];
                data.TBDesc = values[8];
                data.TBContent = values[9];
                SaveData(data, DirID, values[7]);
            }
            return 0;
        }

        /// <summary>
        /// 读文本格式：每条数据为各单行字段、"摘要："后的若干行、"内容："后直到结束行的若干行。
        /// 返回每条的 {标题,网址,作者,来源,发布时间,图片,附件,标签,摘要,内容}；格式不对时返回 null
        /// </summary>
        private static ArrayList ReadTextRecords(string FileName)
        {
            ArrayList records = new ArrayList();
            string[] values = null;
            StringBuilder multi = null;
            // Controls the joining so a section does not start with a line break.
            bool firstLine = true;
            int part = 0; // 0 单行字段，1 摘要，2 内容
            // A byte order mark, if present, overrides the UTF-8 default.
            using (StreamReader sr = new StreamReader(FileName, Encoding.UTF8, true))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    if (values == null)
                    {
                        // Blank lines between records are skipped. Inside a record, a blank
                        // single-line field fails the label match below.
                        if (line.Trim().Length == 0) continue;
                        // Every field starts as "", so a missing label or section leaves that
                        // field empty.
                        values = new string[10];
                        for (int i = 0; i < values.Length; i++) values[i] = "";
                        part = 0;
                    }
                    if (line == TextSeparator)
                    {
                        // A separator before the content section means a malformed record.
                        if (part != 2) return null;
                        values[9] = multi.ToString();
                        records.Add(values);
                        values = null;
                        continue;
                    }
                    // The content label is recognised only before content starts, so the same text
                    // inside the content is kept as an ordinary line.
                    if (part < 2 && line == TextContent)
                    {
                        // A summary section ends when content starts. Without a summary label,
                        // index 8 stays "".
                        if (part == 1) values[8] = multi.ToString();
                        multi = new StringBuilder();
                        firstLine = true;
                        part = 2;
                        continue;
                    }
                    if (part == 0 && line == TextDesc)
                    {
                        multi = new StringBuilder();
                        firstLine = true;
                        part = 1;
                        continue;
                    }
                    if (part == 0)
                    {
                        // Matches the line to a label by prefix. For example, "标题：abc" gives i = 0
                        // and stores "abc".
                        int i = Array.FindIndex(TextLabels, delegate(string label) { return line.StartsWith(label); });
                        // Any other line in the single-line part makes the whole file invalid.
                        if (i < 0) return null;
                        values[i] = line.Substring(TextLabels[i].Length);
                    }
                    else
                    {
                        // Lines are joined with CRLF. For example, "a" then "b" gives "a\r\nb".
                        if (!firstLine) multi.Append("\r\n");
                        multi.Append(line);
                        firstLine = false;
                    }
                }
            }
            // 最后一条缺少结束行时格式不对
            if (values != null) return null;
            // An empty file gives an empty list, so the import saves nothing and returns 0.
            return records;
        }

        private void ReadData(XmlElement xe, int DirID)
        {
            EntityDataTable data = new EntityDataTable();
            data.TBTitle = GetChildText(xe, "Title");
            data.TBURL = GetChildText(xe, "URL");
            data.TBAuthor = GetChildText(xe, "Author");
            data.TBSource = GetChildText(xe, "Source");
            data.TBSourceReleaseTime = GetChildText(xe, "SourceReleaseTime");
            data.TBImage = GetChildText(xe, "Image");
            data.TBSourceFile = GetChildText(xe, "SourceFile");
            data.TBDesc = GetChildText(xe, "Desc");
            data.TBContent = GetChildText(xe, "Content");
            // A missing or empty numeric field keeps the entity's default, and a non-numeric one
            // throws FormatException.
            if (GetChildText(xe, "ResourceID").Length > 0)
                data.TBResourceID = Convert.ToInt32(GetChildText(xe, "ResourceID"));
            if (GetChildText(xe, "TagType").Length > 0)
                data.TBTagType = Convert.ToInt32(GetChildText(xe, "TagType"));
            if (GetChildText(xe, "CreateTime").Length > 0)
                data.TBCreateTime = Convert.ToDateTime(GetChildText(xe, "CreateTime"));
            SaveData(data, DirID, GetChildText(xe, "Tags"));
        }

        private static string GetChildText(XmlElement xe, string Name)
        {
            // Looks only at a direct child with this name; when there is none the field becomes
            // "".
            XmlNode xn = xe.SelectSingleNode(Name);
            return xn == null ? "" : xn.InnerText;
        }

        /// <summary>
        /// 存入文件夹并设标签；文件夹中已有同一网址的数据时不存
        /// </summary>
        private void SaveData(EntityDataTable data, int DirID, string Tags)
        {
            // Progress advances before the save, so a record that SaveTo skips still counts one
            // step.
            m_Progress.AddProgress(data.TBTitle, 0);
            // Tags is the same string GetTagsByDataID produced on export.
            data.SaveTo(DirID, Tags);
        }

        #endregion
    }
}
