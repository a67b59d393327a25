/*
 * Holds display-related settings, loaded once in the constructor through GetIntValue and cached in
 * private fields. Each property setter updates its cached field and writes the new value back
 * through SetIntValue, so reads after construction come from the fields, not the store. Boolean
 * settings are kept as integers: only a stored 1 reads as true, and setters write 1 or 0.
 */
using System.Windows.Forms ;

namespace SYRAVIO.VALBETOR.Setting
{
	/// <summary>
	/// DataShowSetting 数据显示相关设置
	/// </summary>
	public class DataShowSetting : SettingBase
	{
		public DataShowSetting()
		{
			m_WaittoRefreshSeconds = GetIntValue("WaittoRefreshSeconds");
			m_DataCountPerPage = GetIntValue("DataCountPerPage");
			m_WaittoRefreshDataCount = GetIntValue("WaittoRefreshDataCount");
			// Any stored value other than exactly 1, including 0 or a negative number, loads as
			// false.
			m_AutoRefreshSecond = GetIntValue("AutoRefreshSecond") == 1;
			m_AutoRefreshDataCount = GetIntValue("AutoRefreshDataCount") == 1;
			m_WindowIsMin = GetIntValue("WindowIsMin") == 1;
			m_TaskWindowIsShow = GetIntValue("TaskWindowIsShow") == 1;
		}

		#region 属性集合
		public int WaittoRefreshSeconds
		{
			get
			{
				return m_WaittoRefreshSeconds;
			}
			set
			{
				m_WaittoRefreshSeconds = value;
				SetIntValue("WaittoRefreshSeconds",value);
			}
		}

		public int DataCountPerPage
		{
			get
			{
				return m_DataCountPerPage;
			}
			set
			{
				m_DataCountPerPage = value;
				SetIntValue("DataCountPerPage",value);
			}
		}

		public bool AutoRefreshSecond
		{
			get
			{
				return m_AutoRefreshSecond;
			}
			set
			{
				m_AutoRefreshSecond = value;
				// Writing 1 or 0 keeps the round trip stable: the next constructor reads 1 back as
				// true and 0 as false.
				SetIntValue("AutoRefreshSecond",value ? 1 : 0);
			}
		}

		public bool AutoRefreshDataCount
		{
			get
			{
				return m_AutoRefreshDataCount;
			}
			set
			{
				m_AutoRefreshDataCount = value;
				SetIntValue("AutoRefreshDataCount",value ? 1 : 0);
			}
		}

		public bool WindowIsMin
		{
			get
			{
				return m_WindowIsMin;
			}
			set
			{
				m_WindowIsMin = value;
				SetIntValue("WindowIsMin",value ? 1 : 0);
			}
		}

		public bool TaskWindowIsShow
		{
			get
			{
				return m_TaskWindowIsShow;
			}
			set
			{
				m_TaskWindowIsShow = value;
				SetIntValue("TaskWindowIsShow",value ? 1 : 0);
			}
		}

		public int WaittoRefreshDataCount
		{
			get
			{
				return m_WaittoRefreshDataCount;
			}
			set
			{
				m_WaittoRefreshDataCount = value;
				SetIntValue("WaittoRefreshDataCount",value);
			}
		}
		#endregion



		#region 变量定义
		/// <summary>
		/// These fields are the cached copies; assigning them directly skips SetIntValue, so the
		/// change would not be stored.
		/// </summary>
		private int m_WaittoRefreshSeconds;
		private int m_DataCountPerPage;
		private bool m_AutoRefreshSecond;
		private bool m_AutoRefreshDataCount;
		private bool m_WindowIsMin;
		private bool m_TaskWindowIsShow;
		private int m_WaittoRefreshDataCount;
		#endregion
	}
}
