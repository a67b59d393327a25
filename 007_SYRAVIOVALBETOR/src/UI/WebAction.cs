/*
 * Static HTTP helpers fetch a page by GET or by a form POST and decode the body with a given
 * encoding. A third helper runs a case-insensitive, single-line regex over the returned HTML.
 */
using System.Net;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace SYRAVIO.VALBETOR.UI
{
    /// <summary>
    /// WebAction类 用于执行网页的抓取过程()
    /// </summary>
    public sealed class WebAction
    {
        /// <summary>
        /// 公开静态方法，使用传统HTTP协议抓取指定目标网页HTML代码
        /// </summary>
        /// <param name="url">参数url:目标网页绝对URL</param>
        /// <param name="encoding">参数encoding:网页编码格式</param>
        /// <returns>返回string: 目标网页HTML代码</returns>
        public static string GetHtmlCode(string url, Encoding encoding)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // GetResponse throws WebException for failed requests and error status codes, so no
            // string is returned in those cases.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // The given encoding is used instead of the charset in the response headers, so a
            // wrong encoding garbles non-ASCII text.
            using (StreamReader read = new StreamReader(response.GetResponseStream(), encoding))
            {
                return read.ReadToEnd();
            }


        }

        /// <summary>
        /// 使用HTTP协议的POST方式传递数据
        /// </summary>
        /// <param name="url">目标网页绝对URL</param>
        /// <param name="postData">提交的查询字符串</param>
        /// <param name="encoding">编码格式</param>
        /// <returns></returns>
        public static string PostSearhHtmlCode(string url, string postData, Encoding encoding)
        {
            //定义httpWebRequest
            //将数据进行编码
            byte[] bytes = encoding.GetBytes(postData);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            // The body is sent as form fields, so postData must already be name=value pairs joined
            // by '&' with URL-encoded values. The same encoding turns it into bytes and decodes
            // the reply.
            request.ContentType = "application/x-www-form-urlencoded";
            // ContentLength is the byte count, which differs from postData.Length for multi-byte
            // encodings, and it is set before the request stream is opened.
            request.ContentLength = bytes.Length;
            using (Stream stream = request.GetRequestStream())
                stream.Write(bytes, 0, bytes.Length);
            //定义reponse对象进行reponse的响应
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            //使用StreamReader类进行reponse的响应
            using (StreamReader read = new StreamReader(response.GetResponseStream(), encoding))
            {
                return read.ReadToEnd();
            }

        }

        /// <summary>
        /// 句式正则表达式
        /// </summary>
        /// <param name="pattern">字符串指定配置规则</param>
        /// <param name="htmlCode">字符串源HTML代码</param>
        /// <returns></returns>
        public static MatchCollection GetRegexHtml(string pattern, string htmlCode)
        {
            //定义正则表达式对象
            Regex re = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Singleline lets '.' match line breaks, so one pattern can span several HTML lines.
            // The collection is evaluated lazily on first use.
            return re.Matches(htmlCode);
        }
    }
}
