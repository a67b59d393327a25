/*
 * Picks the text encoding of a downloaded body from its bytes. A UTF-8 byte order mark wins.
 * Otherwise the head of the body is scanned for an XML declaration or an HTML charset=, and the
 * name found is normalised and handed to Encoding.GetEncoding. XML without a declaration falls
 * back to UTF-8, and everything else falls back to the system default code page.
 */
using System;
using System.Text;

namespace SYRAVIO.VALBETOR.SDManager
{
    public class FileContentEncoding
    {
        public enum enuFileContentType
        {
            Html,
            Xml,
            Other
        };

        static public Encoding GetContentCharSet(byte[] Buf, enuFileContentType ContentType)
        {
            // Reads the first three bytes, so the buffer must hold at least three.
            if (Buf[0] == 0xEF && Buf[1] == 0xBB && Buf[2] == 0xBF) //UTF8BOM
                return Encoding.UTF8;

            // Only the first 1024 bytes are scanned, decoded with the system default code page.
            string str = Encoding.Default.GetString(Buf, 0, Buf.Length > 1024 ? 1024 : Buf.Length);
            if (ContentType == enuFileContentType.Xml)
            {
                int Index = str.IndexOf("<?xml");
                if (Index > -1)
                {
                    // Skips "<?xml" and the character after it. For <?xml version="1.0"
                    // encoding="gb2312"?> the text after "encoding" is ="gb2312"?, which
                    // FormatEncodingFromContent reduces to gb2312.
                    Index += 6;
                    int Pos = str.IndexOf('>', Index);
                    if (Pos > -1)
                    {
                        string sEncoding = str.Substring(Index, Pos - Index);
                        Pos = sEncoding.IndexOf("encoding");
                        if (Pos > -1)
                            return FormatEncodingFromContent(sEncoding.Substring(Pos + 8));
                    }
                }
                // An XML body without a readable encoding declaration is treated as UTF-8.
                return Encoding.UTF8;
            }
            else if (ContentType == enuFileContentType.Html)
            {
                int Index = str.IndexOf("charset=");

                if (Index > 0)
                {
                    Index += 8;
                    int Pos = str.IndexOf('>', Index);
                    if (Pos > 0)
                        return FormatEncodingFromContent(str.Substring(Index, Pos - Index));
                }
            }

            return Encoding.Default;
        }

        static Encoding FormatEncodingFromContent(String Content)
        {
            // Strips leading quotes, spaces and equals signs, then cuts at the next separator. For
            // an HTML tail of gbk" the result is gbk, which FormatEnCodingString then maps to
            // gb2312.
            string sEncoding = Content.TrimStart("= ?\"'%".ToCharArray());
            int Pos = sEncoding.IndexOfAny("= ;:?\"'%".ToCharArray());
            if (Pos > 0)
                sEncoding = sEncoding.Substring(0, Pos);
            return FormatEnCodingString(sEncoding);
        }

        static public Encoding FormatEnCodingString(String ContentEncoding)
        {
            ContentEncoding = ContentEncoding.Trim().ToLower();
            switch (ContentEncoding)
            {
                case "gbk":
                case "zhs16gbk":
                    ContentEncoding = "gb2312";
                    break;
                case "iso8859_1":
                    ContentEncoding = "iso-8859-1";
                    break;
                default:
                    break;
            }
            // GetEncoding throws for a name it does not know, so an unrecognised declared charset
            // ends the download in DownLoadPage's general catch with -1.
            return Encoding.GetEncoding(ContentEncoding);
        }

    }
}
