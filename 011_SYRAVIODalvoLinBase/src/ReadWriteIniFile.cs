/*
 * Keeps an ini file's lines and a parsed group-to-key-to-value map in memory, rereading the file
 * only when its write time or length changes. ReadString and WriteString each take the instance
 * lock and call Load first. Reads use the case-insensitive map. Writes edit the line list in
 * place, so comments, blank lines and other entries remain; Save then rewrites the whole file and
 * reparses. Parse and WriteString share IsGroupLine and IsKeyLine, so the line a write changes is
 * the one a later read returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SYRAVIO.DalvoLin.Base
{
    /// <summary>
    /// 读写ini格式的配置文件，规则同Windows的GetPrivateProfileString/WritePrivateProfileString：
    /// [组]下是"键=值"行，组名和键名不区分大小写，同名时取第一个，值两端的空白和成对引号去掉，
    /// 以分号开头的行是注释。组或键不存在时读出空字符串。文件用UTF-8编码（读时也认BOM）。
    /// </summary>
    public class ReadWriteIniFile : IWriteSetting
    {
        /// <summary>
        /// Writing uses UTF-8 without a BOM; reading passes true as well, so any byte order mark
        /// still selects its encoding.
        /// </summary>
        private static readonly Encoding m_Encoding = new UTF8Encoding(false);

        private string m_FilePath;
        private object m_Lock = new object();
        /// <summary>
        /// Write time and length recorded at the last load or save; Load compares them with the
        /// file's current values. m_Groups stays null until the first Load, which forces that first
        /// read.
        /// </summary>
        private DateTime m_FileTime;
        private long m_FileLength = -1;
        private List<string> m_Lines = new List<string>();
        /// <summary>
        /// Built by Parse from m_Lines, case-insensitive at both levels; WriteString edits m_Lines
        /// instead, and Save rebuilds this map.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> m_Groups;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="FilePath">ini文件的路径</param>
        public ReadWriteIniFile(string FilePath)
        {
            m_FilePath = FilePath;
        }

        #region IReadSetting 成员
        /// <summary>
        /// 读取Group组中Key键的值；组或键不存在时返回空字符串
        /// </summary>
        public string ReadString(string Group, string Key)
        {
            lock (m_Lock)
            {
                Load();
                Dictionary<string, string> keys;
                string value;
                // Names are trimmed before lookup to match the trimmed names Parse stored.
                if (m_Groups.TryGetValue(Group.Trim(), out keys) && keys.TryGetValue(Key.Trim(), out value))
                    return value;
                return "";
            }
        }
        #endregion

        #region IWriteSetting 成员
        /// <summary>
        /// 把Value写入Group组的Key键，组或键不存在时新建
        /// </summary>
        public void WriteString(string Group, string Key, string Value)
        {
            lock (m_Lock)
            {
                Load();
                Group = Group.Trim();
                Key = Key.Trim();
                // groupLine is the line after the first matching header. insertAt moves to just
                // after the group's last non-blank line, so trailing blank lines stay below a new
                // key.
                int groupLine = -1, keyLine = -1, insertAt = m_Lines.Count;
                for (int i = 0; i < m_Lines.Count; i++)
                {
                    string name;
                    if (IsGroupLine(m_Lines[i], out name))
                    {
                        // Only the first section with this name is searched, and the next header
                        // ends it. Parse lets that first section win, so a later read sees this
                        // write.
                        if (groupLine >= 0)
                            break;
                        if (string.Equals(name, Group, StringComparison.OrdinalIgnoreCase))
                            groupLine = insertAt = i + 1;
                        continue;
                    }
                    if (groupLine < 0)
                        continue;
                    string key, value;
                    if (IsKeyLine(m_Lines[i], out key, out value)
                        && string.Equals(key, Key, StringComparison.OrdinalIgnoreCase))
                    {
                        keyLine = i;
                        break;
                    }
                    // E.g. lines [A], x=1, blank, [B]: WriteString("a","y","2") matches [A]
                    // (ignoring case), sets insertAt to 2 after x=1, stops at [B], and inserts y=2
                    // before the blank line.
                    if (m_Lines[i].Trim().Length > 0)
                        insertAt = i + 1;
                }
                // An existing key keeps everything through its '=', including its original
                // spelling and indentation, and only the value is replaced; e.g. '  Name = old'
                // becomes '  Name =new', which reads back as new.
                if (keyLine >= 0)
                    m_Lines[keyLine] = m_Lines[keyLine].Substring(0, m_Lines[keyLine].IndexOf('=') + 1) + Value;
                else
                {
                    if (groupLine < 0)
                    {
                        // A missing group is appended at the end, with one blank line between it
                        // and a non-empty last line.
                        if (m_Lines.Count > 0 && m_Lines[m_Lines.Count - 1].Trim().Length > 0)
                            m_Lines.Add("");
                        m_Lines.Add("[" + Group + "]");
                        insertAt = m_Lines.Count;
                    }
                    m_Lines.Insert(insertAt, Key + "=" + Value);
                }
                Save();
            }
        }
        #endregion

        /// <summary>
        /// 文件不存在、或自上次读取后有改动时重新读取
        /// </summary>
        private void Load()
        {
            FileInfo info = new FileInfo(m_FilePath);
            // A missing file is recorded as MinValue and -1, so the file is read once it appears.
            DateTime time = info.Exists ? info.LastWriteTimeUtc : DateTime.MinValue;
            long length = info.Exists ? info.Length : -1;
            // Skips rereading when both values match those recorded at the last load or save.
            if (m_Groups != null && time == m_FileTime && length == m_FileLength)
                return;
            m_Lines = new List<string>();
            if (info.Exists)
            {
                using (StreamReader reader = new StreamReader(m_FilePath, m_Encoding, true))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                        m_Lines.Add(line);
                }
            }
            m_FileTime = time;
            m_FileLength = length;
            Parse();
        }

        private void Parse()
        {
            // Lines before the first header belong to no group and are ignored. A repeated header
            // merges into the earlier group, and the first value of a duplicate key wins.
            m_Groups = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> keys = null;
            foreach (string line in m_Lines)
            {
                string name, value;
                if (IsGroupLine(line, out name))
                {
                    if (!m_Groups.TryGetValue(name, out keys))
                    {
                        keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        m_Groups.Add(name, keys);
                    }
                }
                else if (keys != null && IsKeyLine(line, out name, out value) && !keys.ContainsKey(name))
                    keys.Add(name, value);
            }
        }

        private void Save()
        {
            using (StreamWriter writer = new StreamWriter(m_FilePath, false, m_Encoding))
            {
                foreach (string line in m_Lines)
                    writer.WriteLine(line);
            }
            // Recording the new time and length keeps the next Load from rereading the file just
            // saved.
            FileInfo info = new FileInfo(m_FilePath);
            m_FileTime = info.LastWriteTimeUtc;
            m_FileLength = info.Length;
            Parse();
        }

        private static bool IsGroupLine(string Line, out string Name)
        {
            Name = null;
            string text = Line.Trim();
            if (!text.StartsWith("["))
                return false;
            int end = text.IndexOf(']');
            // Any trimmed line starting with '[' is a header; if ']' is missing, the rest of the
            // line is the name. E.g. '[ Main ] x' gives Main.
            Name = (end < 0 ? text.Substring(1) : text.Substring(1, end - 1)).Trim();
            return true;
        }

        private static bool IsKeyLine(string Line, out string Key, out string Value)
        {
            Key = Value = null;
            string text = Line.Trim();
            int pos = text.IndexOf('=');
            // Comment lines, lines with no '=', and lines starting with '=' are not key lines.
            if (text.StartsWith(";") || pos <= 0)
                return false;
            Key = text.Substring(0, pos).Trim();
            Value = text.Substring(pos + 1).Trim();
            // One pair of matching outer quotes is removed, e.g. "a b" gives a b; a lone quote
            // character stays.
            if (Value.Length > 1 && (Value[0] == '"' || Value[0] == '\'') && Value[Value.Length - 1] == Value[0])
                Value = Value.Substring(1, Value.Length - 2);
            return true;
        }
    }
}
