/*
 * Runs timed tasks on one above-normal-priority thread started by the constructor. The list stays
 * sorted by ExecuteTime. The worker executes every due task from the head and then sleeps until
 * the next one, and Add and Remove interrupt that sleep whenever the head changes. Exit stops the
 * thread and joins it.
 */
using System;
using System.Threading;
using System.Collections;

namespace SYRAVIO.VALBETOR.SDManager
{
	internal class ThreadWatch
	{
		internal delegate void dgtStopWatch( string Info );
		private System.Threading.Thread m_threadWork;
		private bool         m_IsNotExit;
		private ArrayList	 m_TaskList;

		internal ThreadWatch()
		{
			m_TaskList = new ArrayList( 32 );
			m_IsNotExit = true;
			m_threadWork = new Thread( new System.Threading.ThreadStart( Work ) );
			m_threadWork.Priority = ThreadPriority.AboveNormal;
			m_threadWork.Start();
		}

		private void Work()
		{
			while ( m_IsNotExit )
			{
				// A value of -1 means sleep indefinitely; this is used when the list is empty,
				// until an Add interrupts the sleep.
				int SleepTime = -1;
				try
				{
					lock ( m_TaskList )
					{
						while ( m_TaskList.Count > 0 )
						{
							ITaskThreadWatch taskInfo = (ITaskThreadWatch)m_TaskList[0];
							if ( DateTime.Now < taskInfo.ExecuteTime )
							{
								// Wait only until the earliest due time; one more than about 24 days
								// ahead waits the longest sleep and then checks again.
								SleepTime = (int)Math.Min( int.MaxValue, taskInfo.ExecuteTime.Subtract( DateTime.Now ).TotalMilliseconds );
								break;
							}
							m_TaskList.RemoveAt( 0 );
							// Execute runs on this thread with the list lock held, so an Add or
							// Remove from another thread waits until it returns.
							taskInfo.Execute();
						}
					}
					// Interrupt surfaces as ThreadInterruptedException here, or while waiting for
					// the list, and is swallowed to re-check the head task.
					System.Threading.Thread.Sleep( SleepTime );
				}
				catch ( ThreadInterruptedException )
				{
				}
			}
		}

		internal void Exit()
		{
			m_IsNotExit = false;
			m_threadWork.Interrupt();
			m_threadWork.Join();
		}

		internal void Add( ITaskThreadWatch task )
		{
			// Removing first keeps each task in the list at most once. A task whose time equals
			// existing ones is placed after them.
			Remove( task );
			lock ( m_TaskList )
			{
				for ( int i = 0; i < m_TaskList.Count; i++ )
				{
					if ( task.ExecuteTime < ( (ITaskThreadWatch)m_TaskList[i] ).ExecuteTime )
					{
						m_TaskList.Insert( i, task );
						if ( i == 0 )
							m_threadWork.Interrupt();
						return;
					}
				}
				m_TaskList.Add( task );
				if ( m_TaskList.Count == 1 )
					m_threadWork.Interrupt();
			}
		}

		internal void Remove( ITaskThreadWatch taskInfo )
		{
			lock ( m_TaskList )
			{
				int nIndex = m_TaskList.IndexOf( taskInfo );
				if ( nIndex > -1 )
				{
					m_TaskList.Remove( taskInfo );
					if ( nIndex == 0 )
						m_threadWork.Interrupt();
				}
			}
		}
	}
}
