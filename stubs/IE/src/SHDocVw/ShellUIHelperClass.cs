// Stand-in for SHDocVw.ShellUIHelperClass (Interop.SHDocVw, Internet Explorer's shell helper): adds
// a favourite as an Internet Explorer .url shortcut file in the favourites folder.
using System;
using System.IO;
using System.Text;

namespace SHDocVw
{
    public class ShellUIHelperClass
    {
        /// <summary>
        /// Writes "&lt;Title&gt;.url" ([InternetShortcut] URL=...) into the favourites folder, which
        /// is created when missing; an existing favourite of that name is replaced. Without a title
        /// the URL names the file. Internet Explorer asks the user first; this writes at once.
        /// </summary>
        public void AddFavorite(string URL, ref object Title)
        {
            string name = Title == null ? "" : Title.ToString().Trim();
            if (name.Length == 0)
                name = URL;
            // Characters Windows file names cannot hold become '_', as in Internet Explorer.
            foreach (char c in "\\/:*?\"<>|\0")
                name = name.Replace(c, '_');
            string folder = FavoritesFolder;
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name + ".url"), "[InternetShortcut]\r\nURL=" + URL + "\r\n", new UTF8Encoding(false));
        }

        /// <summary>
        /// The system's favourites folder; where the system names none (Mono on Linux), Favorites
        /// in the user's home folder, as on Windows.
        /// </summary>
        private static string FavoritesFolder
        {
            get
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Favorites");
                return folder;
            }
        }
    }
}
