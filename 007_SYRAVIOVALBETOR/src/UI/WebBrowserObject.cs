/*
 * Holds the view state of one task's data in a browser pane: status text, page number, search text
 * and sort order. From that state it builds an XML block that describes the task and the current
 * page, plus a SQL WHERE condition and ORDER BY text for querying the task's data. The constructor
 * is protected, so only subclasses create instances, and they may override CanEditAbstract and
 * IsObject, which return false here. m_TaskObject must be set before GetXmlSetting, TaskID or the
 * SQL properties are used.
 */
using System;
using System.Windows.Forms;
using SYRAVIO.VALBETOR;
using SYRAVIO.GeneralBase;
using SYRAVIO.VALBETOR.UI.Task;
using SYRAVIO.VALBETOR.DataManage.Entity;
using mshtml;
using SHDocVw;
using System.Management;
namespace SYRAVIO.VALBETOR.UI
{
    public class WebBrowserObject
    {
        public int Status
        {
            get
            {
                try
                {
                    // m_Status holds numeric text: "3" gives 3, while "" or any non-numeric text
                    // throws and is turned into 0.
                    return Convert.ToInt32(this.m_Status);
                }
                catch
                {
                    return 0;
                }
            }
        }
        private enuBrowserType m_BType;
        public enuBrowserType BType
        {
            get { return m_BType; }
        }
        protected Task.TaskObject m_TaskObject;
        public Task.TaskObject TaskObject
        {
            get { return m_TaskObject; }
        }
        public int TaskID
        {
            // Throws NullReferenceException when no task is set, whereas TaskName returns null in
            // that case.
            get { return TaskObject.TBID; }
        }

        public string TaskName
        {
            get
            {
                return TaskObject == null ? null : TaskObject.TBName;
            }
        }

        protected WebBrowserObject(enuBrowserType BType)
        {
            this.m_BType = BType;
        }
        public virtual bool CanEditAbstract
        {
            get
            {
                return false;
            }
        }
        public virtual bool IsObject(object obj)
        {
            return false;
        }

        public Task.AutoRefeshTaskData AutoRefresh;
        public string m_Status = "";
        public int dirid = 0;
        public bool IsTag = false;
        public string orderby = "";
        public string keyword = "";
        public int ThisPage = 1;
        public string m_Serach = "";
        public string m_OrderType = "";
        public string[] m_Order = new string[3];

        public string m_SelectedIDs = "";

        public string GetXmlSetting(int DataCount, int DataCountPerPage)
        {
            // Text values go through transferrStr, while the order type and status strings are
            // inserted as they are; DataCountPerPage is written as pagecount.
            return "<task>"
                + "<modename>" + this.transferrStr(this.m_TaskObject.ParentResource.TBName) + "</modename>"
                + "<taskname>" + this.transferrStr(m_TaskObject.TBName) + "</taskname>"
                + "<taskkey>" + this.transferrStr(this.m_TaskObject.KeywordsText) + "</taskkey>"
                + "<SearchIndex>" + this.m_TaskObject.TBSearchIndex.ToString() + "</SearchIndex>"
                + "<datacount>" + DataCount.ToString() + "</datacount>"
                + "<thispage>" + this.ThisPage.ToString() + "</thispage>"
                + "<pagecount>" + DataCountPerPage.ToString() + "</pagecount>"
                + "<searchkey>" + this.transferrStr(this.m_Serach) + "</searchkey>"
                + "<ordertype>" + this.m_OrderType + "</ordertype>"
                + "<datastate>" + this.m_Status.ToString() + "</datastate>"
                + "</task>";
        }

        private string transferrStr(string str)
        {
            // The & must be replaced first: if it came later, the "&lt;" made from "a<b" would
            // become "&amp;lt;". Quotes are not replaced, which element text does not need. A null
            // argument throws.
            str = str.Replace("&", "&amp;");
            str = str.Replace("<", "&lt;");
            str = str.Replace(">", "&gt;");
            return str;
        }

        /// <summary>
        /// 获取任务数据的查询条件
        /// </summary>
        public string QureyTaskdDataWhereSql
        {
            get
            {
                // Uses the parsed Status, so status text that cannot be read filters on Status=0.
                string str = "TaskID=" + this.m_TaskObject.ID.ToString() + " and Status=" + this.Status.ToString();
                if (this.m_Serach.Length > 0)
                {
                    // Doubling single quotes keeps the search text inside the SQL string literal:
                    // "O'Neil" gives Name like '%O''Neil%'.
                    str += " and Name like '%" + this.m_Serach.Replace("'", "''") + "%'";
                }
                return str;
            }
        }

        /// <summary>
        /// 获取任务数据的查询排序
        /// </summary>
        public string QureyTaskdDataOrderBySql
        {
            get
            {
                // m_OrderType holds a column and a direction joined by '|', so "Name|Asc" becomes
                // "Name Asc"; when none is set, the highest SearchIndex comes first.
                if (this.m_OrderType.Length > 0)
                    return this.m_OrderType.Replace('|', ' ');
                else
                    return "SearchIndex Desc";
            }
        }
    }
}
