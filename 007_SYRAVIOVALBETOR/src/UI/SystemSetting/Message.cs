/*
 * Nests the string_id enum inside Message; its five members take consecutive, explicitly assigned
 * numbers from 4601 through 4605.
 */
namespace SYRAVIO.VALBETOR.UI.SystemSetting
{
	/// <summary>
	/// 消息号（Program.ini [MessageInfo]）
	/// </summary>
	public class Message
	{
		public enum string_id
		{
			TaskOrCfg_MAX_LENGTH_NOT_INT = 4601,
			TaskOrCfg_TIME_OUT_NOT_INT = 4602,
			TaskOrCfg_DOWN_COUNT_NOT_INT = 4603,
			TaskOrCfg_DOWNLOAD_INFO_ERROR = 4604,
			Task_Delete_Page_History = 4605
		}
	}
}
