/*
 * Reads and writes website rows. An instance is bound to a table name and saves a site through
 * CheckSaveInfo, with Url as the first column. The static queries read the server's WebSite table,
 * either by a comma-separated ID list that IdList.ToParams turns into numbered parameters, or by
 * site group.
 */
using System;
using System.Data;
using SYRAVIO.GeneralBase;

namespace SYRAVIO.VALBETOR.DataManage.Entity
{
	/// <summary>
	/// 网站。表WebSite(ID,SiteGroupID,Name,Url,State)为服务器提供的网站，LWebSite(ID,Name,Url,Desc)为用户加入的网站
	/// </summary>
	public class EntityWebSite : EntityBaseIDName
	{
		public EntityWebSite(string TableName) : base(TableName) { }

		/// <summary>
		/// 按网址保存网站：已有时返回其ID，否则插入并返回新ID
		/// </summary>
		public int SaveWebSite(string Name, string Url, string Desc)
		{
			return CheckSaveInfo(TableName, new string[] { "Url", "Name", "Desc" }, new object[] { Url, Name, Desc }, 1, true);
		}

		/// <summary>
		/// 服务器网站中指定ID的网站(列ID,Name,Url)
		/// </summary>
		public static DataTable GetWebSiteByIDs(string IDs)
		{
			string[] names; object[] values;
			// For IDs "3, 7" the query becomes "where ID in (@ID0,@ID1)" with the values 3 and 7.
			// An empty string becomes "in (NULL)", which matches no row, and a non-integer entry
			// throws before any query runs.
			return GetTable("select ID,Name,Url from WebSite where ID in (" + IdList.ToParams(IDs, "ID", out names, out values) + ") order by ID", names, values);
		}

		/// <summary>
		/// 站点组中各网站的状态(列ID,Name,Url,State)
		/// </summary>
		public static DataTable GetTraitWebState(int SiteGroupID)
		{
			return GetTable("select ID,Name,Url,State from WebSite where SiteGroupID=@SiteGroupID order by ID", new string[] { "SiteGroupID" }, new object[] { SiteGroupID });
		}
	}
}
