/*
 * Task options backed by SettingBase integer values. The constructor reads every option once and
 * caches it in a field. Each property getter returns the cached field. Each setter updates the
 * field first and then writes through with SetIntValue, so cache and store stay equal as long as
 * changes go through these properties. Flags are stored as 1 or 0.
 */
using System;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.DataManage;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.SDManager;

namespace SYRAVIO.VALBETOR.Setting
{
    public class TaskSetting : SettingBase
    {
        int m_TempTaskKeywordSum;
        int m_KeywordSum;
        bool m_DeleteAbstractNull;
        bool m_DeleteTitleNull;
        bool m_AutoShowDisposeResult;

        /// <summary>
        /// Lower and upper bounds for abstract size. Nothing here checks that the minimum is at
        /// most the maximum.
        /// </summary>
        int m_AbsMinSize;
        int m_AbsMaxSize;

        /// <summary>
        /// Kept as short. The stored integer is narrowed on load and widened again on save.
        /// </summary>
        short m_DisposeThreadCount;

        public TaskSetting()
        {
            m_KeywordSum = GetIntValue("KeywordSum");
            m_AbsMaxSize = GetIntValue("AbsMaxSize");
            m_AbsMinSize = GetIntValue("AbsMinSize");

            // Only a stored value of exactly 1 counts as true. For example, 2 or a missing value
            // giving 0 reads as false.
            m_DeleteAbstractNull = GetIntValue("DeleteAbstractNull") == 1;
            m_DeleteTitleNull = GetIntValue("DeleteTitleNull") == 1;
            m_AutoShowDisposeResult = GetIntValue("AutoShowDisposeResult") == 1;

            m_TempTaskKeywordSum = GetIntValue("TempTaskKeywordSum");

            // Convert.ToInt16 throws OverflowException if the stored value lies outside
            // -32768..32767.
            m_DisposeThreadCount = Convert.ToInt16(GetIntValue("DisposeThreadCount"));
        }

        public int TempTaskKeywordSum
        {
            get { return m_TempTaskKeywordSum; }
            set
            {
                m_TempTaskKeywordSum = value;
                SetIntValue("TempTaskKeywordSum", value);
            }
        }
        public int KeywordSum
        {
            get { return m_KeywordSum; }
            set
            {
                m_KeywordSum = value;
                SetIntValue("KeywordSum", value);
            }
        }
        public bool DeleteAbstractNull
        {
            get { return m_DeleteAbstractNull; }
            set
            {
                m_DeleteAbstractNull = value;
                // true is written as 1 and false as 0, which matches the == 1 test in the
                // constructor.
                SetIntValue("DeleteAbstractNull", value ? 1 : 0);
            }
        }
        public bool DeleteTitleNull
        {
            get { return m_DeleteTitleNull; }
            set
            {
                m_DeleteTitleNull = value;
                SetIntValue("DeleteTitleNull", value ? 1 : 0);
            }
        }
        public bool AutoShowDisposeResult
        {
            get { return m_AutoShowDisposeResult; }
            set
            {
                m_AutoShowDisposeResult = value;
                SetIntValue("AutoShowDisposeResult", value ? 1 : 0);
            }
        }
        public int AbsMinSize
        {
            get { return m_AbsMinSize; }
            set
            {
                m_AbsMinSize = value;
                SetIntValue("AbsMinSize", value);
            }
        }
        public int AbsMaxSize
        {
            get { return m_AbsMaxSize; }
            set
            {
                m_AbsMaxSize = value;
                SetIntValue("AbsMaxSize", value);
            }
        }
        public short DisposeThreadCount
        {
            get { return m_DisposeThreadCount; }
            set
            {
                m_DisposeThreadCount = value;
                SetIntValue("DisposeThreadCount", value);
            }
        }
   }
}
