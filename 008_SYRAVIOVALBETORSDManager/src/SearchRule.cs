/*
 * Wraps a native rule object. The constructor creates it from three rule strings, Dispose releases
 * it, and ParserRule runs it on a condition. The native side reports its results through
 * SaveResult, and the index it passes picks slot 0 or 1. When both slots are set, the result is a
 * URL and a post body joined by a newline, which is the form HttpDownLoad sends as a POST.
 */
using System;
using System.Runtime.InteropServices;

namespace SYRAVIO.VALBETOR.SDManager
{
    public class SearchRule : IDisposable
    {
        [DllImport("ExtractInfo.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi) ]
        private static extern unsafe void* InitSearchRule(string pszRule, string pszConditionMapRule, string pszChangePage);

        [DllImport("ExtractInfo.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi) ]
        private static extern unsafe void UnInitSearchRule(void* pSearchRule);

        [DllImport("ExtractInfo.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi) ]
        private static extern unsafe void ParseSearchUrl(void* pSearchRule, string pszCondition, dgtSetResult funCallBack);

        private unsafe void* m_Object;
        private string[] m_Url = new string[2];

        public unsafe SearchRule(string SearchRule, string ConditionMapRule, string ChangePageRule)
        {
            m_Object = InitSearchRule(SearchRule, ConditionMapRule, ChangePageRule);
        }

        public unsafe void Dispose()
        {
            UnInitSearchRule(m_Object);
        }

        public unsafe string ParserRule(string pszCondition)
        {
            ParseSearchUrl(m_Object, pszCondition, new dgtSetResult(SaveResult));
            if (m_Url[1] != null)
                return m_Url[0] + "\n" + m_Url[1];
            else
                return m_Url[0];
        }

        /// <summary>
        /// InfoIndex must be 0 or 1, as m_Url holds two slots.
        /// </summary>
        private bool SaveResult(string Result, int InfoIndex)
        {
            m_Url[InfoIndex] = Result;
            return true;

        }

    }
}
