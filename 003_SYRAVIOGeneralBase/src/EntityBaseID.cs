/*
 * Base entity for a table with an integer ID column. It maps the table name, loads a row by ID,
 * builds arrays of entities, and runs update, delete and lookup-or-insert SQL through the shared
 * EntityBase.DBO operator. Loading goes through two virtual members that subclasses override
 * together: NewObject creates an empty instance of the right type, and SetEntity copies a DataRow
 * into its fields, each override calling the base first. An ID of -1 marks an object that has no
 * row yet.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace SYRAVIO.GeneralBase
{
	/// <summary>
	/// 一个简单实体类的抽象基类
	/// </summary>
	/// <remarks>
    /// 对应的数据库表至少是有ID字段的，这个ID为自动编号类型(MT_MDB) | 一般是主键Int Identity类型(SQL)
    /// 未传入表名时，TableName取此类名去除前6个字符，否则请在构造时传入表名
	/// </remarks>
	public class EntityBaseID : EntityBase
    {
        /// <summary>
        /// Holds -1 until a row is loaded or an ID is given; IsNew tests for -1.
        /// </summary>
        protected int m_ID;
        public EntityBaseID() : this(null)
        {}

        private string m_TableName = null;

        //构造时传入表名，未传入时取类名去除前6个字符
        public EntityBaseID(string TableName) : base()
        {
            m_ID = -1;
            // GetType gives the runtime type, so a subclass named EntityProduct maps to table
            // Product. A type name shorter than six characters makes Substring throw.
            m_TableName = TableName == null ? this.GetType().Name.Substring(6) : TableName;
        }

        protected string TableName { get { return m_TableName; } }

        //组合一个数据表，一个相应的实体
        public EntityBaseID(int ID) : this(null)
		{
			m_ID = ID;
			// Runs after this(null) has set the table name. SetEntity is virtual, so a subclass
			// override fills its own fields here, before the subclass constructor body runs. If no
			// row matches, m_ID still holds ID but no other field is loaded.
			DataTable dt = GetTable("select * from "+TableName+" where ID="+ID,null,null);
            if (dt.Rows.Count > 0) SetEntity(dt.Rows[0]);
		}

        //产生一个新的实体，并且赋予了表名
        protected virtual EntityBaseID NewObject { get { return new EntityBaseID(m_TableName); } }
		
		/// <summary>
		/// 提取一个实体数组
		/// </summary>
		/// <param name="sqlWhere">其中自动加上了Where</param>
		/// <param name="sqlOrder">其中自动加上了Order By</param>
        public EntityBaseID[] GetEntityArray(string sqlWhere,string sqlOrder)
        {
            // sqlWhere and sqlOrder are inserted as raw SQL text; null skips the clause.
            string sql = "select * from "+TableName;
            if(sqlWhere!=null) sql+=" Where "+sqlWhere;
            if(sqlOrder!=null) sql+=" Order By "+sqlOrder;
            DataTable dt = GetTable(sql,null,null);
            if(dt.Rows.Count>0)
            {
                EntityBaseID[] ebs = new EntityBaseID[dt.Rows.Count];
                for (int i=0;i<ebs.Length;i++)
                {
                    // NewObject supplies an object of the caller's type, so SetEntity fills the
                    // subclass fields too.
                    ebs[i] = NewObject;
                    ebs[i].SetEntity(dt.Rows[i]);
                }
                return ebs;
            }
            // No matching rows give null, not an empty array.
            return null;
        }
        protected virtual bool SetEntity(DataRow dr)
        {
            if (dr == null) return false;
            // The ID column is read through its string form and parsed.
            m_ID = Convert.ToInt32(dr["ID"].ToString());
            return true;
        }
        /// <summary>
        /// 数据库表(TableName)中的主键(ID)
        /// </summary>
        public int TBID { get { return m_ID; } }
        /// <summary>
        /// 是否是新增的项
        /// </summary>
        public bool IsNew { get { return m_ID == -1; } }

        /// <summary>
        /// 更新信息，方便再保存时更新，而不用专门在写一句Update的Sql
        /// </summary>
        public void UpdateInfo(string[] Fields, object[] Values)
        {
            // Column names are the field names with every "TB" removed, while the parameter names
            // keep it. Fields {"TBName","TBParentID"} on ID 5 of table Category give "Update
            // Category set [Name]=@TBName,[ParentID]=@TBParentID where ID=5".
            string Sql = "Update " + TableName + " set [";
            for (int i = 0; i < Fields.Length; i++)
            {
                if (i > 0) Sql += ",[";
                Sql += Fields[i].Replace("TB", "") + "]=@" + Fields[i];
            }
            ExecuteSql(Sql + " where ID=" + m_ID, Fields, Values);
        }
        /// <summary>
        /// 根据主键(ID)删除一行记录
        /// </summary>
        public virtual void Delete()
        {
            ExecuteSql("delete from " + TableName + " where ID=" + m_ID, null, null);
        }

        
        /// <summary>
        /// Hides the base member of the same name and sends the query to EntityBase.DBO.
        /// </summary>
        protected static new DataTable GetTable(string Sql, string[] Params, object[] Values)
        {
            return EntityBase.DBO.ExecuteSqlToDataTable(Sql, Params, Values);
        }
        public new static void ExecuteSql(string Sql, string[] Params, object[] Values)
        {
            EntityBase.DBO.ExecuteSql(Sql, Params, Values);
        }
        /// <summary>
        /// 根据主键(ID)删除一行记录
        /// </summary>
        public static void Delete(string TableName, int ID)
        {
            ExecuteSql("delete from " + TableName + " where ID=" + ID, null, null);
        }
        /// <summary>
        /// 返回一个Scalar的值
        /// </summary>
        public static object ExecuteSqlScalar(string Sql, string[] Params, object[] Values)
        {
            return EntityBase.DBO.ExecuteSqlScalar(Sql, Params, Values);
        }
        /// <summary>
        /// 按输入的条件搜索，如果有相同情况，直接返回ID.否则插入，返回新ID，同时返回是否是新的
        /// </summary>
        protected static int CheckSaveInfo(string TableName, string[] Fields, object[] Values, int KeyInfoLength, bool bInsert,out bool IsNew)
        {
            IsNew = false;
            string Sql;
            // The first KeyInfoLength entries of Fields form the lookup key; the rest are only
            // written on insert. KeyInfoLength 1 with Fields {"Name","Price"} searches "select ID
            // from T where Name=@Name" and returns the first matching ID.
            if (KeyInfoLength > 0)
            {
                Sql = "select ID from " + TableName + " where ";
                for (int i = 0; i < KeyInfoLength; i++)
                {
                    if (i > 0) Sql += " and ";
                    Sql += Fields[i] + "=@" + Fields[i];
                }
                DataTable dt = GetTable(Sql, Fields, Values);
                if (dt.Rows.Count > 0)
                    return Convert.ToInt32(dt.Rows[0][0]);
            }
            else
                Sql = "select Max(ID) from " + TableName;
            if (bInsert)
            {
                IsNew = true;
                EntityBase.DBO.InsertInfo(TableName, Fields, Values);
                // Reruns the lookup query after the insert to get the row's ID, found by the key
                // values or by Max(ID) when there is no key.
                return Convert.ToInt32(ExecuteSqlScalar(Sql, Fields, Values));
            }
            // Returns -1 when no row matched and bInsert is false. IsNew is true only after an
            // insert.
            return -1;
        }
        protected static int CheckSaveInfo(string TableName, string[] Fields, object[] Values, int KeyInfoLength, bool bInsert)
        {
            bool tmp;
            return CheckSaveInfo(TableName, Fields, Values, KeyInfoLength, bInsert, out tmp);
        }
        /// <summary>
        /// 把以','分隔的字符串转成整数数组
        /// </summary>
        protected static int[] ConvertStringToIntArray(string sValue)
        {
            // "3,5,8" gives {3,5,8}. An empty string splits into one empty item, and
            // Convert.ToInt32 throws on it.
            string[] sTmp = sValue.Split(',');
            int[] ret = new int[sTmp.Length];
            for (int i = 0; i < ret.Length; i++)
                ret[i] = Convert.ToInt32(sTmp[i]);
            return ret;
        }
    }
}
