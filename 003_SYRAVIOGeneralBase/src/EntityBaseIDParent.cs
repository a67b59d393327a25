/*
 * Adds a ParentID column to the named entity, so rows form a tree within one table. SetEntity
 * reads ParentID after the base has read ID and Name. GetSubEntityArray and IsHasSon look at rows
 * whose ParentID is this ID, while Path follows ParentID upwards.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace SYRAVIO.GeneralBase
{
	/// <summary>
	/// 有父ID的带有名字的类,可继续关联
	/// </summary>
	public class EntityBaseIDParent : EntityBaseIDName
	{
        /// <summary>
        /// The initializer runs before the base constructors, so a value set by SetEntity during
        /// EntityBaseID(int ID) is not overwritten afterwards.
        /// </summary>
        protected int m_ParentID = 0;
        public EntityBaseIDParent() : base() { }
        public EntityBaseIDParent(int ID) : base(ID) { }
        public EntityBaseIDParent(string TableName) : base(TableName) { }
        public int TBParentID
        {
            get { return m_ParentID; }
            set { m_ParentID = value; }
        }
        protected override EntityBaseID NewObject { get { return new EntityBaseIDParent(TableName); } }
        protected override bool SetEntity(DataRow dr)
        {
            if (base.SetEntity(dr))
            {
                m_ParentID = Convert.ToInt32(dr["ParentID"]);
                return true;
            }
            return false; 
        }
        public EntityBaseIDParent[] GetSubEntityArray()
        {
            EntityBaseID[] ebs = base.GetEntityArray("ParentID=" + m_ID, "ID");
            if (ebs != null)
            {
                EntityBaseIDParent[] subebs = new EntityBaseIDParent[ebs.Length];
                // This works because NewObject here creates EntityBaseIDParent objects; CopyTo
                // checks each element's type against the target array.
                ebs.CopyTo(subebs, 0);
                return subebs;
            }
            return null;
        }
        public bool IsExistOtherNameInParent(string Name)
        {
            string sql = "select count(*) from [" + TableName +
                "] where [Name]=@Name and ParentID="+m_ParentID+" and ID<>"+m_ID;
            // Counts rows with the same Name under the same parent, other than this one. For a new
            // object m_ID is -1, so every same-named sibling counts.
            return Convert.ToInt32(ExecuteSqlScalar(sql, new string[]{"Name"},new string[]{Name})) > 0;
        }

        /// <summary>
        /// 是否有一下级
        /// </summary>
        public bool IsHasSon
        {
            get
            {
                string sql = "SELECT count(*) FROM " + TableName + " WHERE  ParentID=" + m_ID;
                return Convert.ToInt32(ExecuteSqlScalar(sql,null,null)) > 0;
            }
        }

        /// <summary>
        /// 返回全路径，如分类\子分类
        /// </summary>
        public string Path
        {
            get
            {
                string sFullPath = m_Name;
                string sqlCategory = "select * from " + TableName + " where ID="+m_ParentID;
                DataTable dt= GetTable(sqlCategory,null,null);
                // Each pass prepends the parent's name and loads the next parent, stopping when a
                // ParentID matches no single row. For Apple (ParentID 1) under Fruit (ID 1,
                // ParentID 0, with no row 0), Path is Fruit\Apple. The ParentID chain must not
                // loop back on itself, or this loop never ends.
                while (dt.Rows.Count == 1)
                {
                    sFullPath = dt.Rows[0]["Name"].ToString()+ @"\" + sFullPath;
                    dt = GetTable("select * from " + TableName + " where ID=" + dt.Rows[0]["ParentID"],null,null);
                }
                return sFullPath;
            }
                
        }
        public virtual string ToolTipText
        {
            get
            {
                // Returns null at this level; subclasses override it to supply text.
                return null;
            }
        }
    }
}
