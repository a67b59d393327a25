/*
 * Fetches one URL over HTTP and turns the body into text for an IDownload sink. DownLoadPage
 * builds a GET, or a POST when the URL holds a newline, and registers itself with the sink. It
 * then checks the response against the sink's last-modified hook, the size limit and the content
 * type before one of four readers decodes the body. The request, response and stream are kept in
 * fields so that Close can abort a download in progress, whether it is called from the finally
 * block or from another thread through Execute or a stop request. Results are integer codes: 0 for
 * success, otherwise a DownloadError value or -1.
 */
using System;
using System.Net;
using System.Net.Cache;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Web;

namespace SYRAVIO.VALBETOR.SDManager
{
    class HttpDownLoad : ITaskThreadWatch
    {
        /// <summary>
        /// Receives the begin and end calls and the final text, and answers IsTask.
        /// </summary>
        private IDownload m_Download ;

        /// <summary>
        /// Start time plus the timeout, exposed as ExecuteTime.
        /// </summary>
        private DateTime m_StopdownloadTime;
        private HttpWebResponse m_WebResponse = null;
        private Stream m_respStream = null;
        private WebRequest m_WebRequest = null;
        internal HttpDownLoad(IDownload Download)
        {
            m_Download = Download;
        }

        /// <summary>
        /// 放弃对Url资源的请求
        /// </summary>
        internal void Close()
        {
            // Locked because Close can run on another thread while DownLoadPage still uses these
            // fields. Each field is set to null, so a second call does nothing.
            lock (this)
            {
                if (m_WebRequest != null)
                {
                    if (m_WebRequest is HttpWebRequest)
                        m_WebRequest.Abort();
                    m_WebRequest = null;
                }

                if (m_respStream != null)
                {
                    m_respStream.Close();
                    m_respStream = null;
                }

                if (m_WebResponse != null)
                {
                    m_WebResponse.Close();
                    m_WebResponse = null;
                }
            }
        }
        internal int DownLoadPage(String Url, Encoding ContentEncoding, int TimeOut, long MaxFileLength, string ProxyInfo, bool bAddBaseUrl, bool bAddSourceUrl)
        {
            Trace.Write("Begin:" + Url);
            StringBuilder Result = new StringBuilder();
            try
            {
                //前段编码格式，对于不同的文件有不同的格式
                FileContentEncoding.enuFileContentType ContentType = FileContentEncoding.enuFileContentType.Html;

                // A newline splits the string into the target URL and a form body to POST, which
                // is the shape SearchRule.ParserRule returns when it has two parts.
                int IndexOfNewLine = Url.IndexOf('\n');
                if (IndexOfNewLine == -1)
                    CreateRequestHttpGet(Url);
                else
                    CreateRequestHttpPost(Url.Substring(0, IndexOfNewLine), Url.Substring(IndexOfNewLine + 1), TimeOut);

                if (m_WebRequest is HttpWebRequest)
                    ((HttpWebRequest)m_WebRequest).AllowAutoRedirect = true;
                SetProxyInfo(ProxyInfo);
                m_WebRequest.Timeout = TimeOut;
                // TimeOut is in milliseconds. The same value bounds the request and sets the stop
                // time read through ExecuteTime.
                m_StopdownloadTime = DateTime.Now.AddMilliseconds(TimeOut);
                // Registered before GetResponse, so a request that hangs in GetResponse can
                // already be closed from outside.
                m_Download.BeginDownload(this);
                m_WebResponse = (HttpWebResponse)m_WebRequest.GetResponse();
                m_respStream = m_WebResponse.GetResponseStream();
                // A true answer means the sink already holds content for this modification time.
                // The body is not read, and the finally block closes the response.
                if (m_Download.CheckLastModifytime(m_WebResponse.LastModified))
                    return DownloadError.LastModify;
                // Rejects the download from the declared length before anything is read. A missing
                // or zero length skips this check, and the size is then checked while reading if a
                // limit is set.
                if (MaxFileLength > 0 && m_WebResponse.ContentLength > 0 && MaxFileLength < m_WebResponse.ContentLength)
                    return DownloadError.Length;
                // With no Content-Type header the HTML default is kept. A type naming neither xml
                // nor html ends the download.
                if (m_WebResponse.ContentType != null)
                {
                    if (m_WebResponse.ContentType.IndexOf("xml") > -1)
                        ContentType = FileContentEncoding.enuFileContentType.Xml;
                    else if (m_WebResponse.ContentType.IndexOf("html") > -1)
                        ContentType = FileContentEncoding.enuFileContentType.Html;
                    else
                    {
                        ContentType = FileContentEncoding.enuFileContentType.Other;
                        return DownloadError.FileNotHtmlOrXmlType;
                    }
                }

                // Picks the charset in order: charset= in Content-Type, then the body itself (the
                // Content-Encoding header names a compression, not a charset). For
                // "text/html; charset=utf-8" the charset found is "utf-8".
                if (ContentEncoding == null)//检查http传回来的编码
                {
                    string Charset = "";
                    string sContentType = m_WebResponse.ContentType.ToLower();
                    int nPos = sContentType.IndexOf("charset");
                    if (nPos > -1)
                    {
                        nPos = sContentType.IndexOf('=', nPos);
                        if (nPos > -1)
                        {
                            sContentType = sContentType.Substring(nPos + 1).Trim();
                            // Drops the tail from the last space or semicolon onward. A value
                            // containing neither is kept whole.
                            int n = sContentType.LastIndexOfAny(" ;".ToCharArray());
                            if (n > 0)
                                Charset = sContentType.Substring(0, n);
                            else
                                Charset = sContentType;
                        }
                    }
                    if (Charset.Length > 0)
                        ContentEncoding = FileContentEncoding.FormatEnCodingString(Charset);
                }

                if (MaxFileLength > 0 && m_WebResponse.ContentLength > 0 && m_WebResponse.ContentLength > MaxFileLength )
                    return DownloadError.Length;

                int ReturnCode = 0;
                // With a known encoding and either no size limit or a declared length, the whole
                // stream is read at once. With a limit and no declared length, ReadUpToLimit
                // counts the bytes. Without an encoding the bytes must be sniffed:
                // ReadContentLength does this when the length is declared, and ReadInBlocks
                // otherwise.
                if (ContentEncoding != null )
                {
                    if(MaxFileLength < 1 || m_WebResponse.ContentLength > 0)
                        ReadAll(ContentEncoding, Result);
                    else
                        ReturnCode = ReadUpToLimit(ContentEncoding, Result, ContentType, MaxFileLength);
                }
                else
                {
                    if (m_WebResponse.ContentLength > 0)
                        ReadContentLength(ref ContentEncoding, Result, ContentType);
                    else
                        ReturnCode = ReadInBlocks(ref ContentEncoding, Result, ContentType, MaxFileLength);

                }
                m_Download.EndDownload(this);

                if (ReturnCode != 0)
                    return ReturnCode;

                if (bAddBaseUrl)
                {
                    // Searches for the end of the html tag in the first 256 characters only. For
                    // "<html>..." Index is 1, so the base tag goes right after "<html>". Otherwise
                    // it is put at the very start.
                    String sTemp = Result.ToString(0, Math.Min(256, Result.Length));
                    int Index = sTemp.IndexOf("html>");
                    if (Index < 0)
                        Index = sTemp.IndexOf("HTML>");
                    if (Index > 0)
                        Result = Result.Insert(Index + 5, "\r\n<base href=\"" + Url + "\"></base>");
                    else
                        Result.Insert(0, "<base href=\"" + Url + "\"></base>\r\n");
                }

                // Inserted after the base tag, so the source comment ends up as the first line.
                if(bAddSourceUrl)
                    Result.Insert(0, "<!-- " + Url + " -->\r\n");
                // Only spaces are trimmed; line breaks at either end stay.
                m_Download.SetDownResult(ContentEncoding, Result.ToString().Trim(' '));

                return 0;
            }
            catch (WebException ex)
            {
                // DNS and connection failures count as an illegal URL, and timeouts as TimeOut.
                // Every other web error is logged and returns -1.
                switch (ex.Status)
                {
                    case WebExceptionStatus.NameResolutionFailure:
                    case WebExceptionStatus.ConnectFailure:
                        return DownloadError.URLIllegal;
                    case WebExceptionStatus.Timeout:
                        Trace.WriteLine("|Timeout:" + Url);
                        return DownloadError.TimeOut;
                    default:
                        Trace.WriteLine(ex.Message + ":" + Url);
                        break;
                }
                return -1;
            }
            catch (Exception e)
            {
                Trace.WriteLine("|" + e.ToString());
                return -1;
            }
            finally
            {
                // Runs on every exit, early returns included, so the request, response and stream
                // are released each time.
                Close();
            }
        }

        private void ReadAll(Encoding ContentEncoding, StringBuilder Result)
        {
            // Closing the reader also closes the response stream, so the field is cleared to keep
            // Close from closing it a second time.
            StreamReader objData = new StreamReader(m_respStream, ContentEncoding);
            Result.Append(objData.ReadToEnd());
            objData.Close();
            m_respStream = null;
        }

        private void ReadContentLength(ref Encoding ContentEncoding, StringBuilder Result, FileContentEncoding.enuFileContentType ContentType)
        {
            // Reads exactly the declared length in 4 KB pieces, stopping early if the stream ends.
            long Remaining = m_WebResponse.ContentLength;
            MemoryStream objBuffer = new MemoryStream();
            byte[] Chunk = new byte[4096];
            int offset;
            while (Remaining > 0 && (offset = m_respStream.Read(Chunk, 0, (int)Math.Min(Chunk.Length, Remaining))) > 0)
            {
                objBuffer.Write(Chunk, 0, offset);
                Remaining -= offset;
            }
            byte[] Buf = objBuffer.ToArray();
            int Pos = Buf.Length;
            // GetContentCharSet reads three bytes, so a short body is padded with zeros. With 2 of
            // 5 declared bytes received, Buf grows to 3, but Pos stays 2 and only those 2 bytes
            // are decoded.
            if (Pos < 3 && m_WebResponse.ContentLength >= 3)
                Array.Resize(ref Buf, 3);
            ContentEncoding = FileContentEncoding.GetContentCharSet(Buf, ContentType);
            Result.Append(ContentEncoding.GetString(Buf, 0, Pos));
        }

        private int ReadUpToLimit(Encoding ContentEncoding, StringBuilder Result, FileContentEncoding.enuFileContentType ContentType, long MaxFileLength)
        {
            // Two spare bytes let an oversized body be detected. With a limit of 100, a read that
            // brings Pos to 101 returns Length, while a body of exactly 100 bytes ends normally.
            Byte[] Buf = new Byte[MaxFileLength + 2];
            int Pos = 0;

            // Each read continues at Pos. The loop ends when the stream returns zero bytes.
            for (int offset = m_respStream.Read(Buf, 0, Buf.Length); offset > 0; offset = m_respStream.Read(Buf, Pos, Buf.Length - Pos))
            {
                Pos += offset;
                if (Pos > MaxFileLength)
                    return DownloadError.Length;
            }

            Result.Append(ContentEncoding.GetString(Buf, 0, Pos));
            return 0;
        }

        private int ReadInBlocks(ref Encoding ContentEncoding, StringBuilder Result, FileContentEncoding.enuFileContentType ContentType, long MaxFileLength)
        {
            // 512 bytes per read.
            Byte[] Buf = new Byte[512];
            // A limit of zero or less means no size check.
            bool Limited = MaxFileLength > 0;
            Decoder ContentDecoder = null;
            char[] Chars = null;
            int Lenth;
            do
            {
                Lenth = m_respStream.Read(Buf, 0, 512);
                if (Lenth < 1)
                {
                    break;
                }
                // The encoding is sniffed from the first block only, so a declaration has to fall
                // within the first 512 bytes.
                if (ContentEncoding == null)
                    ContentEncoding = FileContentEncoding.GetContentCharSet(Buf, ContentType);
                if (Limited)
                {
                    // Counts the limit down. The download fails as soon as the running total
                    // passes the limit, even by one byte.
                    MaxFileLength -= Lenth;
                    if (MaxFileLength < 0)
                        return DownloadError.Length;
                }
                //判断最后的数据是否截断
                // The decoder keeps the bytes of a character split between two reads until the
                // rest of it arrives, whatever the number of bytes per character.
                if (ContentDecoder == null)
                {
                    ContentDecoder = ContentEncoding.GetDecoder();
                    // Sized for the largest character count one full block can yield, so GetChars
                    // always fits its output.
                    Chars = new char[ContentEncoding.GetMaxCharCount(Buf.Length)];
                }
                Result.Append(Chars, 0, ContentDecoder.GetChars(Buf, 0, Lenth, Chars, 0));
            } while (Lenth > 0);

            return 0;
        }

        private void CreateRequestHttpGet(string Url)
        {
            Uri uri = new Uri(Url);
            if (uri.Query.Length > 0)
            {
                UriBuilder ub = new UriBuilder(uri);
                // The query without its leading '?'.
                string sQuery = ub.Query.Substring(1);
                int BeginIndex = 0;
                int EndIndex = -1;
                BeginIndex = sQuery.IndexOf('=', 0);
                // Walks each name=value pair. BeginIndex moves to the start of the value, and
                // EndIndex to the next '&' or the end of the query.
                while (BeginIndex > 0)
                {
                    BeginIndex++;
                    EndIndex = sQuery.IndexOf('&', BeginIndex);
                    if (EndIndex < 0)
                        EndIndex = sQuery.Length;
                    if (EndIndex > BeginIndex)
                    {
                        string Value = sQuery.Substring(BeginIndex, EndIndex - BeginIndex);
                        // The value is decoded and then encoded again in gb2312: "a+b" decodes to
                        // "a b" and encodes back to "a+b". A value that encodes to nothing is left
                        // as it was.
                        string EncodedValue = HttpUtility.UrlEncode(HttpUtility.UrlDecode(Value), Encoding.GetEncoding("gb2312"));
                        if (EncodedValue.Length > 0)
                        {
                            sQuery = sQuery.Replace(Value, EncodedValue);
                            // Shifts EndIndex by the change in the value's length, so the next
                            // search for '=' starts after the rewritten value.
                            EndIndex += (EncodedValue.Length - Value.Length);
                        }
                    }
                    BeginIndex = sQuery.IndexOf('=', EndIndex);
                }
                ub.Query = sQuery;
                m_WebRequest = WebRequest.Create(ub.Uri);
                m_WebRequest.Headers["Accept-Language"] = "en-us";
            }
            else
                m_WebRequest = WebRequest.Create(uri);
        }

        private void CreateRequestHttpPost(string Url, string PostData, int TimeOut)
        {
            m_WebRequest = WebRequest.Create(Url);
            m_WebRequest.Method = "POST";
            m_WebRequest.ContentType = "application/x-www-form-urlencoded";
            // Each form value is decoded and encoded again in the system's default code page, so
            // the separators, plus and percent signs inside a value stay encoded.
            string[] Fields = PostData.Split('&');
            for (int i = 0; i < Fields.Length; i++)
            {
                // A field without '=' gets Index 0, so the whole field is treated as a value and
                // encoded again.
                int Index = Fields[i].IndexOf('=') + 1;
                Fields[i] = Fields[i].Substring(0, Index) + HttpUtility.UrlEncode(HttpUtility.UrlDecode(Fields[i].Substring(Index)), Encoding.Default);
            }
            // The encoded form is plain ASCII, so ASCII bytes give its exact length.
            byte[] bytes = Encoding.ASCII.GetBytes(string.Join("&", Fields));
            m_WebRequest.ContentLength = bytes.Length;
            // Set here too because the request stream is opened and written before DownLoadPage
            // sets the timeout again.
            m_WebRequest.Timeout = TimeOut;
            Stream reqStream = m_WebRequest.GetRequestStream();
            reqStream.Write(bytes, 0, bytes.Length);
            reqStream.Close();
        }

        private void SetProxyInfo(string ProxyInfo)
        {
            m_WebRequest.Proxy = WebRequest.DefaultWebProxy;
        }

        /// <summary>
        /// Deadline computed in DownLoadPage; Execute closes the download.
        /// </summary>
        public DateTime ExecuteTime { get { return m_StopdownloadTime; } }

        public void Execute()
        {
            Close();
        }

        public bool IsTask(int ParentTaskTag)
        {
            return m_Download.IsTask(ParentTaskTag);
        }
    }
}
