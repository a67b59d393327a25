/*
 * Base classes for table wrappers. DBTWrapper builds a DBTable from the given operator and table
 * name and hands it to subclasses. DBTWrapper2 also keeps the operator itself, so subclasses can
 * run SQL directly.
 */
namespace SYRAVIO.GeneralBase.DBAccess
{
	/// <summary>
	/// 数据表的包装类本来是弱类型的,不支持索引、关系，只提供一种按条件对行进行增删改查的方法？
	/// </summary>
	public class DBTWrapper
	{
        //数据表由DBTable来实现
        DBTable m_DBTable;
        public DBTWrapper(DBOperator DBOper, string TableName)
        {
            m_DBTable = new DBTable(DBOper, TableName);
        }
        protected DBTable DBTable { get { return m_DBTable; } }
    }
    /// <summary>
    /// 包装类里面的数据库本来是弱类型不支持查询、纯SQL的东西只提供表的增删改查,事务？
    /// 联合查询就用Data.DataRelation来完成了，视图因为没有主键，不能被修改所以直接使用了DataTable来表示
    /// </summary>
    public class DBTWrapper2 : DBTWrapper
    {
        //本来数据会这么访问
        private DBOperator m_DBOper;
        public DBTWrapper2(DBOperator DBOper, string TableName)
            : base(DBOper, TableName)
        {
            m_DBOper = DBOper;
        }
        protected DBOperator DBOper { get { return m_DBOper; } }
    }
}
