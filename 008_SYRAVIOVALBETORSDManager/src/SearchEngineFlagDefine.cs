namespace SYRAVIO.VALBETOR.SDManager
{
	/// <summary>
	/// ExtractInfo.dll 中 ExtractContent 的分析类型
	/// </summary>
	internal class SearchEngineFlagDefine
	{
		internal const int _ExtractListRule = 1;//按规则提取搜索结果
		internal const int _RssRule = 2;//RSS条目
		internal const int _ExtractHtml = 3;//网页链接
	}
}
