/*
 * Maps rows of the SiteGroup table into a tree of site groups and adds lookups for a group's
 * subgroups, websites and rules. Rules and websites are read by SiteGroupID from their own tables,
 * each in ID order. The charge flag is loaded from the database and has no setter here.
 */
using System;
using System.Data;
using SYRAVIO.GeneralBase;

namespace SYRAVIO.VALBETOR.DataManage.Entity
{
	/// <summary>
	/// 站点组，表SiteGroup(ID,Name,ParentID,Desc,charge)。顶层组的ParentID为应用ID；charge为1的是收费组。
	/// 组中的规则在Rule(SiteGroupID)中，网站在WebSite(SiteGroupID)中。
	/// </summary>
	public class EntitySiteGroup : EntityBaseIDParent
	{
		private string m_Desc = "";
		private int m_charge = 0;

		public EntitySiteGroup() : base() { }
		public EntitySiteGroup(int ID) : base(ID) { }

		protected override EntityBaseID NewObject { get { return new EntitySiteGroup(); } }
		protected override bool SetEntity(DataRow dr)
		{
			if (!base.SetEntity(dr))
				return false;
			m_Desc = dr["Desc"].ToString();
			// No DBNull check: a NULL charge throws here.
			m_charge = Convert.ToInt32(dr["charge"]);
			return true;
		}

		public string TBDesc
		{
			get { return m_Desc; }
			set { m_Desc = value; }
		}
		public int TBcharge
		{
			get { return m_charge; }
		}
		public override string ToolTipText
		{
			get { return m_Desc; }
		}

		/// <summary>
		/// 下级站点组的ID与名称，没有时均为null
		/// </summary>
		public void GetSubIDNames(out int[] IDs, out string[] Names)
		{
			DataTable dt = GetTable("select ID,Name from SiteGroup where ParentID=@ParentID order by ID", new string[] { "ParentID" }, new object[] { m_ID });
			// Both outputs are set to null before the row check, so callers get null, not empty
			// arrays, when there are no subgroups and must test for null before using Length.
			IDs = null;
			Names = null;
			if (dt.Rows.Count == 0)
				return;
			IDs = new int[dt.Rows.Count];
			Names = new string[dt.Rows.Count];
			for (int i = 0; i < IDs.Length; i++)
			{
				IDs[i] = Convert.ToInt32(dt.Rows[i]["ID"]);
				Names[i] = dt.Rows[i]["Name"].ToString();
			}
		}

		/// <summary>
		/// 组中的网站(列ID,Name)
		/// </summary>
		public static DataTable GetSiteGroup(int SiteGroupID)
		{
			return GetTable("select ID,Name from WebSite where SiteGroupID=@SiteGroupID order by ID", new string[] { "SiteGroupID" }, new object[] { SiteGroupID });
		}

		/// <summary>
		/// 组中的规则(列ID,Content,Reliability)，Content为加密的规则
		/// </summary>
		public static DataTable GetSiteGroupRule(int SiteGroupID)
		{
			return GetTable("select ID,Content,Reliability from Rule where SiteGroupID=@SiteGroupID order by ID", new string[] { "SiteGroupID" }, new object[] { SiteGroupID });
		}
	}
}
