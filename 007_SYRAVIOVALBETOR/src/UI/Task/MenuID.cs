/*
 * Numbers every command, grouped by range: 2xx task operations, 3xx options, 4xx resource-type
 * management, 7xx tools, 8xx help, 9xx second toolbar, 5000s and 6001 browser and favorites, and
 * 6000 plus 6002 to 6005 system commands.
 */
namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// 菜单、工具条、左侧按钮的命令编号（Program.ini、Product.ini中的命令号与此一致）
	/// </summary>
	public enum MenuID
	{
		#region 任务操作
		TaskAdd = 201,
		TaskModify = 202,
		TaskDelete = 203,
		TaskExecute = 204,
		TaskStop = 205,
		TaskSearchStop = 206,
		ResourceRefresh = 220,
		#endregion

		#region 选项
		OptionTask = 301,
		OptionDownload = 302,
		OptionDataShow = 303,
		OptionBackup = 304,
		#endregion

		#region 资源类型管理
		ResourceTypeAdd = 401,
		ResourceTypeModify = 402,
		ResourceTypeDelete = 403,
		ResourceExportAll = 405,
		ResourceExportNoRepeat = 406,
		ResourceUpload = 408,
		ResourceImport = 409,
		ResourceSetPS = 410,
		ResourceClear = 411,
		ResourceDeleteNoRepeat = 412,
		ResourceShowTag = 414,
		#endregion

		#region 工具
		ToolCompetitive = 701,
		ToolMail = 702,
		#endregion

		#region 帮助
		HelpMemo = 801,
		#endregion

		#region 第二工具栏
		WindowWebSearch = 901,
		WindowInspectResult = 902,
		WindowInspectPageSmart = 903,
		WindowInspectResult_Smart = 904,
		WindowInspectSelectText = 905,
		WindowInspectPageSmartText = 906,
		#endregion

		#region 操作浏览器
		WindowNavigateAddress = 5000,
		WindowForward = 5001,
		WindowBack = 5002,
		WindowHomePage = 5003,
		WindowRefresh = 5004,
		WindowNewPage = 5005,
		WindowClose = 5006,
		WindowCloseAll = 5007,
		IEFavoritesAdd = 5101,
		IEFavoritesOrganize = 5102,
		/// <summary>
		/// IEFavoritesList_Call is listed with the browser commands but numbered 6001, between
		/// About (6000) and SystemExit (6002).
		/// </summary>
		IEFavoritesList_Call = 6001,
		#endregion

		#region 系统
		About = 6000,
		ShowPage = 6005,
		SystemExit = 6002,
		SystemFeedBack = 6003,
		SystemShowMail = 6004
		#endregion
	}
}
