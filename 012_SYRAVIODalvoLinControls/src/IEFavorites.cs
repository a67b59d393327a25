/*
 * Builds a favorites menu from the favorites folder. LoadFavoritesMenu removes items it added
 * earlier, relabels the first two fixed items and adds a separator. AddFavorites then walks the
 * folder recursively, adding a submenu for each subfolder and a clickable item for each .url file
 * whose URL line ReadUrl finds. Every added item is a FavoriteMenuItem, which is how a reload
 * tells its own items from the fixed ones; a click passes the stored URL to the server.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SYRAVIO.DalvoLin.DalvoLinControls
{
    /// <summary>
    /// IE收藏夹菜单：把收藏夹文件夹中的子文件夹和网址快捷方式（.url）加到菜单中，点击收藏项打开其网址
    /// </summary>
    public class IEFavorites
    {
        /// <summary>
        /// 收藏夹加到菜单中的项（分隔线、文件夹和收藏的网页）
        /// </summary>
        private class FavoriteMenuItem : ImageMenuItem
        {
            private IIEFavoritesServer m_Server;
            private string m_Url;

            public FavoriteMenuItem(string Text, IIEFavoritesServer Server, int ImageIndex, string Url)
                : base(Text, Server.IEFavImageList, ImageIndex, null)
            {
                m_Server = Server;
                m_Url = Url;
                // Folder and separator items get a null URL and no Click handler, so only page
                // items run a command.
                if (Url != null)
                    this.Click += new EventHandler(FavoriteMenuItem_Click);
            }

            private void FavoriteMenuItem_Click(object sender, EventArgs e)
            {
                m_Server.IEFavoritesCommand(m_Url);
            }
        }

        /// <summary>
        /// 重新生成收藏夹菜单：菜单原有的前两项（添加到收藏夹、整理收藏夹）使用Server给出的文字，
        /// 其后是分隔线和收藏夹中的内容（上次加入的收藏项先去掉）
        /// </summary>
        public static void LoadFavoritesMenu(MenuItem FavoritesMenu, IIEFavoritesServer Server)
        {
            // Iterates backwards so RemoveAt does not shift items not yet checked; only
            // FavoriteMenuItem entries go, so the fixed items stay.
            for (int i = FavoritesMenu.MenuItems.Count - 1; i >= 0; i--)
            {
                if (FavoritesMenu.MenuItems[i] is FavoriteMenuItem)
                    FavoritesMenu.MenuItems.RemoveAt(i);
            }
            if (FavoritesMenu.MenuItems.Count > 0)
                FavoritesMenu.MenuItems[0].Text = Server.IEToFavText;
            if (FavoritesMenu.MenuItems.Count > 1)
                FavoritesMenu.MenuItems[1].Text = Server.IEEditFavText;
            // The separator is also a FavoriteMenuItem, so the next reload removes it too;
            // ImageMenuItem keeps "-" in standard drawing.
            FavoritesMenu.MenuItems.Add(new FavoriteMenuItem("-", Server, -1, null));
            AddFavorites(FavoritesMenu, FavoritesFolder, Server);
        }

        /// <summary>
        /// 系统的收藏夹文件夹；系统没有时（Linux上的Mono）为用户主文件夹中的Favorites，同Windows
        /// </summary>
        private static string FavoritesFolder
        {
            get
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
                // Falls back when the special folder path comes back empty.
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Favorites");
                return folder;
            }
        }

        /// <summary>
        /// 先加子文件夹（子菜单），再加网址快捷方式，各按名称排序
        /// </summary>
        private static void AddFavorites(MenuItem ParentMenu, string Folder, IIEFavoritesServer Server)
        {
            // A missing folder adds nothing, so the top level then has only the separator.
            if (!Directory.Exists(Folder))
                return;
            string[] dirs = Directory.GetDirectories(Folder);
            Array.Sort(dirs, StringComparer.CurrentCultureIgnoreCase);
            foreach (string dir in dirs)
            {
                FavoriteMenuItem mnu = new FavoriteMenuItem(Path.GetFileName(dir), Server, Server.IEFavDirImageIndex, null);
                ParentMenu.MenuItems.Add(mnu);
                // Recursion fills the new item; an empty subfolder still adds an item with no
                // children.
                AddFavorites(mnu, dir, Server);
            }
            string[] files = Directory.GetFiles(Folder, "*.url");
            Array.Sort(files, StringComparer.CurrentCultureIgnoreCase);
            foreach (string file in files)
            {
                string url = ReadUrl(file);
                // Shortcuts without a URL= line are skipped.
                if (url.Length > 0)
                    ParentMenu.MenuItems.Add(new FavoriteMenuItem(Path.GetFileNameWithoutExtension(file), Server, Server.IEFavPageImageIndex, url));
            }
        }

        /// <summary>
        /// 网址快捷方式中URL=行的网址，没有时为空字符串
        /// </summary>
        private static string ReadUrl(string FileName)
        {
            foreach (string line in File.ReadAllLines(FileName))
            {
                // Matches at the very start of the line, ignoring case, and trims the rest; e.g.
                // the line URL= abc gives abc.
                if (line.StartsWith("URL=", StringComparison.OrdinalIgnoreCase))
                    return line.Substring(4).Trim();
            }
            return "";
        }
    }
}
