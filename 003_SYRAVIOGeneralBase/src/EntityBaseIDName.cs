/*
 * Extends the ID entity with a Name column. SetEntity loads Name after the base has loaded ID,
 * NewObject makes GetEntityArray return EntityBaseIDName objects, and static helpers look up IDs
 * and names in any table.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace SYRAVIO.GeneralBase
{
	/// <summary>
	/// 带有名的类型,如果有主键关联不能继续用这个类
	/// </summary>
	public class EntityBaseIDName : EntityBaseID
	{
		protected string m_Name;
		public EntityBaseIDName() : base()
		{}
        public EntityBaseIDName(int ID) : base(ID) { }
        public EntityBaseIDName(string TableName) : base(TableName) { }
        protected override EntityBaseID NewObject { get { return new EntityBaseIDName(TableName); } }
        protected override bool SetEntity(DataRow dr)
        {
            if (base.SetEntity(dr))
            {
                // Only reached when the base accepted the row, so a null row leaves m_Name
                // unchanged.
                m_Name = dr["Name"].ToString();
                return true;
            }
            return false;
        }
        public string TBName
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public static int IsNameExist(string NameValue,string TableName)
        {
            string sql = "select ID from "+TableName+" where Name=@Name";
            // Returns the ID of the first row with this name, or -1 when no row has it.
            DataTable dt = GetTable(sql,new string[]{"@Name"},new object[]{NameValue});
            if (dt.Rows.Count > 0) return Convert.ToInt32(dt.Rows[0][0]);
            return -1;
        }
		/// <summary>
		/// 返回某个表中的ID数组与Name数组
		/// </summary>
        protected static new void GetIDsAndNames(string TableName, string sqlWhere, out int[] IDs, out string[] Names)
		{
			string sql = "select ID,Name from "+TableName;
			if (sqlWhere != null) sql+=" where "+sqlWhere;
			DataTable dt = GetTable(sql,null,null);
            // Columns are read by position, ID first and Name second. With no rows, both outputs
            // are null rather than empty arrays.
            if (dt.Rows.Count > 0)
            {
                IDs = new int[dt.Rows.Count];
                Names = new string[dt.Rows.Count];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    IDs[i] = Convert.ToInt32(dt.Rows[i][0]);
                    Names[i] = dt.Rows[i][1].ToString();
                }
            }
            else
            {
                IDs = null;
                Names = null;
            }
		}
		/// <summary>
		/// 返回指定ID的名字
		/// </summary>
		/// <param name="TableName">表名</param>
		/// <param name="ID">ID</param>
		/// <returns>Name</returns>
		public static string GetNameByID(string TableName,int ID)
		{
			// Convert.ToString turns a null or DBNull result into an empty string, so an unknown
			// ID yields "".
			return Convert.ToString(ExecuteSqlScalar("select Name from "+TableName+" where ID="+ID,null,null));
		}
	}
}
