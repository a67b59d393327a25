/*
 * Declares the contract for a user check taking a name and password.
 */
using JobSearch;
using JobSearch.Validate;

namespace SYRAVIO.DalvoLin.JobSearch
{
    /// <summary>
    /// 指定到接口层上
    /// </summary>
    internal interface IQueryValidateServer
    {
        string GET_USER_CHECK(string uname, string pwd);
    }
}
