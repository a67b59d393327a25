/*
 * Wraps an export-data object loaded from JobSearch.dll behind named commands. Each command is
 * sent as newline-separated text and returns the reply string. ExtractKeysAbs queues
 * keyword-extraction tasks with a search manager and reports counts of remaining and completed
 * tasks to one callback. CreateObject must run first and Initial before GetUrl, since GetUrl
 * appends the client info that Initial stores.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using SYRAVIO.VALBETOR.SDManager;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.DalvoLin.ExportData;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.TaskManager;
using SYRAVIO.VALBETOR.UI.Task;
using SYRAVIO.GeneralBase;

namespace  SYRAVIO.VALBETOR.UI
{
	#region JobSearchAdapter
	public class JobSearchAdapter
	{
		private string ClientInfo;
		public class UrlType
		{			
			public const int PersonalPage = 100;
			public const int PositionInfo = 101;//	Parameter job_id
			public const int CompanyInfo = 102;
			public const int Search = 103;            
			public const int SendMail = 104;
			public const int SearchResult = 105;

			public const int PostPage = 106;//已发布
			public const int SchoolPositionInfo = 107;
			public const int SchoolCompanyInfo = 108;
			public const int SchoolSearch = 109;
			public const int SchoolSearchResult = 110;

			public const int SendNote = 111;//已接收
			public const int NotePast = 112;
			public const int NoteHint = 113;

		}

		private SYRAVIO.DalvoLin.ExportData.ExportDataBase m_ExportData;
		private JobSearchAdapter(SYRAVIO.DalvoLin.ExportData.ExportDataBase exportData)
		{
			m_ExportData = exportData;			
		}


		/// <summary>
		/// Path is joined directly to the file name, so it needs a trailing separator. The method
		/// returns null unless the created object's runtime type has exactly the expected full
		/// name. The constructor is private and GetType has already run on the object, so every
		/// instance holds a non-null m_ExportData.
		/// </summary>
		public static JobSearchAdapter CreateObject(string Path)
		{
			SYRAVIO.DalvoLin.ExportData.ExportDataBase exportData = SYRAVIO.DalvoLin.ExportData.ExportDataBase.CreateExportDataObject(Path + "JobSearch.dll", "SYRAVIO.DalvoLin.JobSearch.JobSearchFromServer");
			if (exportData.GetType().FullName=="SYRAVIO.DalvoLin.JobSearch.JobSearchFromServer")
				return new JobSearchAdapter(exportData);
			else
				return null;
		}

		public bool Initial(IExportServer ExportServer, string ClientInfo)
		{
			// ClientInfo is stored even when there is no export data; a null value adds nothing to
			// GetUrl requests.
			this.ClientInfo = ClientInfo;
			if (m_ExportData!=null)
				return m_ExportData.InitialFromServer(ExportServer);
			return false;			
		}

		public bool IsValiable
		{
			get
			{		
				return m_ExportData.CanExport;
			}
		}
		#region GetDisposeCondition
		//返回求职工作类的动态URC
		private   string   GetDisposeCondition(string mCondition)
		{
			//初始化条件'disposecondition'
			string[]   strSqls=mCondition.Split('&');//初始化带动态参数的条件disposecondition
			string	disposecondition="";	//处理条件
						
			// Segments containing a 不限 marker are dropped and releasetime segments pass through
			// GetDateTime, so "city=-不限-&key=abc&releasetime=3,d" gives "key=abc&releasetime=3".
			for(int i=0;i<strSqls.Length;i++)
			{				
				if( strSqls[i].ToString().IndexOf("-不限-")==-1 & strSqls[i].ToString().IndexOf("不限")==-1 & strSqls[i].ToString().IndexOf("releasetime")==-1)
					disposecondition+=strSqls[i].ToString()+"&";
				
				if( strSqls[i].ToString().IndexOf("releasetime")!=-1)
					disposecondition+=GetDateTime(strSqls[i].ToString())+"&";

			}

			// The trailing '&' is trimmed only when some segment survived; if every segment is
			// dropped the result is "".
			if(disposecondition.IndexOf("&")!=-1)
			{
				disposecondition=disposecondition.Remove(disposecondition.LastIndexOf("&"),1);
			}
			
			return   disposecondition;			
		}
		//发布时间处理
		private   string   GetDateTime(string str)
		{
			// A releasetime segment carrying 不限 becomes the bare "releasetime="; otherwise only
			// the text before the first comma is kept.
			if(str.IndexOf("不限")!=-1 || str.IndexOf("-不限-")!=-1)
				return("releasetime=");
			else
			{
				return(str.Split(',')[0].ToString());
			}
		}
		#endregion

		public string GetItems(string ids) 
		{
			return m_ExportData.ExportData("GetItems\n"+ids);
		}

		public string GetMail(string ids)
		{
			return m_ExportData.ExportData("GetMail\n"+ids);
		}

		public string SendMail(string ids, string Resumeinfo)
		{
			return m_ExportData.ExportData("SendMail\n" + ids + "\n" + Resumeinfo);
		}

		public string GetJobInfo(string ids,string url)
		{
			return m_ExportData.ExportData("GetJobInfo\n" + ids + "\n" + url);
		}

		public string GetUrl(int Type, string Param)
		{
			try
			{
				// For Type 101 and Param "42" the request is "GetUrl\n101\n42\n" followed by
				// ClientInfo, and a null Param leaves the third line empty. Any exception yields
				// "".
				return m_ExportData.ExportData("GetUrl\n" + Type.ToString() + "\n" + (Param!=null?Param:"") + "\n" + ClientInfo);
			}
			catch(Exception e)
			{
				string err=e.ToString();
				return "";
			}
		}
	}
	#endregion
}

namespace SYRAVIO.VALBETOR.UI.Task
{
	#region ExtractKeysAbs
	internal class ExtractKeysAbs
	{
        SearchDisposeManager SDManager;
		int CountRemanent;
		int CountCompleted;
		dgtCountChanged funCountChanged;

		public delegate void dgtCountChanged(int CountRemanent, int CountCompleted);

        public ExtractKeysAbs(SYRAVIO.VALBETOR.SDManager.SearchDisposeManager SDManager, dgtCountChanged funCountChanged)
		{
			this.SDManager = SDManager;
			CountCompleted = 0;
			CountRemanent = 0;
			// The end handler goes into a static field of InfoExtractAbs, so each new
			// ExtractKeysAbs replaces the handler for all of them.
			InfoExtractAbs.funExtractEnd = new dgtExtractAbsEnd(TaskEnd);
			this.funCountChanged = funCountChanged;
		}

		public void AddTask(int ID, string Url, IInfoExtractAbs ParentTask)
		{
			// Completed restarts only when nothing is pending: after 3 adds and 3 ends, the next
			// add reports 1 remaining and 0 completed.
			if (CountRemanent == 0)
				CountCompleted = 0;
			SDManager.AddTaskExtractKeysAbs(new InfoExtractAbs(ID, Url, ParentTask), 27, Schedule.m_AllSetting.m_TaskSetting.KeywordSum);
			++CountRemanent;
			CountChanged();
		}

		private void TaskEnd(int ErrorCode)
		{
			--CountRemanent;
			// A negative ErrorCode still leaves the remaining count but is not counted as
			// completed.
			if (ErrorCode >= 0)
				++CountCompleted;
			CountChanged();
		}
		private void CountChanged()
		{
			if (funCountChanged != null)
			{
				lock(funCountChanged)
				{
					funCountChanged(CountRemanent, CountCompleted);
				}
			}
		}
	}
	#endregion
}
