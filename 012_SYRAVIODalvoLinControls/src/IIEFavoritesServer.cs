using System.Windows.Forms;

namespace SYRAVIO.DalvoLin.DalvoLinControls
{
    /// <summary>
    /// IE收藏夹菜单的图标、文字和打开收藏项的命令（IEFavorites使用）
    /// </summary>
    public interface IIEFavoritesServer
    {
        /// <summary>
        /// 收藏夹菜单的图标列表
        /// </summary>
        ImageList IEFavImageList
        {
            get;
        }

        /// <summary>
        /// “添加到收藏夹”的文字
        /// </summary>
        string IEToFavText
        {
            get;
        }

        /// <summary>
        /// “整理收藏夹”的文字
        /// </summary>
        string IEEditFavText
        {
            get;
        }

        /// <summary>
        /// 收藏的网页在图标列表中的序号
        /// </summary>
        int IEFavPageImageIndex
        {
            get;
        }

        /// <summary>
        /// 收藏夹中的文件夹在图标列表中的序号
        /// </summary>
        int IEFavDirImageIndex
        {
            get;
        }

        /// <summary>
        /// 打开收藏的网址
        /// </summary>
        void IEFavoritesCommand(string CommandUrl);
    }
}
