/*
 * Runs search work on two thread pools. SearchDisposeManager wraps each site task in a ThreadTask
 * and queues it on the download pool, while the dispose pool is handed to ThreadTask at
 * construction. A separate ThreadWatch runs timed tasks, and the keyword, OPML and download
 * helpers delegate directly to KeysAbstract, ParseOPML and DownloadEntity. ThreadTaskManager is a
 * FIFO queue guarded by its list lock and polled by a fixed set of below-normal-priority threads;
 * stopping drops queued tasks by parent tag. ProgressManager keeps a locked pair of counters and
 * reports changes through an optional callback.
 */
using System;
using System.Collections;
using System.Threading;
using System.Text;

namespace SYRAVIO.VALBETOR.SDManager
{
	internal class ThreadTaskManager
	{
		/// <summary>
		/// The workers are created in the constructor but run only after Start. A thread count of
		/// zero leaves the queue unserved.
		/// </summary>
		protected Thread[] m_Threads;
		protected ArrayList m_TaskArray = new ArrayList();
		private bool m_bExit = false;

		internal ThreadTaskManager( int ThreadCount )
		{
			m_Threads = new Thread[ThreadCount];
			for ( int i = 0; i < ThreadCount; i++ )
			{
				m_Threads[i] = new Thread( new ThreadStart( Worker ) );
				m_Threads[i].Priority = ThreadPriority.BelowNormal;
			}
		}

		internal void AddTask( IThreadTask task )
		{
			lock ( m_TaskArray )
			{
				m_TaskArray.Add( task );
			}
		}

		/// <summary>
		/// The task is inserted at index 0, so it is the next one any idle worker takes, ahead of
		/// everything queued with AddTask.
		/// </summary>
		internal void AddTaskAtHead( IThreadTask task )
		{
			lock ( m_TaskArray )
			{
				m_TaskArray.Insert( 0, task );
			}
		}

		protected IThreadTask GetTask()
		{
			IThreadTask task = null;
			lock ( m_TaskArray )
			{
				if ( m_TaskArray.Count > 0 )
				{
					task = (IThreadTask)(m_TaskArray[0]);
					m_TaskArray.RemoveAt( 0 );
				}
			}
			return task;
		}

		protected int WorkerThreadCount
		{
			get
			{
				return m_Threads.Length;
			}
		}

		/// <summary>
		/// Polls the queue, and when it is empty the thread sleeps one second, so a newly added
		/// task may wait up to that long. Tasks run outside the lock, so several can execute at
		/// once, one per worker.
		/// </summary>
		protected virtual void Worker()
		{
			while ( !m_bExit )
			{
				IThreadTask task = GetTask();
				if ( task != null )
					task.Execute();
				else
					System.Threading.Thread.Sleep( 1000 );
			}
		}

		internal void Start()
		{
			m_bExit = false;
			foreach ( Thread thread in m_Threads )
				thread.Start();
		}

		/// <summary>
		/// Sets the exit flag, drops every queued task without calling TaskRemoved, and pauses 100
		/// ms. Workers are not joined, so a worker inside Execute finishes that task before it sees
		/// the flag.
		/// </summary>
		internal void Exit()
		{
			if ( !m_bExit )
			{
				m_bExit = true;
				lock ( m_TaskArray )
				{
					m_TaskArray.Clear();
				}
				Thread.Sleep( 100 );
			}
		}

		/// <summary>
		/// A tag of -1 removes every queued task. The index is decremented after RemoveAt so that
		/// the next element, shifted into slot i, is still checked. TaskRemoved runs while the lock
		/// is held.
		/// </summary>
		internal void RemoveTask( int ParentTaskTag )
		{
			lock ( m_TaskArray )
			{
				for ( int i = 0; i < m_TaskArray.Count; i++ )
				{
					IThreadTask task = m_TaskArray[i] as IThreadTask;
					if ( task != null && ( ParentTaskTag == -1 ||
						task.IsTask(ParentTaskTag) ) )
					{
						m_TaskArray.RemoveAt( i-- );
						task.TaskRemoved();
					}
				}
			}
		}

		/// <summary>
		/// Counts only queued tasks; a task already taken by a worker no longer counts.
		/// </summary>
		internal bool IsWorking
		{
			get
			{
				return m_TaskArray.Count > 0;
			}
		}
	}

	public class SearchDisposeManager
	{
		private VALBETOR.SDManager.ThreadWatch m_ThreadWatch;
		private IThreadTaskSetting m_ThreadTaskSetting;
		private ThreadTaskManager m_DownloadManager;
		private ThreadTaskManager m_DisposeManager;
		
		/// <summary>
		/// Order matters here. ThreadTask receives the setting and the dispose pool, and
		/// DownloadEntity receives the watch through static fields, before either pool starts. A
		/// second manager would replace these shared values.
		/// </summary>
		public SearchDisposeManager( IThreadTaskSetting ThreadTaskSetting )
		{
			m_ThreadTaskSetting = ThreadTaskSetting;
			m_DownloadManager = new ThreadTaskManager( ThreadTaskSetting.ThreadCountDownload );
			m_DisposeManager  = new ThreadTaskManager( ThreadTaskSetting.ThreadCountDispose );
			ThreadTask.InitSetting( m_ThreadTaskSetting, m_DisposeManager );
			m_ThreadWatch = new ThreadWatch();
			DownloadEntity._ThreadWatch = m_ThreadWatch;
			m_DownloadManager.Start();
			m_DisposeManager.Start();
		}

		public void AddTaskExtractHtml( ISiteTask siteTask )
		{
			AddDownloadThreadTask( new SiteTaskDataExtractHtml( siteTask ), false );
		}

		public void AddTaskExtractList( ISiteTask siteTask, string ExtractRule, bool AtHead )
		{
			AddDownloadThreadTask( new SiteTaskDataExtractList( siteTask, ExtractRule ), AtHead );
		}

		public void AddTaskExtractRss( ISiteTask siteTask )
		{
			AddDownloadThreadTask( new SiteTaskData( siteTask ), false );
		}

		/// <summary>
		/// Keyword and summary tasks always go to the head of the download queue.
		/// </summary>
		public void AddTaskExtractKeysAbs( ISiteTask siteTask, int AbsContentTag, int AbsKeywordSum )
		{
			AddDownloadThreadTask( new SiteTaskDataKeysAbs( siteTask, AbsContentTag, AbsKeywordSum ), true );
		}

		public void AddAutoExecuteTask( ITaskThreadWatch task )
		{
			m_ThreadWatch.Add( task );
		}

		public void RemoveAutoExecuteTask( ITaskThreadWatch task )
		{
			m_ThreadWatch.Remove(task);
		}

		/// <summary>
		/// Stops matching running work through SiteTaskData first, then drops queued tasks with the
		/// same tag from both pools.
		/// </summary>
		public void StopSearch( int ParentTaskID )
		{
			SiteTaskData.StopTasks( ParentTaskID );
			m_DownloadManager.RemoveTask( ParentTaskID );
			m_DisposeManager.RemoveTask( ParentTaskID );
		}

		public void StopSearch()
		{
			SiteTaskData.StopTasks();
			m_DownloadManager.RemoveTask( -1 );
			m_DisposeManager.RemoveTask( -1 );
		}

		public bool IsSearching
		{
			get
			{
				return m_DownloadManager.IsWorking || m_DisposeManager.IsWorking;
			}
		}

		/// <summary>
		/// The pool exits return without joining, ThreadWatch.Exit waits for its thread, and only
		/// then are all site tasks stopped.
		/// </summary>
		public void Exit()
		{
			m_DownloadManager.Exit();
			m_DisposeManager.Exit();
			m_ThreadWatch.Exit();
			SiteTaskData.StopAllTasks();
		}

		private void AddDownloadThreadTask( SiteTaskData siteTaskData, bool AtHead )
		{
			if ( AtHead )
				m_DownloadManager.AddTaskAtHead( new ThreadTask( siteTaskData ) );
			else
				m_DownloadManager.AddTask( new ThreadTask( siteTaskData ) );
		}

		public string GetKeysFromFileContent( ref string FileContent, bool bTxt, int KeySum )
		{
			return KeysAbstract.GetKeysFromContent( m_ThreadTaskSetting.AbsDictFilePath,
				FileContent,
				bTxt, KeySum );
		}

		public bool GetKeysAbsFromContent( string Content, 
			bool bTxtFile, 
			int KeywordSum, 
			int AbsMaxSize, 
			int AbsMinSize, 
			out string[] Infos
			)
		{
			return KeysAbstract.GetKeysAbsFromContent( m_ThreadTaskSetting.AbsDictFilePath,
				Content,
				bTxtFile, 
				KeywordSum, 
				AbsMaxSize, 
				AbsMinSize, 
				out Infos );
		}

		/// <summary>
		/// The configured timeout is multiplied by 1000 before it reaches the downloader, so 30
		/// becomes 30000.
		/// </summary>
		public int ParseOPMLFile( string FileName, ArrayList arrayResult )
		{
			return new ParseOPML( arrayResult ).Parse( FileName,
				m_ThreadTaskSetting.DownloadTimeOut * 1000,
				m_ThreadTaskSetting.DownloadMaxFileLength,
				m_ThreadTaskSetting.DownloadProxyInfo );
		}

		public static int DownloadData( string sUrl,
			Encoding ContentEncoding,
			int TimeOut,
			long MaxFileLength,
			string ProxyInfo,
			bool    bAddBaseUrl, 
			bool    bAddSourceUrl,
			out string sContent )
		{
			return DownloadEntity.DownLoad( sUrl,
				ContentEncoding,
				TimeOut, MaxFileLength,
				ProxyInfo,
                bAddBaseUrl, 
                bAddSourceUrl,
				out sContent );
		}
	}

	public interface IThreadTaskSetting
	{
		int DownloadTimeOut
		{
			get;
		}

		int DownloadMaxFileLength
		{
			get;
		}

		string DownloadProxyInfo
		{
			get;
		}

		String AbsDictFilePath
		{
			get;
		}

		double AbsRadio
		{
			get;
		}

		int AbsMaxSize
		{
			get;
		}

		int AbsMinSize
		{
			get;
		}

		int AbsMutWordNum
		{
			get;
		}
		short ThreadCountDownload
		{
			get;
		}
		short ThreadCountDispose
		{
			get;
		}
	}

	internal interface IThreadTask
	{
		bool IsTask( int ParentTaskTag );
		void Execute();
		void TaskRemoved();
	}

	public interface ITaskThreadWatch
	{
		DateTime ExecuteTime
		{
			get;
		}

		void Execute();
		bool IsTask( int ParentTaskTag );
	}

	public interface ISiteTask
	{
		bool SaveInfos( string[] Infos );
		void TaskEnd( int ErrorCode );
		bool DisposeError( int ErrorID );
		string SaveDownloadHistory( string[] Infos );
        string GetLastModifyContent( string LastModify, out string DownloadedFileName );
		string DownloadUrl
		{
			get;
		}

		short InfoLength
		{
			get;
		}

		int ParentTaskTag
		{
			get;
		}
	}

	/// <summary>
	/// Progress counter whose total and position change under a lock on the instance. The callback
	/// runs after the lock is released, so it may see newer values.
	/// </summary>
	public class ProgressManager
	{
		public delegate void dgtProgressChanged( int NowIndex, int Sum );
		private int   m_Sum;
		private int   m_NowIndex;
		dgtProgressChanged m_funProgressChanged;

		public ProgressManager( dgtProgressChanged funProgressChanged )
		{
			m_funProgressChanged = funProgressChanged;
		}

		private void ProgressChanged()
		{
			if ( m_funProgressChanged != null )
				m_funProgressChanged( m_NowIndex, m_Sum );
		}

		/// <summary>
		/// Resets the counters without invoking the callback.
		/// </summary>
		public void Reset( int Sum )
		{
			lock ( this )
			{
				m_Sum = Sum;
				m_NowIndex = 0;
			}
		}

		/// <summary>
		/// Integer percentage, truncated: 3 of 8 gives 300/8 = 37, and a total of zero or less
		/// gives 0.
		/// </summary>
		public int Progress
		{
			get
			{
				lock ( this )
				{
					if ( m_Sum > 0 )
						return m_NowIndex * 100 / m_Sum;
					return 0;
				}
			}
		}

		public string ProgressString
		{
			get
			{
				lock ( this )
				{
					return m_NowIndex.ToString() + "/" + m_Sum.ToString();
				}
			}
		}

		public void AddSum( int SumNew )
		{
			lock ( this )
			{
				m_Sum += SumNew;
			}
			ProgressChanged();
		}

		public void SubtractSum( int SumNew )
		{
			lock ( this )
			{
				m_Sum -= SumNew;
			}
			ProgressChanged();
		}

		public void AddProgress( int Progress )
		{
			lock ( this )
			{
				m_NowIndex += Progress;
			}
			ProgressChanged();
		}

		/// <summary>
		/// True once the position reaches the total, including the initial 0 of 0.
		/// </summary>
		public bool IsEnd
		{
			get
			{
				lock ( this )
				{
					return m_NowIndex >= m_Sum;
				}
			}
		}

		public override string ToString()
		{
			lock ( this )
			{
				return "m_Sum=" + m_Sum.ToString() + "\tm_NowIndex=" + m_NowIndex.ToString();
			}
		}
	}
}
