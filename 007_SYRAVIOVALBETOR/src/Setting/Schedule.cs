/*
 * Starts the program or hands off to a copy that is already running. If the native check reports a
 * running process and there is a command-line argument, the argument goes by WM_COPYDATA to the
 * main window of every process named "dalvolin", and the program exits. Otherwise it opens the two
 * Access databases, builds the main form and the shared AllSetting, and then runs the form. The
 * static fields frm, DBOData and m_AllSetting hold that shared state. WinMessageUtil packs a
 * string into a CopyDataStruct for sending and reads it back out of a received message.
 */
using System;
using System.Windows.Forms;
using System.Data;
using SYRAVIO.VALBETOR.UI.Task;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.SDManager;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.GeneralBase;
using SYRAVIO.GeneralBase.DBAccess;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace SYRAVIO.VALBETOR.Setting
{
    public static class Schedule
    {
        public static MainForm frm;
        public static DBOperator DBOData;     
        
        public delegate void dgtAddInitProgress(int nValue);
        /// <summary>
        /// Bound to frm.AddProgressValue in Main, so it is only usable once the form exists.
        /// </summary>
        public static dgtAddInitProgress funAddInitProgress;

        public static AllSetting m_AllSetting;

        [DllImport("CheckAppStart.dll", EntryPoint = "CheckProcessExist", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern bool CheckProcessExist();

        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                if (CheckProcessExist() && args.Length > 0)
                {                    
                    WinMessageUtil.SendMessage("dalvolin", 0,args[0]);
                    return;
                }

                // The download-history database is handed to EntityDownloadHistory before DBOData
                // is reused for the entity database. After that, the first operator is reachable
                // only through EntityDownloadHistory.
                DBOData = DBOperator.CreateInstance(1, System.Windows.Forms.Application.StartupPath + "\\DownloadHistory.mdb");
                EntityDownloadHistory.InitialDBOperator(DBOData);
                DBOData = DBOperator.CreateInstance(1, System.Windows.Forms.Application.StartupPath + "\\datamanage.mdb");
                EntityBase.InitialDBOperator(DBOData);

                //启动窗口
                if (args.Length > 0)
                    frm = new MainForm(args[0]);
                else
                    frm = new MainForm();

                funAddInitProgress = new dgtAddInitProgress(frm.AddProgressValue);
                m_AllSetting = new AllSetting(Application.StartupPath + Path.DirectorySeparatorChar,frm);
                // The form gets the settings object here, before CheckNewUpdateFile and
                // InitControls, which both reach it through frm.m_Setting.
                frm.m_Setting = m_AllSetting;

                if (!CheckProcessExist())
                {
                    frm.m_Setting.CheckNewUpdateFile();//检索更新文件
                    // Removes the temp folder and everything under it on every normal start.
                    if (Directory.Exists(Application.StartupPath + "\\temp"))
                        Directory.Delete(Application.StartupPath + "\\temp", true);
                    funAddInitProgress(4);

                    TaskObject.SDManager = new SearchDisposeManager(m_AllSetting);
                    m_AllSetting.InitResourceInfo();    //重置资源库的设置
                    frm.InitControls(funAddInitProgress);
                    // If the server test fails, Application.Run is skipped and the program goes
                    // straight to cleanup.
                    if (frm.TestOtherServerInfoSuccess())
                    {
                        m_AllSetting.ValidateAsync();
                        Application.Run(frm);
                        
                    }    
    
                    TaskObject.SDManager.Exit();
                }
                else
                {
                    m_AllSetting.MessageBox.ShowMessage(3003);
                }
                DBOData.CloseConnection();
            }
            catch (Exception err)
            {
                // Any startup exception is shown in full, stack trace included, and then Main
                // returns.
                MessageBox.Show(err.ToString());
            }            
        }
        private static bool CheckOnlyOneProcess()
        {
            return true;
        }

        internal static void SetTreeView(TreeView tv, int id)
        {
            // Builds the root directory entity from three SystemData settings. Convert.ToInt32
            // throws FormatException if DirectorID is not numeric.
            EntityDirectory entity = new EntityDirectory(Convert.ToInt32(m_AllSetting.GetStringInfo("SystemData", "DirectorID")));
            entity.TBName = m_AllSetting.GetStringInfo("SystemData", "DirectoryName");
            entity.TBDesc = m_AllSetting.GetStringInfo("SystemData", "DirectoryDesc");
            DirectoryTreeView.LooadTreeView(entity, tv);
        }
    }
    public class WinMessageUtil
    {
        /// <summary>
        /// Win32 message number for WM_COPYDATA.
        /// </summary>
        public const int WM_COPYDATA = 0x4A;

        //DLL引入   
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        private static extern int FindWindow(string lpClassName, string lpWindowName);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(int hWnd, int Msg, int wParam, ref CopyDataStruct lParam);

        //发送消息到指定的窗口句柄标识

        /// <summary>
        /// 发送短消息（非阻塞）   
        /// </summary>
        /// <param name="destProcessName">进程名</param>
        /// <param name="msgID">消息ID</param>
        /// <param name="strMsg">消息</param>
        public static void SendMessage(string destProcessName, int msgID, string strMsg)
        {
            //参数效验
            if (strMsg == null) return;

            // Every process with that name gets the message. Processes without a main window
            // (handle 0) are skipped.
            Process[] processes = Process.GetProcessesByName(destProcessName);

            foreach (Process p in processes)
            {
                int hWnd = p.MainWindowHandle.ToInt32();
                if (hWnd == 0) continue;

                CopyDataStruct data;
                data.dwData = new IntPtr(msgID);
                data.lpData = strMsg;
                // Byte count in the system default ANSI encoding plus one for the terminating
                // null. For "abc" this is 3 + 1 = 4.
                data.cbData = Encoding.Default.GetBytes(strMsg).Length + 1;//包括最后的'\0'   
                SendMessage(hWnd, WM_COPYDATA, 0/*本进程ID*/, ref data);
            }

        }
        /// <summary>
        /// 处理接收到的短消息   
        /// </summary>
        /// <param name="m">接收到的消息</param>
        /// <returns></returns>
        public static string ReceiveMessage(ref Message m)
        {
            // Marshals lParam back into a CopyDataStruct and returns its string, so m must be a
            // WM_COPYDATA message.
            return ((CopyDataStruct)m.GetLParam(typeof(CopyDataStruct))).lpData;
        }
    }
}
