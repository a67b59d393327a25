/*
 * Turns browser navigations to URLs that begin with "actiondo:" into commands from the program's
 * own generated HTML pages. The method dispatches on the command name. A typical branch reads form
 * fields from the live document, queries or changes records, fills an HTML template into a temp
 * file, and then navigates a browser to that file. State that lasts between commands (page number,
 * keyword, sort column, status, search text, selected ids) lives on the WebBrowserObject passed
 * in, so later paging and sorting commands reuse what earlier ones stored. IsPathUnder is the
 * check applied before the two branches that open files with the shell.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Drawing.Drawing2D;
using System.IO;
using System.Diagnostics;

using SYRAVIO.DalvoLin.DalvoLinControls;
using SYRAVIO.DalvoLin.ExportData;
using SYRAVIO.VALBETOR.SDManager;
using SYRAVIO.DalvoLin.Base;
using SYRAVIO.VALBETOR;
using SYRAVIO.GeneralBase;
using IMainForm = SYRAVIO.VALBETOR.Setting.AllSetting.IMainForm;
using SYRAVIO.VALBETOR.DataManage.Comm;
using SYRAVIO.VALBETOR.DataManage;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.UI.Task;
using SYRAVIO.VALBETOR.UI.ShowTask;
using SYRAVIO.VALBETOR.UI.AutoHintWindow;
using SHDocVw;

namespace SYRAVIO.VALBETOR.UI
{
    public partial class MainForm : Form, IMainForm, IAutoHintWindowServer, ITaskObjectUI, ILeftTabControl, ILabelButtonListSetting, IConTaskTypeManager, IMenuToolBarSetting, IWebBrowserServer, IIEFavoritesServer, IExecuteCommand, IExportServer
    {
        /// <summary>
        /// Returns false at once for any URL without the prefix. Inside the switch the result
        /// varies by case: the task-data and delete-data cases return false, many cases return
        /// true, cases that break reach the final return true, and an unknown command is traced and
        /// returns false. Browser is the control that raised the navigation, hewb is the state
        /// object tied to it, and Url is the full navigation text.
        /// </summary>
        private bool PageActionDo(AxSHDocVw.AxWebBrowser Browser, WebBrowserObject hewb, string Url)
        {
            // IndexOf must return 0, so the prefix has to open the URL; a URL that merely contains
            // "actiondo:" further along is not treated as a command.
            if (Url.IndexOf("actiondo:") == 0)
            {
                string Command;
                string CommandArg;
                // 9 is the length of "actiondo:", so only the text after the prefix is handed to
                // ParseCommandUrl, which yields the command name the switch tests and the argument
                // string most cases use. Several cases ignore CommandArg and instead split the
                // whole Url on '='.
                ParseCommandUrl(Url.Substring(9), out Command, out CommandArg);

                // Built once before the switch so every case can read form values by element id
                // from the page that issued the command.
                MyHtmlDocument HtmlDocument = new MyHtmlDocument(Browser.Document);
                // All sections of a C# switch share one scope, so variables used by several cases
                // are declared up front; names declared inside individual cases must be unique
                // across the whole switch, which is why the later cases use suffixed names such as
                // objValues1 to objValues5.
                string[] Temp;
                EntityDataTable entityDataTable;
                string ErrMessage;
                int ResourceID;
                DataTable dt;
                int err, errMsg;
                EntityDataTable entityDataTable2;
                TreeNode tn;
                int OldDir;
                string Keywords;
                string[] checkedJobs;

                string resumeName;
                string checkedValues;
                string fileData;
              
                switch (Command)
                {
                    // The argument holds two values joined by '&', and both are passed to
                    // ChangeDataStatus; an argument without '&' makes Temp[1] throw
                    // IndexOutOfRangeException. The current task view is then refreshed through
                    // the form's command dispatcher.
                    case "taskdata_change_status"://改变同步任务状态
                        Temp = CommandArg.Split('&');
                        hewb.TaskObject.ParentResource.ChangeDataStatus(Temp[0], Temp[1]);
                        this.ExecuteCommand((int)MainFormCommand.RefreshCurrentTask);
                        return false;
                    // The argument is "search&order": Temp[0] becomes m_Serach and Temp[1] becomes
                    // m_OrderType. For example, "news&1" stores search "news" and order "1".
                    // CreateXmlTaskDataFile is called with the updated object before the browser
                    // loads modepage\Data_<ResourceID>.html under the settings path.
                    case "taskdata_serachsort"://任务数据搜索排序操作
                        Temp = CommandArg.Split('&');
                        hewb.m_OrderType = Temp[1];
                        hewb.m_Serach = Temp[0];
                        CreateXmlTaskDataFile(hewb);
                        this.NavigateInCurrentBrowser(m_Setting.SettingPath + "modepage\\Data_" + hewb.TaskObject.ResourceID + ".html");
                        return false;
                    // Only the status filter changes; the same file is rebuilt and the same
                    // Data_<ResourceID>.html page is reloaded as in the search and sort case.
                    case "taskdata_status_changed":
                        hewb.m_Status = CommandArg;
                        CreateXmlTaskDataFile(hewb);
                        this.NavigateInCurrentBrowser(m_Setting.SettingPath + "modepage\\Data_" + hewb.TaskObject.ResourceID + ".html");
                        return false;
                    // The argument is a record id. The record's browse counter is raised by one
                    // and saved by TBID alone, then the detail template is filled and opened in a
                    // new browser. Any exception, including a FormatException from a non-numeric
                    // id, is caught and the case still returns true. The edit case jumps here with
                    // goto to show the saved record.
                    case "meldeza_data_go_infodetali"://查看数据详细
                        try
                        {
                            entityDataTable = new EntityDataTable(Convert.ToInt32(CommandArg));
                            entityDataTable.TBBrowseTimes += 1;
                            entityDataTable.ModifyEntity("TBID", "TBBrowseTimes");
                            // The template and output paths both come from the PageTemple settings
                            // section and are prefixed with the startup path; GetImageSize is
                            // passed as a delegate that ReadWriteConfig can call while building
                            // the page.
                            ReadWriteConfig.SetStaticInfoDelate(entityDataTable
                                , Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateInfoDetail")
                                , Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateInfoDetailTemp")
                                , new ReadWriteConfig.dgtGetImageSize(this.GetImageSize));
                            this.m_WebBrowser.NavigateInNewBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateInfoDetailTemp"));
                        }
                        catch (Exception ex)
                        {
                            ErrMessage = ex.Message;
                        }
                        return true;
                    // Fills the edit template from the stored record and shows it in the current
                    // browser. Unlike the detail view, no counter is touched and there is no try
                    // block, so a non-numeric id throws out of the method.
                    case "meldeza_data_go_infoedit"://编辑数据信息
                        entityDataTable = new EntityDataTable(Convert.ToInt32(CommandArg));

                        ReadWriteConfig.SetEditInfoPage(entityDataTable
                            , Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateInfoEdit")
                            , Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateInfoEditTemp"));
                        NavigateInCurrentBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateInfoEditTemp"));
                        return true;
                    case "meldeza_data_go_upload"://数据同步
                        UploadData(CommandArg);
                        return true;
                    // Removes whichever tab is selected, whatever page raised the command.
                    case "meldeza_closePage"://关闭tab
                        this.flatTabControl1.TabPages.Remove(this.flatTabControl1.SelectedTab);
                        return true;
                    // "%20" is turned back into spaces so the path matches the file on disk. The
                    // file is opened with its shell handler only when IsPathUnder places it under
                    // the sourcefile folder next to the executable; otherwise nothing happens and
                    // the case still returns true.
                    case "meldeza_data_go_infofiled":
                        string dataFile = CommandArg.Replace("%20", " ");
                        if (IsPathUnder(dataFile, Path.Combine(Application.StartupPath, "sourcefile")))
                            System.Diagnostics.Process.Start(dataFile);
                        return true;
                    // The argument is appended to the startup path with no separator in between,
                    // so an argument without a leading backslash produces a sibling path (for
                    // example C:\app plus "mail\a" gives C:\appmail\a), which IsPathUnder rejects
                    // just as it rejects paths that climb out with "..\".
                    case "meldeza_mail_go_infofiled":
                        string mailFile = Application.StartupPath + CommandArg;
                        if (IsPathUnder(mailFile, Application.StartupPath))
                            System.Diagnostics.Process.Start(mailFile);
                        return true;
                    // The argument is passed unchanged to DeleteAllDataByIds. The list page is
                    // then rebuilt at page 1 with the object's current sort column, keyword and
                    // directory, GetPageData's out value is passed on as err, and the tag list
                    // view is reloaded for that directory.
                    case "meldeza_data_go_delete"://删除数据信息
                        EntityDataTable.DeleteAllDataByIds(CommandArg);
                        dt = GetPageData(hewb, out err);
                        ReadWriteConfig.SetStaticPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePate"), Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplepateTemp"), err, 1, this.m_Setting.m_DataShowSetting.DataCountPerPage, hewb.orderby, hewb.keyword, ReadWriteConfig.GetNavigationByDirID(hewb.dirid, hewb.m_Status));
                        this.NavigateInCurrentBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplepateTemp"));

                        this.SetListView(this.listViewTags, hewb.dirid);
                        return false;
                    // Builds a new record from the add-info form. When the hidden radiovalue field
                    // is "0", the source is set to the localized Authorship label instead of the
                    // typed source. TBResourceID is given the fixed value -19 on this path.
                    case "meldeza_data_go_addinfo"://添加新的数据
                        entityDataTable = new EntityDataTable();
                        entityDataTable.TBTitle = HtmlDocument.GetObjetValueByObjID("infotitle", "input");
                        entityDataTable.TBURL = HtmlDocument.GetObjetValueByObjID("infourl", "input");
                        entityDataTable.TBAuthor = HtmlDocument.GetObjetValueByObjID("infoauthor", "input");
                        if (HtmlDocument.GetObjetValueByObjID("radiovalue", "input") == "0")
                            entityDataTable.TBSource = this.m_Setting.GetLableText("Authorship");
                        else
                            entityDataTable.TBSource = HtmlDocument.GetObjetValueByObjID("infosource", "input");
                        entityDataTable.TBSourceReleaseTime = HtmlDocument.GetObjetValueByObjID("infosourcetime", "input");
                        entityDataTable.TBImage = HtmlDocument.GetObjetValueByObjID("infoimage", "file");
                        entityDataTable.TBSourceFile = HtmlDocument.GetObjetValueByObjID("infofile", "file");
                        // The directory comes from the select element's value; a non-numeric value
                        // makes Convert.ToInt32 throw.
                        entityDataTable.TBDirectoryID = Convert.ToInt32(HtmlDocument.GetObjetValueByObjID("infodir", "select"));
                        entityDataTable.TBDesc = HtmlDocument.GetObjetValueByObjID("infodesc", "text");
                        entityDataTable.TBContent = HtmlDocument.GetObjetValueByObjID("infocontent", "input");
                        entityDataTable.TBResourceID = -19;

                        // A record with the same directory, title and URL blocks the insert. err
                        // is then set to -1108, so the duplicate case goes through the same
                        // negative-code message path as a failed AddEntity.
                        if (m_InfoDataBase.DBTDataTable.IsExistData(entityDataTable.TBDirectoryID, entityDataTable.TBTitle, entityDataTable.TBURL))
                            err = -1108;
                        else
                            err = entityDataTable.AddEntity("TBTitle,TBURL,TBAuthor,TBSource,TBSourceReleaseTime,TBImage,TBSourceFile,TBDirectoryID,TBDesc,TBContent,TBResourceID");
                        if (err < 0)
                        {
                            this.m_Setting.MessageBox.ShowMessage(err);
                            return true;
                        }
                        // AddEntity's result is used only as a status code, so the new id is
                        // looked up again by the same directory, title and URL triple that the
                        // duplicate check used.
                        ResourceID = m_InfoDataBase.DBTDataTable.QueryDataID(entityDataTable.TBDirectoryID, entityDataTable.TBTitle, entityDataTable.TBURL);
                        // Tags are attached only once the record exists, because they need its id;
                        // a negative result is shown and stops the case after the record has been
                        // saved.
                        errMsg = EntityDataTable.AddTags(HtmlDocument.GetObjetValueByObjID("infotags", "input"), ResourceID);
                        if (errMsg < 0)
                        {
                            this.m_Setting.MessageBox.ShowMessage(errMsg);
                            return true;
                        }
                        // Attachments are handled only after the id is known, because the target
                        // folder is named after it; for example, id 42 gives
                        // <startup>\sourcefile\42. A fresh entity is loaded for that id, both path
                        // columns are set to what CopyNewTempFileName returns for each submitted
                        // path (it is called even when one of them is empty), and only those two
                        // columns are saved.
                        if (entityDataTable.TBImage != "" || entityDataTable.TBSourceFile != "")
                        {
                            String targetDir = Application.StartupPath + "\\sourcefile\\" + ResourceID;
                            entityDataTable2 = new EntityDataTable(ResourceID);
                            if (!Directory.Exists(targetDir))
                                Directory.CreateDirectory(targetDir);
                            entityDataTable2.TBImage = CopyNewTempFileName(targetDir, entityDataTable.TBImage);
                            entityDataTable2.TBSourceFile = CopyNewTempFileName(targetDir, entityDataTable.TBSourceFile);
                            err = entityDataTable2.ModifyEntity("TBID", "TBImage,TBSourceFile");
                            if (err < 0)
                            {
                                this.m_Setting.MessageBox.ShowMessage(err);
                                return true;
                            }
                        }
                        // The tree is first pointed at the root and then at the record's directory
                        // node. Assigning SelectedNode to the node that is already selected does
                        // not count as a change, so this two-step assignment makes the selection
                        // change even when that directory was already open.
                        this.m_Setting.MessageBox.ShowMessage(1101);
                        tn = this.FindDirNode(this.treeViewDataClass.Nodes[0], entityDataTable.TBDirectoryID);
                        this.treeViewDataClass.SelectedNode = this.treeViewDataClass.Nodes[0];
                        this.treeViewDataClass.SelectedNode = tn;
                        break;
                    // The stored record is loaded first so that its old URL and directory can be
                    // compared after the form values overwrite them, and so that its old
                    // attachment paths can be replaced.
                    case "meldeza_data_go_editinfo"://修改数据信息
                        entityDataTable = new EntityDataTable(Convert.ToInt32(CommandArg));
                        Keywords = entityDataTable.TBURL;
                        OldDir = entityDataTable.TBDirectoryID;
                        String AddImage = HtmlDocument.GetObjetValueByObjID("infoimage", "file");
                        String AddFile = HtmlDocument.GetObjetValueByObjID("infofile", "file");
                        // Each record's attachments live in a folder named by its TBID. The folder
                        // is created only when a new image or file path was submitted.
                        string targetDir1 = Application.StartupPath + "\\sourcefile\\" + entityDataTable.TBID;
                        if (AddImage != "" || AddFile != "")
                        {
                            if (!Directory.Exists(targetDir1))
                                Directory.CreateDirectory(targetDir1);
                        }
                        // The image is replaced when the submitted path differs and either nothing
                        // was stored or the submitted text does not contain the stored path. For
                        // example, stored and submitted C:\app\sourcefile\7\a.jpg leaves it alone,
                        // while stored "" and submitted D:\b.jpg copies b.jpg; an empty submission
                        // with a stored path also takes this branch. The old file is deleted only
                        // if it exists and its path starts with this record's folder.
                        if (entityDataTable.TBImage != AddImage && (entityDataTable.TBImage == "" || AddImage.IndexOf(entityDataTable.TBImage) == -1))
                        {
                            if (entityDataTable.TBImage != null && File.Exists(entityDataTable.TBImage) && entityDataTable.TBImage.IndexOf(targetDir1) == 0)
                                File.Delete(entityDataTable.TBImage);

                            entityDataTable.TBImage = CopyNewTempFileName(targetDir1, AddImage);
                        }
                        // Same replacement rule as the image, applied to the source file column,
                        // with the same guard that deletes only files already inside this record's
                        // folder.
                        if (AddFile != entityDataTable.TBSourceFile && (entityDataTable.TBSourceFile == "" || AddFile.IndexOf(entityDataTable.TBSourceFile) == -1))
                        {
                            if (entityDataTable.TBSourceFile != null && File.Exists(entityDataTable.TBSourceFile) && entityDataTable.TBSourceFile.IndexOf(targetDir1) == 0)
                                File.Delete(entityDataTable.TBSourceFile);
                            entityDataTable.TBSourceFile = CopyNewTempFileName(targetDir1, AddFile);
                        }

                        entityDataTable.TBTitle = HtmlDocument.GetObjetValueByObjID("infotitle", "input");
                        entityDataTable.TBURL = HtmlDocument.GetObjetValueByObjID("infourl", "input");
                        entityDataTable.TBAuthor = HtmlDocument.GetObjetValueByObjID("infoauthor", "input");
                        if (HtmlDocument.GetObjetValueByObjID("radiovalue", "input") == "0")
                            entityDataTable.TBSource = this.m_Setting.GetLableText("Authorship");
                        else
                            entityDataTable.TBSource = HtmlDocument.GetObjetValueByObjID("infosource", "input");
                        entityDataTable.TBSourceReleaseTime = HtmlDocument.GetObjetValueByObjID("infosourcetime", "input");
                        entityDataTable.TBDirectoryID = Convert.ToInt32(HtmlDocument.GetObjetValueByObjID("infodir", "select"));
                        entityDataTable.TBDesc = HtmlDocument.GetObjetValueByObjID("infodesc", "text");
                        // Unlike the add path, line breaks are stripped from the content field
                        // before saving.
                        entityDataTable.TBContent = HtmlDocument.GetObjetValueByObjID("infocontent", "input").Replace("\r\n","");

                                                
                        err = 0;
                        // The duplicate check runs only when the URL or the directory changed, so
                        // an edit that keeps both is not blocked by the record's own row. A
                        // positive IsRepeat result shows message -1108 and stops before anything
                        // is saved.
                        if (Keywords != entityDataTable.TBURL || OldDir != entityDataTable.TBDirectoryID)
                        {
                            err = EntityDataTable.IsRepeat(entityDataTable.TBURL, entityDataTable.TBDirectoryID);
                            if (err > 0)
                            {
                                this.m_Setting.MessageBox.ShowMessage(-1108);
                                return true;
                            }
                        }

                        // Saves the ten edited columns, keyed by TBID; a negative result is shown
                        // as an error code and ends the case.
                        err = entityDataTable.ModifyEntity("TBID", "TBTitle,TBURL,TBAuthor,TBSource,TBSourceReleaseTime,TBImage,TBSourceFile,TBDirectoryID,TBDesc,TBContent");
                        if (err < 0)
                        {
                            this.m_Setting.MessageBox.ShowMessage(err);
                            return true;
                        }
                        // Tags are re-added for the record's id after the save; a negative result
                        // is shown and the detail view is not opened.
                        errMsg = EntityDataTable.AddTags(HtmlDocument.GetObjetValueByObjID("infotags", "input"), entityDataTable.TBID);
                        if (errMsg < 0)
                        {
                            this.m_Setting.MessageBox.ShowMessage(errMsg);
                            return true;
                        }

                        // After the success message, the record id is written into CommandArg and
                        // control jumps to the detail case, which reloads the record, adds one to
                        // its browse count and opens the filled detail page in a new browser.
                        this.m_Setting.MessageBox.ShowMessage(1103);
                        CommandArg = entityDataTable.TBID.ToString();
                        goto case "meldeza_data_go_infodetali";
                    // All spaces are removed from the keyword, so "big data" becomes "bigdata",
                    // and paging restarts at 1. Tag views query by tag id with the keyword, and
                    // err stays 0 there; other views use GetPageData, which fills err through out.
                    // The page builder is always given "TBCreateTime" as the sort argument here,
                    // whatever hewb.orderby holds.
                    case "meldeza_data_go_search"://搜索数据信息
                        hewb.keyword = HtmlDocument.GetObjetValueByObjID("keyword", "input").Replace(" ", "");
                        hewb.ThisPage = 1;
                        err = 0;
                        dt = null;
                        if (hewb.IsTag)
                            dt = EntityDataTable.GetAllDataByTagID("", hewb.orderby, 1, hewb.dirid,hewb.keyword);
                        else
                            dt = GetPageData(hewb, out err);
                        ReadWriteConfig.SetStaticPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePate"), Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplepateTemp"), err, 1, this.m_Setting.m_DataShowSetting.DataCountPerPage, "TBCreateTime", hewb.keyword, ReadWriteConfig.GetNavigationByDirID(hewb.dirid, hewb.m_Status));
                        this.NavigateInCurrentBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplepateTemp"));

                        // The state object is attached to the control, because the task_go_dis
                        // case reads Browser.Tag back as a WebBrowserObject instead of using hewb.
                        Browser.Tag = hewb;
                        break;
                    // The argument is a directory id. If its node is already selected, the
                    // selection is cleared first so that assigning it again counts as a change. An
                    // id with no matching node leaves the tree unchanged.
                    case "meldeza_data_go_dir":
                        tn = this.FindDirNode(this.treeViewDataClass.Nodes[0], Convert.ToInt32(CommandArg));
                        if (tn != null)
                        {
                            if (this.treeViewDataClass.SelectedNode == tn)
                                this.treeViewDataClass.SelectedNode = null;
                            this.treeViewDataClass.SelectedNode = tn;
                        }
                        return true;
                    // Takes comma-separated ids such as "3,8". Each record's TBTagType toggles: 0
                    // becomes 1 and any other value becomes 0. Each record is saved separately,
                    // and no page is rebuilt.
                    case "meldeza_data_go_flag":
                        Temp = CommandArg.Split(',');
                        foreach (string Id in Temp)
                        {
                            entityDataTable = new EntityDataTable(Convert.ToInt32(Id));
                            if (entityDataTable.TBTagType == 0)
                            {
                                entityDataTable.TBTagType = 1;
                            }
                            else
                            {
                                entityDataTable.TBTagType = 0;
                            }
                            entityDataTable.ModifyEntity("TBID", "TBTagType");
                        }
                        return true;
                    // Uses the browse counter as a two-state flag. A count of 0 becomes 1 and any
                    // other count is reset to 0, so a record with 5 views drops to 0. Only that
                    // column is saved.
                    case "meldeza_data_go_read":
                        entityDataTable = new EntityDataTable(Convert.ToInt32(CommandArg));
                        if (entityDataTable.TBBrowseTimes == 0)
                        {
                            entityDataTable.TBBrowseTimes += 1;
                        }
                        else
                        {
                            entityDataTable.TBBrowseTimes = 0;
                        }
                        entityDataTable.ModifyEntity("TBID", "TBBrowseTimes");
                        return true;
                    // Both spellings of the export command open the import/export window in mode 4
                    // with the raw argument.
                    case "meldeza_data_go_output":
                    case "meldeza_data_go_exprot":
                        ShowImportExport(4, CommandArg);
                        return true;
                    // The argument is the target page number and is stored on hewb. Mail task
                    // views query EntityEmail and render the mail template, then return directly.
                    // All other views rebuild the ordinary data list at that page and break to the
                    // same true result.
                    case "meldeza_data_go_page":
                        hewb.ThisPage = Convert.ToInt32(CommandArg);
                        err = 0;
                        if ((hewb is WebBrowserObjectTaskData) && hewb.TaskObject.ResourceType == (int)InfoResourceType.Mail)
                        {
                            string mailUrl = Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateMailTemp");
                            EntityEmail entityEmail = new EntityEmail();
                            // objValues, columns and operaters are parallel arrays: index i pairs
                            // one value, one column and one comparison, so this query reads
                            // TBTaskID = TaskID, TBType = 0, TBName not like the first text and
                            // TBAddresser not like the second. The single sort column is
                            // hewb.orderby.
                            object[] objValues = { hewb.TaskID, 0, "Undeliverable", "mailer-daemon@mail.example" };
                            string[] columns = { "TBTaskID", "TBType", "TBName", "TBAddresser" };
                            string[] operaters = { "=", "=", "not like", "not like" };
                            string condition = "";
                            string[] orderyKey = { hewb.orderby };
                            string[] orderyType = { "1" };


                            dt = entityEmail.GetAllEntityByValues(objValues, columns, operaters, condition, orderyKey, orderyType, hewb.ThisPage, m_Setting.m_DataShowSetting.DataCountPerPage, ref err);
                            // err, filled by the query through ref, is passed to the mail page
                            // builder with the current page, page size and sort column. The
                            // heading is the localized MaileInspect label, then " -> ", then the
                            // task name.
                            ReadWriteConfig.SetStaticMailPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateMail"), mailUrl, err, hewb.ThisPage, m_Setting.m_DataShowSetting.DataCountPerPage, hewb.orderby, "", m_Setting.GetLableText("MaileInspect") + " -> " + hewb.TaskName, hewb.TaskObject.TBSearchIndex);
                            this.NavigateInCurrentBrowser(mailUrl);

                            return true;
                        }
                        else
                        {
                            dt = GetPageData(hewb, out err);
                            ReadWriteConfig.SetStaticPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePate"), Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplepateTemp"), err, hewb.ThisPage, this.m_Setting.m_DataShowSetting.DataCountPerPage, hewb.orderby, hewb.keyword, ReadWriteConfig.GetNavigationByDirID(hewb.dirid, hewb.m_Status));
                            this.NavigateInCurrentBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplepateTemp"));
                        }

                        break;
                    // Argument "0" sorts by TBCreateTime and "1" by TBTitle; any other argument
                    // keeps the previous sort column. Non-tag views build their query here,
                    // TBDirectoryID = dirid and TBTitle like keyword, instead of calling
                    // GetPageData. Both branches start from page 1, while hewb.ThisPage is left as
                    // it was.
                    case "meldeza_data_go_orderby"://数据排序
                        switch (CommandArg)
                        {
                            case "0":
                                hewb.orderby = "TBCreateTime";
                                break;
                            case "1":
                                hewb.orderby = "TBTitle";
                                break;
                        }
                        err = 0;
                        dt = null;
                        if (hewb.IsTag)
                            dt = EntityDataTable.GetAllDataByTagID("", hewb.orderby, 1, hewb.dirid);
                        else
                        {
                            EntityDataTable edt = new EntityDataTable();

                            object[] objValues = { hewb.dirid,hewb.keyword };
                            string[] columns = { "TBDirectoryID","TBTitle" };
                            string[] operaters = { "=","like" };
                            string condition= "";
                            string[] orderyKey ={ hewb.orderby }; 
                            string[] orderyType ={ "1" }; 

                            dt = edt.GetAllEntityByValues(objValues, columns, operaters, condition, orderyKey, orderyType, 1, this.m_Setting.m_DataShowSetting.DataCountPerPage, ref err);
                        }
                        // Attaches the state object to the control before the page is rebuilt, as
                        // the search case does.
                        Browser.Tag = hewb;
                        ReadWriteConfig.SetStaticPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePate"), Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplepateTemp"), err, 1, this.m_Setting.m_DataShowSetting.DataCountPerPage, hewb.orderby, hewb.keyword, ReadWriteConfig.GetNavigationByDirID(hewb.dirid, hewb.m_Status));
                        this.NavigateInCurrentBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplepateTemp"));
                        break;
                    // An empty argument does nothing. Otherwise the raw id list goes to the parent
                    // resource's DeleteData, and the current task is refreshed through the command
                    // dispatcher.
                    case "meldeza_task_go_delete"://删除信息
                        if (CommandArg.Length != 0)
                        {
                            hewb.TaskObject.ParentResource.DeleteData(CommandArg);
                            this.ExecuteCommand((int)MainFormCommand.RefreshCurrentTask);
                        }
                        break;
                    // Delegates to the form's own AddTask command.
                    case "meldeza_task_go_new":
                        this.ExecuteCommand((int)MainFormCommand.AddTask);
                        break;
                    // The task id is read from the whole URL between the first and second '=', not
                    // from CommandArg; for example, a URL ending "=15" gives "15". Tasks of the
                    // current resource are compared by their ID as text. The first match is
                    // selected and its page shown, and when nothing matches, nothing happens.
                    case "meldeza_task_go_task":
                        Temp = Url.Split('=');
                        string taskId = Temp[1];
                        foreach (ITaskBase task in m_ConTaskTypeManager.NowResource.AllTasks)
                        {
                            if (task.ID.ToString() == taskId)
                            {
                                m_ConTaskTypeManager.SetSelectTaskObj(task);
                                ShowTaskPage(task);
                                break;
                            }
                        }
                        break;
                    // Keeps the text after the first '=' on the state object so that later
                    // commands issued from the same page can use the selection.
                    case "meldeza_task_selectedids":
                        hewb.m_SelectedIDs = Url.Split('=')[1];
                        break;
                    // An empty argument does nothing; otherwise the listed task data rows have
                    // their read flag changed through DBTTaskData and the task view is redrawn.
                    case "meldeza_task_go_read":
                        //改变已阅状态
                        if (CommandArg.Length != 0)
                        {
                            this.m_InfoDataBase.DBTTaskData.ChangeDataReadSign(CommandArg);
                            this.RefreshTaskData();
                        }
                        break;
                    // The text after the first '=' is placed in the temporary search box, and the
                    // TempSearch command then runs with it.
                    case "mroe":
                        this.txtTempSearchKeywords.Text = Url.Split('=')[1];
                        this.ExecuteCommand((int)MainFormCommand.TempSearch);
                        break;
                    // Runs only when the current browser tag allows abstract editing; otherwise
                    // message 209 is shown. The content field is wrapped in a minimal html and
                    // table shell before GetKeysAbsFromContent processes it, and element 1 of its
                    // output array is then replaced by the form's title before the add-info
                    // template is filled. Any exception shows message 208.
                    case "getdesc":
                        //网络文章导新闻数据
                        if (this.NowWebBrowserTag.CanEditAbstract)
                        {
                            try
                            {
                                string webHTML = "<html><body><table><tr><td>";
                                webHTML += HtmlDocument.GetObjetValueByObjID("infocontent", "input");
                                webHTML += "</td></tr></table></body></html>";
                                TaskObject.GetKeysAbsFromContent(webHTML, false, out Temp);
                                Temp[1] = HtmlDocument.GetObjetValueByObjID("infotitle", "input");
                                mshtml.IHTMLDocument2 htmlDoc2 = m_WebBrowser.NowWebBrowser.Document as mshtml.IHTMLDocument2;
                                m_CreateHtmlFile.SetAddInfoPage(0
                                    , Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateAddInfo")
                                    , Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateAddInfoTemp")
                                    , Temp, HtmlDocument.GetObjetValueByObjID("infourl", "input"), null
                                    );
                                this.m_WebBrowser.NavigateInCurrentBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateAddInfoTemp"));
                            }
                            catch
                            {
                                this.m_Setting.MessageBox.ShowMessage(208);
                            }

                        }
                        else
                            this.m_Setting.MessageBox.ShowMessage(209);
                        return true;
                    // Same extraction as getdesc, but it fills the edit template and also passes
                    // nine form values: directory, time, author, a pair of flags, source, image,
                    // file and id. A radiovalue of "0" gives the flags "1","0"; anything else
                    // gives "0","1".
                    case "getdesc2":
                        //网络文章导新闻数据
                        if (this.NowWebBrowserTag.CanEditAbstract)
                        {
                            try
                            {
                                string webHTML = "<html><body><table><tr><td>";
                                webHTML += HtmlDocument.GetObjetValueByObjID("infocontent", "input");
                                webHTML += "</td></tr></table></body></html>";
                                TaskObject.GetKeysAbsFromContent(webHTML, false, out Temp);
                                Temp[1] = HtmlDocument.GetObjetValueByObjID("infotitle", "input");
                                mshtml.IHTMLDocument2 htmlDoc2 = m_WebBrowser.NowWebBrowser.Document as mshtml.IHTMLDocument2;
                                String[] otherValues = new String[9];
                                otherValues[0] = HtmlDocument.GetObjetValueByObjID("infodir", "select");
                                otherValues[1] = HtmlDocument.GetObjetValueByObjID("infosourcetime", "input");
                                otherValues[2] = HtmlDocument.GetObjetValueByObjID("infoauthor", "input");
                                if (HtmlDocument.GetObjetValueByObjID("radiovalue", "input") == "0")
                                {
                                    otherValues[3] = "1";
                                    otherValues[4] = "0";
                                }
                                else
                                {
                                    otherValues[3] = "0";
                                    otherValues[4] = "1";
                                }
                                otherValues[5] = HtmlDocument.GetObjetValueByObjID("infosource", "input");
                                otherValues[6] = HtmlDocument.GetObjetValueByObjID("infoimage", "input");
                                otherValues[7] = HtmlDocument.GetObjetValueByObjID("infofile", "input");
                                otherValues[8] = HtmlDocument.GetObjetValueByObjID("infoid", "input");

                                m_CreateHtmlFile.SetAddInfoPage(0
                                    , Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateInfoEdit")
                                    , Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateInfoEditTemp")
                                    , Temp
                                    , HtmlDocument.GetObjetValueByObjID("infourl", "input")
                                    , otherValues);
                                this.m_WebBrowser.NavigateInCurrentBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateInfoEditTemp"));
                            }
                            catch
                            {
                                this.m_Setting.MessageBox.ShowMessage(208);
                            }
                        }
                        else
                            this.m_Setting.MessageBox.ShowMessage(209);
                        return true;
                    // The task export commands are accepted and end with true without doing
                    // anything.
                    case "meldeza_task_go_output":
                    case "meldeza_task_go_exprot":
                        break;
                    // Stores the requested page number and lets RefreshTaskData redraw the task
                    // view.
                    case "meldeza_task_go_page":
                        hewb.ThisPage = Convert.ToInt32(CommandArg);
                        RefreshTaskData();
                        break;
                    // The argument is a numeric status; search is cleared and paging restarts at
                    // 1. The m_Select value has two parts separated by '|': part [1] is the sort
                    // column, followed by TBScore, and part [0] is passed to the page builder. For
                    // example, "1|TBCreateTime" sorts by TBCreateTime and passes "1". A value
                    // without '|' makes Split(...)[1] throw.
                    case "meldeza_task_status":
                        hewb.m_Status = CommandArg;
                        hewb.m_OrderType = HtmlDocument.GetObjetValueByObjID("m_Select", "select");
                        hewb.m_Serach = "";
                        err = 0;
                        hewb.ThisPage = 1;
                        EntityTaskData taskData5 = new EntityTaskData();
                        object[] objValues5 = { hewb.TaskID,hewb.m_Serach,Convert.ToInt32(CommandArg)};

                        string[] columns5 = { "TBTaskID", "TBTitle", "TBStatus" };
                        string[] operaters5 = { "=", "like", "=" };
                        string condition5 = "";
                        string[] orderyKey5 ={ hewb.m_OrderType.Split('|')[1],"TBScore" };
                        string[] orderyType5 ={ "1","1" };


                        dt = taskData5.GetAllEntityByValues(objValues5, columns5, operaters5, condition5, orderyKey5, orderyType5, 1, m_Setting.m_DataShowSetting.DataCountPerPage, ref err);
                        m_CreateHtmlFile.SetStaticTaskPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TaskPate"),
                            Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TaskpateTemp"),
                            err, 1, this.m_Setting.m_DataShowSetting.DataCountPerPage, Convert.ToInt32(CommandArg), hewb.m_Serach, hewb.m_OrderType.Split('|')[0], ReadWriteConfig.SetNavigationByTaskID(hewb.TaskID, hewb.TaskName, hewb.TaskObject.ParentResource.TBName)
                            , hewb.TaskObject.TBSearchIndex, hewb.TaskObject.AllKeywords);
                        this.NavigateInCurrentBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TaskpateTemp"));
                        break;
                    // Rereads the search text and sort choice from the page and restarts at page
                    // 1. Job resources search the column named by JobSearchSelect with like and
                    // test TBStatus against GetTypeInt of select3. When that gives -100, the
                    // status test becomes "<> -100" instead of "= -100". Other resources search
                    // TBTitle and filter on the stored status.
                    case "meldeza_task_serach":
                        hewb.m_Serach = HtmlDocument.GetObjetValueByObjID("txtSerach", "input");
                        hewb.m_OrderType = HtmlDocument.GetObjetValueByObjID("m_Select", "select");
                        err = 0;
                        hewb.ThisPage = 1;
                        if (hewb.TaskObject.ResourceType == (int)InfoResourceType.Job)
                        {
                            string job_type = HtmlDocument.GetObjetValueByObjID("JobSearchSelect", "select");
                            int Status = GetTypeInt(HtmlDocument.GetObjetValueByObjID("select3", "select"));
                            string[] operaters = null;
                            if (Status == -100)
                            {
                                operaters = new string[] { "=", "like", "<>" };
                            }
                            else
                            {
                                operaters = new string[] { "=", "like", "=" };
                            }
                            // The three dropdown values are kept on the state object and passed
                            // whole to SetJobTaskPage.
                            hewb.m_Order[0] = HtmlDocument.GetObjetValueByObjID("JobSearchSelect", "select");
                            hewb.m_Order[1] = HtmlDocument.GetObjetValueByObjID("m_Select", "select");
                            hewb.m_Order[2] = HtmlDocument.GetObjetValueByObjID("select3", "select");
                            EntityJob job = new EntityJob();
                            object[] objValues = { hewb.TaskID, hewb.m_Serach, Status };
                            string[] columns = { "TBTaskID", hewb.m_Order[0], "TBStatus" };
                            // On the job path, results sort by the searched column m_Order[0] and
                            // then TBScore, so the m_Select choice does not affect this query.
                            string[] orderyKey ={ hewb.m_Order[0],"TBScore" };
                            string[] orderyType ={ "1","1" };
                            dt = job.GetAllEntityByValues(objValues, columns, operaters, "", orderyKey, orderyType, 1, this.m_Setting.m_DataShowSetting.DataCountPerPage, ref err);
                            m_CreateHtmlFile.SetJobTaskPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "JobPate"),
                                Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "JobPateTemp"),
                                err, 1, this.m_Setting.m_DataShowSetting.DataCountPerPage, hewb.Status, hewb.m_Serach, hewb.m_Order, ReadWriteConfig.SetNavigationByTaskID(hewb.TaskID, hewb.TaskName, hewb.TaskObject.ParentResource.TBName)
                                , hewb.TaskObject.TBSearchIndex, hewb.TaskObject.AllKeywords);
                            this.NavigateInCurrentBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "JobPateTemp"));
                        }
                        else
                        {
                            EntityTaskData taskData = new EntityTaskData();
                            object[] objValues = { hewb.TaskID, hewb.m_Serach, hewb.Status };
                            string[] columns = { "TBTaskID", "TBTitle", "TBStatus" };
                            string[] operaters = { "=", "like", "=" };
                            string condition = "";
                            string[] orderyKey ={ hewb.m_OrderType.Split('|')[1],"TBScore" };
                            string[] orderyType ={ "1","1" };


                            dt = taskData.GetAllEntityByValues(objValues, columns, operaters, condition, orderyKey, orderyType, 1, m_Setting.m_DataShowSetting.DataCountPerPage, ref err);
                            m_CreateHtmlFile.SetStaticTaskPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TaskPate"),
                                Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TaskpateTemp"),
                              err, 1, this.m_Setting.m_DataShowSetting.DataCountPerPage, hewb.Status, hewb.m_Serach, hewb.m_OrderType.Split('|')[0], ReadWriteConfig.SetNavigationByTaskID(hewb.TaskID, hewb.TaskName, hewb.TaskObject.ParentResource.TBName)
                              , hewb.TaskObject.TBSearchIndex, hewb.TaskObject.AllKeywords);
                            this.NavigateInCurrentBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TaskpateTemp"));
                        }
                        break;
                    // Rebuilds the results after the sort choice changes, restarting at page 1.
                    // The sort column differs by path: job results sort by part [0] of m_Select,
                    // while task data sorts by part [1], each followed by TBScore. The status rule
                    // (-100 selects "<>") matches the search case.
                    case "meldeza_task_order":
                        hewb.m_Serach = HtmlDocument.GetObjetValueByObjID("txtSerach", "input");
                        hewb.m_OrderType = HtmlDocument.GetObjetValueByObjID("m_Select", "select");
                        err = 0;
                        hewb.ThisPage = 1;
                        if (hewb.TaskObject.ResourceType == (int)InfoResourceType.Job)
                        {
                            hewb.m_Order[0] = HtmlDocument.GetObjetValueByObjID("JobSearchSelect", "select");
                            hewb.m_Order[1] = HtmlDocument.GetObjetValueByObjID("m_Select", "select");
                            hewb.m_Order[2] = HtmlDocument.GetObjetValueByObjID("select3", "select");
                            int Status = GetTypeInt(HtmlDocument.GetObjetValueByObjID("select3", "select"));
                            string[] operaters = null;
                            if (Status == -100)
                            {
                                operaters = new string[] { "=", "like", "<>" };
                            }
                            else
                            {
                                operaters = new string[] { "=", "like", "=" };
                            }
                            EntityJob job = new EntityJob();
                            object[] objValues = { hewb.TaskID, hewb.m_Serach, Status };
                            string[] columns = { "TBTaskID", hewb.m_Order[0], "TBStatus" };
                            string[] orderyKey ={ hewb.m_OrderType.Split('|')[0],"TBScore" };
                            string[] orderyType ={ "1","1" };

                            dt = job.GetAllEntityByValues(objValues, columns, operaters, "", orderyKey, orderyType, 1, this.m_Setting.m_DataShowSetting.DataCountPerPage, ref err);
                            m_CreateHtmlFile.SetJobTaskPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "JobPate"),
                                Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "JobPateTemp"),
                                err, 1, this.m_Setting.m_DataShowSetting.DataCountPerPage, hewb.Status, hewb.m_Serach, hewb.m_Order, ReadWriteConfig.SetNavigationByTaskID(hewb.TaskID, hewb.TaskName, hewb.TaskObject.ParentResource.TBName)
                                , hewb.TaskObject.TBSearchIndex, hewb.TaskObject.AllKeywords);
                            this.NavigateInCurrentBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "JobPateTemp"));
                        }
                        else
                        {
                            EntityTaskData taskData = new EntityTaskData();
                            object[] objValues = { hewb.TaskID, hewb.m_Serach, hewb.Status };
                            string[] columns = { "TBTaskID", "TBTitle", "TBStatus" };
                            string[] operaters = { "=", "like", "=" };
                            string condition = "";
                            string[] orderyKey ={ hewb.m_OrderType.Split('|')[1],"TBScore" };
                            string[] orderyType ={ "1","1" };
                            dt = taskData.GetAllEntityByValues(objValues, columns, operaters, condition, orderyKey, orderyType, 1, m_Setting.m_DataShowSetting.DataCountPerPage, ref err);
                            m_CreateHtmlFile.SetStaticTaskPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TaskPate"),
                                Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TaskpateTemp"),
                              err, 1, this.m_Setting.m_DataShowSetting.DataCountPerPage, hewb.Status, hewb.m_Serach, hewb.m_OrderType.Split('|')[0], ReadWriteConfig.SetNavigationByTaskID(hewb.TaskID, hewb.TaskName, hewb.TaskObject.ParentResource.TBName)
                              , hewb.TaskObject.TBSearchIndex, hewb.TaskObject.AllKeywords);
                            this.NavigateInCurrentBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TaskpateTemp"));
                        }
                        break;
                    // Redraws the job list after the status dropdown changes. Here m_OrderType
                    // takes the select3 value rather than m_Select, and all three dropdowns are
                    // stored in m_Order. As in the other job cases, a status of -100 from
                    // GetTypeInt changes the status comparison to "<>".
                    case "meldeza_task_Status2":
                        hewb.m_Serach = HtmlDocument.GetObjetValueByObjID("txtSerach", "input");
                        hewb.m_OrderType = HtmlDocument.GetObjetValueByObjID("select3", "select");
                        hewb.m_Order[0] = HtmlDocument.GetObjetValueByObjID("JobSearchSelect", "select");
                        hewb.m_Order[1] = HtmlDocument.GetObjetValueByObjID("m_Select", "select");
                        hewb.m_Order[2] = HtmlDocument.GetObjetValueByObjID("select3", "select");
                        int Status2 = GetTypeInt(HtmlDocument.GetObjetValueByObjID("select3", "select"));
                        string[] jobOperaters = null;
                        if (Status2 == -100)
                        {
                            jobOperaters = new string[] { "=", "like", "<>" };
                        }
                        else
                        {
                            jobOperaters = new string[] { "=", "like", "=" };
                        }
                        err = 0;
                        // In both branches the results sort by the part of m_Order[1] before its
                        // first '|' (the whole value if there is none), then TBScore, always
                        // starting at page 1.
                        if (hewb.m_OrderType.IndexOf("|") == -1)
                        {
                            EntityJob job = new EntityJob();
                            object[] objValues = { hewb.TaskID, hewb.m_Serach, Status2 };
                            string[] columns = { "TBTaskID", hewb.m_Order[0], "TBStatus" };
                            string[] orderyKey ={ hewb.m_Order[1].Split('|')[0],"TBScore" };
                            string[] orderyType ={ "1","1" };
                            dt = job.GetAllEntityByValues(objValues, columns, jobOperaters, "", orderyKey, orderyType, 1, this.m_Setting.m_DataShowSetting.DataCountPerPage, ref err);
                        }
                        else
                        {
                            EntityJob job = new EntityJob();
                            object[] objValues = { hewb.TaskID, hewb.m_Serach, Status2 };
                            string[] columns = { "TBTaskID", hewb.m_Order[0], "TBStatus" };
                            string[] orderyKey ={ hewb.m_Order[1].Split('|')[0],"TBScore" };
                            string[] orderyType ={ "1","1" };
                            dt = job.GetAllEntityByValues(objValues, columns, jobOperaters, "", orderyKey, orderyType, 1, m_Setting.m_DataShowSetting.DataCountPerPage, ref err);
                        }
                        m_CreateHtmlFile.SetJobTaskPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "JobPate"),
                            Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "JobPateTemp"),
                              err, 1, this.m_Setting.m_DataShowSetting.DataCountPerPage, hewb.Status, hewb.m_Serach, hewb.m_Order, ReadWriteConfig.SetNavigationByTaskID(hewb.TaskID, hewb.TaskName, hewb.TaskObject.ParentResource.TBName)
                              , hewb.TaskObject.TBSearchIndex, hewb.TaskObject.AllKeywords);
                        this.NavigateInCurrentBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "JobPateTemp"));
                        break;
                    // Passes the text after the first '=' to ShowSelectDir in mode 3 together with
                    // the job search adapter.
                    case "meldeza_task_update"://任务更新
                        this.ShowSelectDir(3, Url.Split('=')[1], m_JobSearchAdapter);
                        break;
                    // An empty argument does nothing; otherwise the parent resource's ResetData
                    // gets the raw id list and the task view is redrawn.
                    case "meldeza_task_back":
                        if (CommandArg.Length != 0)
                        {
                            hewb.TaskObject.ParentResource.ResetData(CommandArg);
                            RefreshTaskData();
                        }
                        break;
                    // Opens a task's data list from a clean state: status "0", order "1", no
                    // search text, page 1, sorted by TBCreateTime and then TBScore. This query
                    // uses the GetAllEntityByValues overload that takes no operator array.
                    case "meldeza_task_go_id":
                        string taskUrl = Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TaskpateTemp");
                        err = 0;
                        hewb.m_Status = "0";
                        hewb.m_OrderType = "1";
                        EntityTaskData taskData1 = new EntityTaskData();
                        object[] objValues1 = { hewb.TaskID, 0 };
                        string[] columns1 = { "TBTaskID", "TBStatus" };
                        string condition1 = "";
                        string[] orderyKey1 = { "TBCreateTime", "TBScore" };
                        string[] orderyType1 = { "1", "1" };
                        dt = taskData1.GetAllEntityByValues(objValues1, columns1, condition1, orderyKey1, orderyType1, 1, m_Setting.m_DataShowSetting.DataCountPerPage, ref err);
                        m_CreateHtmlFile.SetStaticTaskPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TaskPate"),
                            taskUrl,
                            err, 1, this.m_Setting.m_DataShowSetting.DataCountPerPage, hewb.Status, "", "1", ReadWriteConfig.SetNavigationByTaskID(hewb.TaskID, hewb.TaskName, hewb.TaskObject.ParentResource.TBName)
                            , hewb.TaskObject.TBSearchIndex, hewb.TaskObject.AllKeywords);
                        this.NavigateInCurrentBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TaskpateTemp"));
                        break;
                    case "meldeza_task_go_dis":
                        // Loads the task data rows named by the argument and queues them, together
                        // with the task object taken from Browser.Tag rather than from hewb.
                        TaskObject.m_SearchDispose.AddExtractAbsKeysTask(m_InfoDataBase.DBTTaskData.GetDatas(CommandArg), ((WebBrowserObject)Browser.Tag).TaskObject);
                        break;
                    // Argument "0" sorts mail by TBTime and "1" by TBName; anything else keeps the
                    // previous column. The stored keyword is matched with like on TBName, and the
                    // list restarts at page 1.
                    case "meldeza_mail_go_orderby":
                        switch (CommandArg)
                        {
                            case "0":
                                hewb.orderby = "TBTime";
                                break;
                            case "1":
                                hewb.orderby = "TBName";
                                break;
                        }
                        err = 0;
                        EntityEmail entityEmail3 = new EntityEmail();
                        object[] objValues3 = { hewb.TaskID, hewb.keyword, 0, "mailer-daemon@mail.example" };
                        string[] columns3 = { "TBTaskID", "TBName", "TBType", "TBAddresser" };
                        string[] operaters3 = { "=", "like", "=", "not like" };
                        string condition3 = "";
                        string[] orderyKey3 = { hewb.orderby };
                        string[] orderyType3 = { "1" };

                        dt = entityEmail3.GetAllEntityByValues(objValues3, columns3, operaters3, condition3, orderyKey3, orderyType3, 1, m_Setting.m_DataShowSetting.DataCountPerPage, ref err);
                        string Url3 = Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateMailTemp");
                        ReadWriteConfig.SetStaticMailPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateMail"), Url3, err, 1, m_Setting.m_DataShowSetting.DataCountPerPage, hewb.orderby, "", m_Setting.GetLableText("MaileInspect") + " -> " + hewb.TaskName, hewb.TaskObject.TBSearchIndex);
                        this.NavigateInCurrentBrowser(Url3);

                        break;
                    case "meldeza_mail_go_search":
                        // Unlike the data search, the keyword is taken from the page as typed,
                        // with spaces kept, and the existing sort column is reused.
                        hewb.keyword = HtmlDocument.GetObjetValueByObjID("keyword", "input");
                        err = 0;
                        EntityEmail entityEmail4 = new EntityEmail();
                        object[] objValues4 = { hewb.TaskID, hewb.keyword, 0, "mailer-daemon@mail.example" };
                        string[] columns4 = { "TBTaskID", "TBName", "TBType", "TBAddresser" };
                        string[] operaters4 = { "=", "like", "=", "not like" };
                        string condition4 = "";
                        string[] orderyKey4 = { hewb.orderby };
                        string[] orderyType4 = { "1" };


                        dt = entityEmail4.GetAllEntityByValues(objValues4, columns4, operaters4, condition4, orderyKey4, orderyType4, 1, m_Setting.m_DataShowSetting.DataCountPerPage, ref err);
                        string Url4 = Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateMailTemp");
                        ReadWriteConfig.SetStaticMailPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateMail"), Url4, err, 1, m_Setting.m_DataShowSetting.DataCountPerPage, hewb.orderby, "", m_Setting.GetLableText("MaileInspect") + " -> " + hewb.TaskName, hewb.TaskObject.TBSearchIndex);
                        this.NavigateInCurrentBrowser(Url4);
                        break;
                    // Loads the email by id and opens the send form modally in mode 0, passing the
                    // current tab's task object.
                    case "meldeza_mail_go_restore":
                        EntityEmail email = new EntityEmail(Convert.ToInt32(CommandArg));
                        FrmMailSend mailsend = new FrmMailSend(m_Setting, this.NowWebBrowserTag.TaskObject, email, 0);
                        mailsend.ShowDialog();
                        break;
                    // Each comma-separated id is loaded into an EntityEmail before Delete removes
                    // its Email row, so DeleteSlave is called on an object read while the row
                    // still existed. The list is then re-queried at page 1 with the keyword from
                    // the page, whether or not anything was deleted.
                    case "meldeza_mail_go_delete":
                        if (CommandArg.Length != 0)
                        {
                            string[] IDS = CommandArg.Split(',');
                            for (int i = 0; i < IDS.Length; i++)
                            {
                                EntityEmail em = new EntityEmail(Convert.ToInt32(IDS[i]));
                                EntityBaseID.Delete("Email", Convert.ToInt32(IDS[i]));
                                em.DeleteSlave();
                            }
                        }
                        hewb.keyword = HtmlDocument.GetObjetValueByObjID("keyword", "input");
                        err = 0;
                        EntityEmail entityEmail2 = new EntityEmail();
                        object[] objValues2 = { hewb.TaskID, hewb.keyword, 0, "mailer-daemon@mail.example" };
                        string[] columns2 = { "TBTaskID", "TBName", "TBType", "TBAddresser" };
                        string[] operaters2 = { "=", "like", "=", "not like" };
                        string condition2 = "";
                        string[] orderyKey2 = { hewb.orderby };
                        string[] orderyType2 = { "1" };


                        dt = entityEmail2.GetAllEntityByValues(objValues2, columns2, operaters2, condition2, orderyKey2, orderyType2, 1, m_Setting.m_DataShowSetting.DataCountPerPage, ref err);
                        string Url2 = Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateMailTemp");
                        ReadWriteConfig.SetStaticMailPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateMail"), Url2, err, 1, m_Setting.m_DataShowSetting.DataCountPerPage, hewb.orderby, "", m_Setting.GetLableText("MaileInspect") + " -> " + hewb.TaskName, hewb.TaskObject.TBSearchIndex);
                        this.NavigateInCurrentBrowser(Url2);
                        break;
                    // Switches the tab to a tag view. A new WebBrowserObjectTags replaces the
                    // passed object, with the argument as the tag id in dirid and IsTag set.
                    // dt.Rows.Count fills the slot that the other calls fill with err.
                    // LoadWebBrowser receives the new object, so later commands from that page see
                    // the tag state.
                    case "meldeza_tags_go_selectinfo":
                        hewb = new WebBrowserObjectTags();
                        hewb.dirid = Convert.ToInt32(CommandArg);
                        hewb.IsTag = true;
                        hewb.orderby = "TBCreateTime";
                        hewb.keyword = "";

                        Url = Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplepateTemp");
                        dt = EntityDataTable.GetAllDataByTagID("", hewb.orderby, 1, hewb.dirid);
                        ReadWriteConfig.SetStaticPage(dt, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePate"), Url, dt.Rows.Count, 1, m_Setting.m_DataShowSetting.DataCountPerPage, hewb.orderby, hewb.keyword, ReadWriteConfig.GetNavigationByDirID(hewb.dirid, "tag"));

                        m_WebBrowser.LoadWebBrowser(Url, hewb);
                        return true;
                    // Accepted and ends with true without any action.
                    case "feedback":
                        break;
                    case "meldeza_task_go_sendmail":
                        string[] parts = Url.Split('=');
                        // Hands the text after the first '=' to SendMails.
                        SendMails(parts[1]);

                        break;
                    // Sends a resume to the checked jobs. When IsSendNote is set, a settings page
                    // opens in a new browser and nothing is sent. When IsNoteHint and NoteHint are
                    // both true, a hint page opens and NoteHint is cleared, so that page appears
                    // only once.
                    case "meldeza_task_go_sendmailsumbit":
                        string ids0 = "";
                        string resumeName0 = "";
                        //发送简历(s)

                        if (m_Setting.IsSendNote)
                        {
                            m_WebBrowser.NavigateInNewBrowser(m_JobSearchAdapter.GetUrl(JobSearchActionKind.SendResumeSetting, null) + "?sn=" + m_Setting.SN);
                            return true;
                        }

                        if (m_Setting.IsNoteHint && m_Setting.NoteHint)
                        {
                            m_WebBrowser.NavigateInNewBrowser(m_JobSearchAdapter.GetUrl(JobSearchActionKind.FriendSource, null) + "?sn=" + m_Setting.SN);
                            m_Setting.NoteHint = false;
                        }
                        // The hidden mod value is used twice later: its query part after '?' goes
                        // to the adapter's SendMail, and the whole value is appended to the
                        // configured ResumeContentUrl. A value without '?' makes Split('?')[1]
                        // throw once there are adapter ids to send.
                        string url = HtmlDocument.GetObjetValueByObjID("mod", "hidden");
                        string iframeHtml = HtmlDocument.GetObjetValueByObjID("iframehtml", "input");
                        // The resume name is cut from the iframe HTML. Everything before
                        // resume_username is dropped, then everything up to the first '>', and the
                        // rest is kept up to "</SPAN>". For example, '<SPAN
                        // id=resume_username>abc</SPAN>' gives "abc". Without a closing "</SPAN>",
                        // Substring is called with -1 and throws.
                        int nameStart = iframeHtml.IndexOf("resume_username");
                        resumeName = "";
                        if (nameStart != -1)
                        {
                            resumeName = iframeHtml.Remove(0, nameStart);
                            resumeName = resumeName.Remove(0, resumeName.IndexOf(">") + 1);
                            resumeName = resumeName.Substring(0, resumeName.IndexOf("</SPAN>"));
                        }

                        // Each checked value holds an id and a name separated by '^'. Values
                        // containing "sql" add their id and name to the lists mailed here, and
                        // values containing "oracle" add only their id to the list sent through
                        // the adapter. For example, "12^Clerk^sql" contributes id 12 and name
                        // Clerk.
                        checkedValues = HtmlDocument.GetCheckedValues("check1");
                        fileData = HtmlDocument.GetObjetValueByObjID("uploadfile", "file");
                        checkedJobs = checkedValues.Split(',');
                        string ids2 = "";
                        for (int i = 0; i < checkedJobs.Length; i++)
                        {
                            if (checkedJobs[i].IndexOf("sql") != -1)
                            {
                                ids0 += checkedJobs[i].Split('^')[0] + ",";
                                resumeName0 += checkedJobs[i].Split('^')[1] + ",";
                            }
                            if (checkedJobs[i].IndexOf("oracle") != -1)
                            {
                                ids2 += checkedJobs[i].Split('^')[0] + ",";
                            }
                        }
                        // Each list was built with a trailing comma, which is cut at its last
                        // position, so "3,5," becomes "3,5".
                        if (ids0 != "")
                            ids0 = ids0.Remove(ids0.LastIndexOf(",")).Trim();
                        if (resumeName0 != "")
                            resumeName0 = resumeName0.Remove(resumeName0.LastIndexOf(",")).Trim();

                        if (ids2 != "")
                        {
                            ids2 = ids2.Remove(ids2.LastIndexOf(",")).Trim();
                            m_JobSearchAdapter.SendMail(ids2, url.Split('?')[1]);

                        }

                        // With no ids for direct mail, message 517 is shown and nothing more is
                        // sent, even if adapter ids were sent just before.
                        if (string.IsNullOrEmpty(ids0))
                        {
                            this.m_Setting.MessageBox.ShowMessage(517);
                            return true;
                        }
                        // The loop below pairs the returned addresses with the resume names by
                        // index: an empty address at position i adds resumeNames[i] to the list of
                        // jobs that were not sent.
                        string address = m_JobSearchAdapter.GetMail(ids0);
                        if (string.IsNullOrEmpty(address))
                        {
                            System.Windows.Forms.MessageBox.Show("职位信息无邮箱地址，没有被发送！", "提示！");
                            return true;
                        }
                        string[] adAddress = address.Split(',');
                        string[] resumeNames = resumeName0.Split(',');

                        string Att = "";
                        byte[] fileByte = null;

                        // The attachment name must contain exactly one dot, with the extension
                        // exactly "txt" (case-sensitive). So "a.txt" passes, while "a.b.txt" and
                        // "a.TXT" are refused with a message, and nothing is sent.
                        if (!string.IsNullOrEmpty(fileData))
                        {
                            string[] nameParts = Path.GetFileName(fileData).Split('.');
                            if (nameParts.Length != 2 || nameParts[1] != "txt")
                            {
                                System.Windows.Forms.MessageBox.Show("附件格式只能为.txt 并且文件名中不能含有 \".\" ");
                                return true;
                            }

                            // The whole file is read into a byte array sized to its length, using
                            // a single Read call.
                            FileStream fs = new FileStream(fileData, FileMode.Open);
                            fileByte = new byte[fs.Length];
                            fs.Read(fileByte, 0, Convert.ToInt32(fs.Length));
                            fs.Close();
                        }
                        string fileName = fileData;
                        string attNames = "";
                        string valueInfo = "";

                        if (fileByte != null)
                            attNames = System.Text.Encoding.GetEncoding("gb2312").GetString(fileByte);

                        // sendNotName gathers one line per job whose address came back empty; it
                        // decides which closing message is shown.
                        string sendNotName = "";
                        for (int i = 0; i < adAddress.Length; i++)
                        {
                            if (adAddress[i] != "")
                                valueInfo = valueInfo + adAddress[i] + ",";
                            else
                                sendNotName += resumeNames[i] + "\r\n";
                        }
                        if (valueInfo.Length != 0)
                            valueInfo = valueInfo.Remove(valueInfo.LastIndexOf(","), 1);

                        // The resume body is downloaded as UTF-8 HTML from the configured
                        // ResumeContentUrl followed by the mod value.
                        string resumeContent = WebAction.GetHtmlCode(m_Setting.UserSetting.ReadString("JobSearch", "ResumeContentUrl") + url, Encoding.UTF8);

                        // The subject is the extracted resume name followed by fixed text. The
                        // chosen file, if any, is passed as the only attachment path; otherwise an
                        // empty array is passed.
                        FrmMailSend.SendMail(resumeName + " 的应聘简历", resumeContent, adAddress, string.IsNullOrEmpty(fileData) ? new string[0] : new string[] { fileData });
                        // If any job lacked an address, those names are listed in a message box;
                        // otherwise message 517 is shown.
                        if (sendNotName != "")
                            System.Windows.Forms.MessageBox.Show(sendNotName + "职位信息无邮箱地址，没有被发送,其他职位发送成功！", "提示！");
                        else
                        {
                            this.m_Setting.MessageBox.ShowMessage(517);
                        }

                        //发送简历(e)
                        break;
                    case "JobSearch_GoPosition":
                        // The job's status is set to 1 before its page opens. A current resource
                        // with TBID 278 gets the JobDetail1 URL kind; all others get JobDetail.
                        m_InfoDataBase.DBTJob.UpdateStatus(Convert.ToInt32(CommandArg), 1);
                        if (m_ConTaskTypeManager.NowResource.TBID == 278)
                        {
                            this.m_WebBrowser.NavigateInNewBrowser(m_JobSearchAdapter.GetUrl(JobSearchActionKind.JobDetail1, CommandArg));
                        }
                        else
                        {
                            this.m_WebBrowser.NavigateInNewBrowser(m_JobSearchAdapter.GetUrl(JobSearchActionKind.JobDetail, CommandArg));
                        }
                        break;
                    case "JobSearch_GoEnterprise":
                        // Uses the same TBID 278 test to choose between the two enterprise page
                        // URL kinds; unlike the position case, no status is changed.
                        if (m_ConTaskTypeManager.NowResource.TBID == 278)
                        {
                            this.m_WebBrowser.NavigateInNewBrowser(m_JobSearchAdapter.GetUrl(JobSearchActionKind.EnterprisePageData1, CommandArg));
                        }
                        else
                        {
                            m_WebBrowser.NavigateInNewBrowser(m_JobSearchAdapter.GetUrl(JobSearchActionKind.EnterprisePageData, CommandArg));
                        }
                        break;
                    default:
                        // Unknown command names are written to the trace output, and false is
                        // returned.
                        System.Diagnostics.Trace.WriteLine("UnDispose Command=" + Command);
                        return false;
                }
                // Cases that end with break arrive here and report true.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether path resolves to a location inside baseDir. A "file:" URI is first
        /// turned into its local path, then both paths are made absolute, which collapses "..\"
        /// segments. The base always ends in exactly one separator before the case-insensitive
        /// prefix test. Any exception from malformed input yields false.
        /// </summary>
        private static bool IsPathUnder(string path, string baseDir)
        {
            try
            {
                Uri uri;
                // Only a well-formed absolute file URI is converted; its LocalPath also turns
                // escapes such as %20 into plain characters.
                if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(path, UriKind.Absolute, out uri) && uri.IsFile)
                    path = uri.LocalPath;
                string full = Path.GetFullPath(path);
                // Trimming and then appending the separator makes "C:\app" and "C:\app\" both
                // become "C:\app\". So C:\app\x matches, while C:\appdata\x and the base folder
                // C:\app itself do not.
                string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
