/*
 * Adapts one URL of a parent extraction task to the ISiteTask interface. The downloader reads
 * DownloadUrl and InfoLength from it. Save, history and last-modified calls are forwarded to
 * ParentTask with this task's ID or Url added, and task end is reported through the shared static
 * callback.
 */
using System.Collections;								//ArrayList
using SYRAVIO.VALBETOR.SDManager;							//IDownloadTask
using SYRAVIO.VALBETOR.DataManage;

namespace SYRAVIO.VALBETOR.TaskManager
{
	/// <summary>
	/// 下载全文任务
	/// ID			下载全文的ID
	/// Url			下载全文的Url
	/// </summary>
	internal class InfoExtractAbs:ISiteTask
	{
		/// <summary>
		/// Shared by every instance, so one handler gets the error code of each finished task; when
		/// it is null, nothing is notified.
		/// </summary>
		internal static dgtExtractAbsEnd funExtractEnd;	//taskend后执行
	
		private int ID;
		private string Url;									
		private IInfoExtractAbs ParentTask;
	
		internal InfoExtractAbs(int ID,string Url,IInfoExtractAbs ParentTask)
		{
			this.ID=ID;
			this.Url=Url;
			this.ParentTask=ParentTask;
		}

		#region ISiteTask 成员

		public short InfoLength
		{
			get
			{
				return 6;
			}
		}

		/// <summary>
		/// Expects at least InfoLength (six) entries. Indexes 1, 5, 3, 4 and 0 go to the parent in
		/// that order, with 0 and null filling two fixed arguments.
		/// </summary>
		public bool SaveInfos(string[] Infos)
		{
			//写入库中
			ParentTask.SaveExtractResult(ID,Url,Infos[1],Infos[5],Infos[3],Infos[4],0,null,Infos[0]);
			return true;
		}

		//DownloadRootUrl/DownloadUrl/ContentType/DownloadedFilePath/Rediect Url/LastModifyString
		public string SaveDownloadHistory(string[] Infos)
		{
			return ParentTask.SaveDownloadHistory(Url,Infos);
		}

		public void TaskEnd(int ErrorCode)
		{
			if (funExtractEnd!=null)
				funExtractEnd.Invoke(ErrorCode);
		}

		public int ParentTaskTag
		{
			get
			{
				return ParentTask.ID;
			}
		}

		public string DownloadUrl
		{
			get
			{
				return Url;
			}
		}

		public bool DisposeError(int ErrorID)
		{
			return false;
		}
		public string GetLastModifyContent(string LastModify,out string DownloadedFileName)
		{
			return ParentTask.GetLastModifyContent(Url,LastModify,out DownloadedFileName);
		}
		#endregion
	}
}
