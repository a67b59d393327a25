/*
 * Builds the main menu and three context menus from '|'-separated records supplied by the setting,
 * and sends their clicks and popups back to it. A record holds a caption, a command ID kept as an
 * int in the menu's Tag, and a comma list of child IDs. Each child ID's own record gives that
 * child's caption and image index. Every created item except a separator gets an int Tag, and
 * FindMenuItem and SetEnable use that to skip separators. A popup first runs the menu's own
 * command, then recomputes the enabled state of its direct items.
 */
using System;
using System.Windows.Forms;

namespace SYRAVIO.DalvoLin.DalvoLinControls
{
    /// <summary>
    /// 主菜单和三个右键菜单，按 IMenuToolBarSetting.GetMenuInfo 的菜单信息生成：
    /// 0～9 为主菜单的顶层菜单（从0起读到第一个空值为止），11 浏览标签页、12 资料目录、13 托盘图标的右键菜单；
    /// 值为“标题|命令编号|子项,子项,...”，子项是命令编号，“-”为分隔线；命令编号非0时弹出该菜单即执行此命令。
    /// 子项的值为“菜单文字|图标序号”，图标序号是图标列表中的位置，-1 为无图标。
    /// 点击子项执行其命令；弹出菜单时按 GetEnableMenuByCommandID 设置子项是否可用。
    /// </summary>
    public class MyMenuCollection
    {
        /// <summary>
        /// Main menu records are read from ID 0 up to 9 and stop at the first empty record, so
        /// there are at most ten top-level menus.
        /// </summary>
        private const int cnMainMenuCount = 10;
        private const int cnContextMenuBrowseTab = 11;
        private const int cnContextMenuDataClass = 12;
        private const int cnContextMenuNotifyIcon = 13;
        /// <summary>
        /// 取不可用命令的区域：资料目录、任务、浏览器
        /// </summary>
        private static readonly int[] m_MenuAreas = new int[] { -1, -2, -3 };

        private ImageList m_ImageList;
        private IMenuToolBarSetting m_Setting;
        private MainMenu m_MainMenu;
        private ContextMenu m_ContextMenuBrowseTab;
        private ContextMenu m_ContextMenuDataClass;
        private ContextMenu m_ContextMenuNotifyIcon;

        public MyMenuCollection(ImageList ImageList, IMenuToolBarSetting Setting)
        {
            m_ImageList = ImageList;
            m_Setting = Setting;
            m_MainMenu = new MainMenu();
            for (int i = 0; i < cnMainMenuCount; i++)
            {
                string info = m_Setting.GetMenuInfo(i);
                if (info.Length == 0)
                    break;
                string[] values = info.Split('|');
                MenuItem mnu = new MenuItem(values[0]);
                // values[1] is the menu's own command, so a main menu record needs at least two
                // segments.
                mnu.Tag = Convert.ToInt32(values[1]);
                AddMenuItems(mnu.MenuItems, values);
                mnu.Popup += new EventHandler(Menu_Popup);
                m_MainMenu.MenuItems.Add(mnu);
            }
            m_ContextMenuBrowseTab = CreateContextMenu(cnContextMenuBrowseTab);
            m_ContextMenuDataClass = CreateContextMenu(cnContextMenuDataClass);
            m_ContextMenuNotifyIcon = CreateContextMenu(cnContextMenuNotifyIcon);
        }

        #region 菜单
        public MainMenu mainMenu
        {
            get
            {
                return m_MainMenu;
            }
        }

        public ContextMenu ContextMenuBrowseTab
        {
            get
            {
                return m_ContextMenuBrowseTab;
            }
        }

        public ContextMenu ContextMenuDataClass
        {
            get
            {
                return m_ContextMenuDataClass;
            }
        }

        public ContextMenu ContextMenuNotifyIcon
        {
            get
            {
                return m_ContextMenuNotifyIcon;
            }
        }
        #endregion

        /// <summary>
        /// 显示或隐藏第Index个顶层菜单
        /// </summary>
        public void SetVisibleMainMenu(int Index, bool Visible)
        {
            // Index counts only the top-level menus actually added; they run without gaps from 0.
            m_MainMenu.MenuItems[Index].Visible = Visible;
        }

        /// <summary>
        /// 主菜单中命令编号为CommandID的菜单项（顶层菜单或子项），没有时为null
        /// </summary>
        public MenuItem GetMainMenuItemByCommandID(int CommandID)
        {
            return FindMenuItem(m_MainMenu.MenuItems, CommandID);
        }

        private MenuItem FindMenuItem(Menu.MenuItemCollection Items, int CommandID)
        {
            foreach (MenuItem mnu in Items)
            {
                // Each item is checked before its children, depth first, so the first match in
                // menu order is returned.
                if (mnu.Tag is int && (int)mnu.Tag == CommandID)
                    return mnu;
                MenuItem mnuFound = FindMenuItem(mnu.MenuItems, CommandID);
                if (mnuFound != null)
                    return mnuFound;
            }
            return null;
        }

        private ContextMenu CreateContextMenu(int ID)
        {
            string[] values = m_Setting.GetMenuInfo(ID).Split('|');
            ContextMenu cm = new ContextMenu();
            // A record without a command segment gets Tag 0, which Menu_Popup treats as having no
            // command.
            cm.Tag = values.Length > 1 ? Convert.ToInt32(values[1]) : 0;
            AddMenuItems(cm.MenuItems, values);
            cm.Popup += new EventHandler(Menu_Popup);
            return cm;
        }

        /// <summary>
        /// 按菜单信息中的子项列表（第三段）加入子项
        /// </summary>
        private void AddMenuItems(Menu.MenuItemCollection Items, string[] Values)
        {
            if (Values.Length < 3)
                return;
            foreach (string sItem in Values[2].Split(','))
            {
                string sID = sItem.Trim();
                // Blank entries, such as one left by a trailing comma, are skipped.
                if (sID.Length == 0)
                    continue;
                if (sID == "-")
                {
                    // Separators get no Tag, so the click and enable logic ignores them.
                    Items.Add(new MenuItem("-"));
                    continue;
                }
                int nCommandID = Convert.ToInt32(sID);
                string[] info = m_Setting.GetMenuInfo(nCommandID).Split('|');
                // Without an image segment the item has no icon (-1).
                int nImageIndex = info.Length > 1 ? Convert.ToInt32(info[1]) : -1;
                MenuItem mnu = new ImageMenuItem(info[0], m_ImageList, nImageIndex, new EventHandler(MenuItem_Click));
                mnu.Tag = nCommandID;
                Items.Add(mnu);
            }
        }

        private void MenuItem_Click(object sender, EventArgs e)
        {
            // The sender's Tag was set to its int command ID when the item was created.
            m_Setting.ExecuteCommand((int)((MenuItem)sender).Tag);
        }

        /// <summary>
        /// 弹出菜单：先执行菜单本身的命令（如收藏夹），再设置子项是否可用
        /// </summary>
        private void Menu_Popup(object sender, EventArgs e)
        {
            Menu mnu = (Menu)sender;
            // A Tag of 0 means the menu has no command of its own.
            if (mnu.Tag is int && (int)mnu.Tag != 0)
                m_Setting.ExecuteCommand((int)mnu.Tag);
            SetEnable(mnu.MenuItems);
        }

        private void SetEnable(Menu.MenuItemCollection Items)
        {
            string sDisable = null;
            foreach (MenuItem mnu in Items)
            {
                if (!(mnu.Tag is int))
                    continue;
                // The disabled list is built at most once per popup, and only if at least one
                // tagged item exists. If the three areas return "201,202", "" and "5", the list
                // becomes ",201,202,,5,", so item 202 is disabled and item 20 is not.
                if (sDisable == null)
                {
                    sDisable = ",";
                    foreach (int nArea in m_MenuAreas)
                        sDisable += m_Setting.GetEnableMenuByCommandID(nArea) + ",";
                }
                // Only this menu's direct items are updated, not deeper levels.
                mnu.Enabled = sDisable.IndexOf("," + mnu.Tag + ",") < 0;
            }
        }
    }
}
