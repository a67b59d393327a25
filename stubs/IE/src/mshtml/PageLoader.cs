// Stand-in for the loading part of Internet Explorer (urlmon behind MSHTML): reads a page from a local
// file or over http/https with the framework's WebClient and parses it with HtmlAgilityPack.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace mshtml
{
    internal static class PageLoader
    {
        internal const string Blank = "about:blank";

        /// <summary>
        /// The address a navigation target is shown under (LocationURL, document.url): http, https and
        /// about: addresses as given; a file: address or a local path (the program writes Windows paths
        /// with backslashes) as file:// and the path with '/'. Null for any other scheme (javascript:,
        /// actiondo:, mailto: ...), which loads no page.
        /// </summary>
        internal static string GetLocation(string target)
        {
            if (target == null)
                return null;
            target = target.Trim();
            string scheme = GetScheme(target);
            if (scheme == "http" || scheme == "https" || scheme == "about")
                return target;
            if (scheme == "file")
                return "file://" + ToLocalPath(target);
            if (scheme != null || target.Length == 0)
                return null;
            return "file://" + Path.GetFullPath(target.Replace('\\', '/'));
        }

        /// <summary>
        /// The scheme in lower case, or null when the target has none. A single letter before the
        /// colon is a drive, not a scheme.
        /// </summary>
        internal static string GetScheme(string target)
        {
            int colon = target.IndexOf(':');
            if (colon < 2 || !char.IsLetter(target[0]))
                return null;
            for (int i = 1; i < colon; i++)
            {
                char c = target[i];
                if (!char.IsLetterOrDigit(c) && c != '+' && c != '-' && c != '.')
                    return null;
            }
            return target.Substring(0, colon).ToLowerInvariant();
        }

        internal static string ToLocalPath(string fileLocation)
        {
            string path = fileLocation.Substring(5).Replace('\\', '/');
            return Uri.UnescapeDataString("/" + path.TrimStart('/'));
        }

        /// <summary>
        /// Loads the page at a location made by GetLocation. headers: request header lines
        /// ("Name: value", separated by line breaks) sent with an http request. Throws the reading
        /// error (IOException, WebException ...) when the page cannot be read.
        /// </summary>
        internal static HtmlAgilityPack.HtmlDocument Load(string location, string headers)
        {
            string scheme = GetScheme(location);
            byte[] data;
            string charset = null;
            if (scheme == "about")
                data = new byte[0];
            else if (scheme == "file")
                data = File.ReadAllBytes(ToLocalPath(location));
            else
            {
                using (WebClient client = new WebClient())
                {
                    if (headers != null)
                    {
                        foreach (string line in headers.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            int colon = line.IndexOf(':');
                            if (colon > 0)
                                client.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                        }
                    }
                    data = client.DownloadData(location);
                    string contentType = client.ResponseHeaders[HttpResponseHeader.ContentType];
                    int at = contentType == null ? -1 : contentType.ToLowerInvariant().IndexOf("charset=");
                    if (at != -1)
                        charset = contentType.Substring(at + 8).Split(';')[0].Trim().Trim('"');
                }
            }
            return Parse(data, charset);
        }

        /// <summary>
        /// Decodes the page in the charset the server named, else the one the page declares (byte
        /// order mark or meta tag), else UTF-8 when the bytes are valid UTF-8, else GB18030 (the
        /// Chinese system code page a Chinese Internet Explorer falls back to).
        /// </summary>
        internal static HtmlAgilityPack.HtmlDocument Parse(byte[] data, string charset)
        {
            HtmlAgilityPack.HtmlDocument html = new HtmlAgilityPack.HtmlDocument();
            Encoding encoding = null;
            try
            {
                if (charset != null)
                    encoding = Encoding.GetEncoding(charset);
                else
                    encoding = html.DetectEncoding(new MemoryStream(data), true);
            }
            catch (ArgumentException)
            {
            }
            catch (NotSupportedException)
            {
            }
            if (encoding == null)
            {
                try
                {
                    new UTF8Encoding(false, true).GetString(data);
                    encoding = Encoding.UTF8;
                }
                catch (DecoderFallbackException)
                {
                    encoding = Encoding.GetEncoding("GB18030");
                }
            }
            using (StreamReader reader = new StreamReader(new MemoryStream(data), encoding, true))
                html.LoadHtml(reader.ReadToEnd());
            return html;
        }
    }
}
