/*
 * A task-editing form, built on FrmTaskBase, that keeps a two-column list of web pages (name, URL)
 * for one task. The user fills the list through the text boxes, the server-picker dialog, or a
 * text or OPML import, and can export it again; every picture button except the server picker goes
 * through pic_Click. The list and m_SelectIDsFromServer are the shared state. The constructor
 * seeds both for an existing task, and UpdateData turns both into one ID array for the task after
 * CheckData has required at least one row.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using SYRAVIO.VALBETOR.DataManage.Entity;

namespace SYRAVIO.VALBETOR.UI.Task
{
    public class FrmWebPages : FrmTaskBase
    {
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ListView listViewSite;
        private System.Windows.Forms.PictureBox picExport;
        private System.Windows.Forms.PictureBox picImport;
        private System.Windows.Forms.PictureBox picClear;
        private System.Windows.Forms.PictureBox picDel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.PictureBox picTest;
        private System.Windows.Forms.PictureBox picAdd;
        private System.Windows.Forms.Label lblSiteName;
        private System.Windows.Forms.TextBox txtSiteUrl;
        private System.Windows.Forms.Label lblAddress;
        private System.Windows.Forms.TextBox txtSiteName;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnAddress;
        private System.Windows.Forms.PictureBox pictureGetServerInfo;

        private System.ComponentModel.IContainer components = null;

        public FrmWebPages()
        {
            InitializeComponent();
        }
        /// <summary>
        /// IDs chosen from the server list: loaded from the task's WebSiteID rows, replaced
        /// wholesale by the server dialog's result, and read by UpdateData.
        /// </summary>
        ArrayList m_SelectIDsFromServer = new ArrayList();
        public FrmWebPages(IDialogInfoOption IDlgInfo, EntityTask task) : base(IDlgInfo, task)
        {
            InitializeComponent();

            // When ResourceType is 2, the address label and the import/export buttons get RSS/OPML
            // names and tags instead of the designer ones.
            lblKeyword.Name = "lblKeywordCanNull";
            if (task.ResourceType == 2)
            {
                lblAddress.Name = "lblRssAddress";
                picExport.Tag = "btn2ExportOPML";
                picImport.Tag = "btn2ImportOPML";
            }
            if (!task.IsNew)
            {
                // Existing rows go through AddNewItem, so repeated URLs in the stored data show up
                // only once.
                AddItemFromDataTable(task.GetSelectedWebSite());
                DataTable dtIDs = task.GetSelectedServerIDs();
                foreach (System.Data.DataRow dr in dtIDs.Rows)
                    m_SelectIDsFromServer.Add(Convert.ToInt32(dr["WebSiteID"]));
            }
        }

        private void AddItemFromDataTable(DataTable dt)
        {
            foreach (System.Data.DataRow dr in dt.Rows)
                AddNewItem(dr["Name"].ToString(), dr["Url"].ToString());
        }

        /// <summary>
        /// Returns false, adding nothing, when the trimmed URL exactly (case-sensitively) matches
        /// column 1 of any row; the name is stored as given.
        /// </summary>
        private bool AddNewItem(string Name, string Url)
        {
            Url = Url.Trim();
            foreach (ListViewItem li in listViewSite.Items)
            {
                if (li.SubItems[1].Text == Url)
                    return false;
            }
            listViewSite.Items.Add(new ListViewItem(new string[] { Name, Url }));
            return true;
        }
       
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.listViewSite = new System.Windows.Forms.ListView();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnAddress = new System.Windows.Forms.ColumnHeader();
            this.picExport = new System.Windows.Forms.PictureBox();
            this.picImport = new System.Windows.Forms.PictureBox();
            this.picClear = new System.Windows.Forms.PictureBox();
            this.picDel = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pictureGetServerInfo = new System.Windows.Forms.PictureBox();
            this.picTest = new System.Windows.Forms.PictureBox();
            this.picAdd = new System.Windows.Forms.PictureBox();
            this.lblSiteName = new System.Windows.Forms.Label();
            this.txtSiteUrl = new System.Windows.Forms.TextBox();
            this.lblAddress = new System.Windows.Forms.Label();
            this.txtSiteName = new System.Windows.Forms.TextBox();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(104, 64);
            this.txtName.Name = "txtName";
            this.txtName.ImeMode = ImeMode.On;
            // 
            // picExcute
            // 
            this.picExcute.Location = new System.Drawing.Point(235, 400);
            this.picExcute.Name = "picExcute";
            // 
            // picSetting
            // 
            this.picSetting.Location = new System.Drawing.Point(124, 400);
            this.picSetting.Name = "picSetting";
            // 
            // lblTaskName
            // 
            this.lblTaskName.Location = new System.Drawing.Point(32, 64);
            this.lblTaskName.Name = "lblTaskName";
            // 
            // lblKeyword
            // 
            this.lblKeyword.Location = new System.Drawing.Point(360, 64);
            this.lblKeyword.Name = "lblKeyword";
            // 
            // txtKeyword
            // 
            this.txtKeyword.Location = new System.Drawing.Point(464, 64);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(120, 21);
            this.txtKeyword.ImeMode = ImeMode.On;
            // 
            // lblStarKeyword
            // 
            this.lblStarKeyword.Location = new System.Drawing.Point(352, 64);
            this.lblStarKeyword.Name = "lblStarKeyword";
            // 
            // lblStarTitle
            // 
            this.lblStarTitle.Location = new System.Drawing.Point(16, 64);
            this.lblStarTitle.Name = "lblStarTitle";
            // 
            // picCancel
            // 
            this.picCancel.Location = new System.Drawing.Point(457, 400);
            this.picCancel.Name = "picCancel";
            // 
            // picOK
            // 
            this.picOK.Location = new System.Drawing.Point(346, 400);
            this.picOK.Name = "picOK";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.listViewSite);
            this.groupBox2.Controls.Add(this.picExport);
            this.groupBox2.Controls.Add(this.picImport);
            this.groupBox2.Controls.Add(this.picClear);
            this.groupBox2.Controls.Add(this.picDel);
            this.groupBox2.ForeColor = Color.Navy;
            this.groupBox2.Location = new System.Drawing.Point(32, 192);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(568, 200);
            this.groupBox2.TabIndex = 23;
            this.groupBox2.TabStop = false;
            // 
            // listViewSite
            // 
            this.listViewSite.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnAddress});
            this.listViewSite.FullRowSelect = true;
            this.listViewSite.Location = new System.Drawing.Point(8, 16);
            this.listViewSite.Name = "listViewSite";
            this.listViewSite.Size = new System.Drawing.Size(456, 176);
            this.listViewSite.TabIndex = 22;
            this.listViewSite.View = System.Windows.Forms.View.Details;
            this.listViewSite.SelectedIndexChanged += new System.EventHandler(this.listViewSite_SelectedIndexChanged);
            // 
            // columnName
            // 
            this.columnName.Text = "";
            this.columnName.Width = 180;
            // 
            // columnAddress
            // 
            this.columnAddress.Text = "";
            this.columnAddress.Width = 262;
            // 
            // picExport
            // 
            this.picExport.Location = new System.Drawing.Point(480, 32);
            this.picExport.Name = "picExport";
            this.picExport.Size = new System.Drawing.Size(48, 32);
            this.picExport.TabIndex = 20;
            this.picExport.TabStop = false;
            this.picExport.Tag = "btn2Export";
            this.picExport.Click += new System.EventHandler(this.pic_Click);
            // 
            // picImport
            // 
            this.picImport.Location = new System.Drawing.Point(480, 72);
            this.picImport.Name = "picImport";
            this.picImport.Size = new System.Drawing.Size(48, 32);
            this.picImport.TabIndex = 21;
            this.picImport.TabStop = false;
            this.picImport.Tag = "btn2Import";
            this.picImport.Click += new System.EventHandler(this.pic_Click);
            // 
            // picClear
            // 
            this.picClear.Location = new System.Drawing.Point(480, 112);
            this.picClear.Name = "picClear";
            this.picClear.Size = new System.Drawing.Size(48, 32);
            this.picClear.TabIndex = 21;
            this.picClear.TabStop = false;
            this.picClear.Tag = "btn2Clear";
            this.picClear.Click += new System.EventHandler(this.pic_Click);
            // 
            // picDel
            // 
            this.picDel.Location = new System.Drawing.Point(480, 152);
            this.picDel.Name = "picDel";
            this.picDel.Size = new System.Drawing.Size(48, 32);
            this.picDel.TabIndex = 21;
            this.picDel.TabStop = false;
            this.picDel.Tag = "btn2Del";
            this.picDel.Click += new System.EventHandler(this.pic_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.pictureGetServerInfo);
            this.groupBox1.Controls.Add(this.picTest);
            this.groupBox1.Controls.Add(this.picAdd);
            this.groupBox1.Controls.Add(this.lblSiteName);
            this.groupBox1.Controls.Add(this.txtSiteUrl);
            this.groupBox1.Controls.Add(this.lblAddress);
            this.groupBox1.Controls.Add(this.txtSiteName);
            this.groupBox1.ForeColor = Color.Navy;
            this.groupBox1.Location = new System.Drawing.Point(32, 88);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(568, 88);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            // 
            // pictureGetServerInfo
            // 
            this.pictureGetServerInfo.Location = new System.Drawing.Point(432, 16);
            this.pictureGetServerInfo.Name = "pictureGetServerInfo";
            this.pictureGetServerInfo.Size = new System.Drawing.Size(48, 32);
            this.pictureGetServerInfo.TabIndex = 22;
            this.pictureGetServerInfo.TabStop = false;
            this.pictureGetServerInfo.Tag = "btn4GetServerInfo";
            this.pictureGetServerInfo.Click += new System.EventHandler(this.pictureGetServerInfo_Click);
            // 
            // picTest
            // 
            this.picTest.Location = new System.Drawing.Point(512, 16);
            this.picTest.Name = "picTest";
            this.picTest.Size = new System.Drawing.Size(48, 32);
            this.picTest.TabIndex = 20;
            this.picTest.TabStop = false;
            this.picTest.Tag = "btn1Test";
            this.picTest.Visible = false;
            this.picTest.Click += new System.EventHandler(this.pic_Click);
            // 
            // picAdd
            // 
            this.picAdd.Location = new System.Drawing.Point(456, 56);
            this.picAdd.Name = "picAdd";
            this.picAdd.Size = new System.Drawing.Size(48, 32);
            this.picAdd.TabIndex = 21;
            this.picAdd.TabStop = false;
            this.picAdd.Tag = "btn2Add";
            this.picAdd.Click += new System.EventHandler(this.pic_Click);
            // 
            // lblSiteName
            // 
            this.lblSiteName.AutoSize = true;
            this.lblSiteName.ForeColor = Color.Black;
            this.lblSiteName.Location = new System.Drawing.Point(8, 61);
            this.lblSiteName.Name = "lblSiteName";
            this.lblSiteName.Size = new System.Drawing.Size(66, 17);
            this.lblSiteName.TabIndex = 16;
            this.lblSiteName.Text = "网页地址：";
            // 
            // txtSiteUrl
            // 
            this.txtSiteUrl.Location = new System.Drawing.Point(80, 16);
            this.txtSiteUrl.Name = "txtSiteUrl";
            this.txtSiteUrl.Size = new System.Drawing.Size(336, 21);
            this.txtSiteUrl.TabIndex = 17;
            this.txtSiteUrl.Text = "http://";
            this.txtSiteUrl.TextChanged += new System.EventHandler(this.txtSiteUrl_TextChanged);
            this.txtSiteUrl.ImeMode = ImeMode.On;
            // 
            // lblAddress
            // 
            this.lblAddress.AutoSize = true;
            this.lblAddress.ForeColor = Color.Black;
            this.lblAddress.Location = new System.Drawing.Point(8, 21);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new System.Drawing.Size(54, 17);
            this.lblAddress.TabIndex = 14;
            this.lblAddress.Text = "网页名：";
            // 
            // txtSiteName
            // 
            this.txtSiteName.Location = new System.Drawing.Point(80, 56);
            this.txtSiteName.Name = "txtSiteName";
            this.txtSiteName.Size = new System.Drawing.Size(336, 21);
            this.txtSiteName.TabIndex = 15;
            this.txtSiteName.Text = "";
            this.txtSiteName.TextChanged += new System.EventHandler(this.txtSiteUrl_TextChanged);
            this.txtSiteName.ImeMode = ImeMode.On;
            // 
            // FrmWebPages
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(626, 440);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "FrmWebPages";
            this.Controls.SetChildIndex(this.lblStarTitle, 0);
            this.Controls.SetChildIndex(this.lblStarKeyword, 0);
            this.Controls.SetChildIndex(this.txtKeyword, 0);
            this.Controls.SetChildIndex(this.lblKeyword, 0);
            this.Controls.SetChildIndex(this.picSetting, 0);
            this.Controls.SetChildIndex(this.picExcute, 0);
            this.Controls.SetChildIndex(this.txtName, 0);
            this.Controls.SetChildIndex(this.picOK, 0);
            this.Controls.SetChildIndex(this.picCancel, 0);
            this.Controls.SetChildIndex(this.lblTaskName, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.groupBox2, 0);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        protected override void LoadPictures()
        {
            base.LoadPictures();
            // Headers reuse the label text minus its last character; an empty label text would
            // make Substring throw.
            columnAddress.Text = lblAddress.Text.Substring(0, lblAddress.Text.Length - 1);
            columnName.Text = lblSiteName.Text.Substring(0, lblSiteName.Text.Length - 1);
            // These stay disabled until typing or a list selection enables them.
            picAdd.Enabled = picDel.Enabled = picTest.Enabled = false;
            picClear.Enabled = listViewSite.Items.Count > 0;
        }

        protected override bool CheckData()
        {
            // The base checks run first; only if they pass is an empty list rejected with message
            // 4003, focused on the list.
            if (base.CheckData())
            {
                if (this.listViewSite.Items.Count > 0)
                    return true;
                else
                    ShowMessage(4003, this.listViewSite);
            }
            return false;
        }

        protected override void UpdateData()
        {
            base.UpdateData();
            // After sorting, jSize becomes the index of the first positive ID, so only the leading
            // non-positive IDs are kept. Example: {3, -1, 5} sorts to {-1, 3, 5}, jSize = 1, and
            // only -1 is copied; if all are positive, none are.
            m_SelectIDsFromServer.Sort();
            int jSize = m_SelectIDsFromServer.Count;
            for (int j = 0; j < m_SelectIDsFromServer.Count; j++)
            {
                if (Convert.ToInt32(m_SelectIDsFromServer[j]) > 0)
                {
                    jSize = j;
                    break;
                }
            }
            // Layout: one saved-site ID per list row first, then the jSize kept server IDs.
            int[] ids = new int[listViewSite.Items.Count + jSize];
            EntityWebSite web = new EntityWebSite("LWebSite");
            for (int i = 0; i < listViewSite.Items.Count; i++)
                ids[i] = web.SaveWebSite(listViewSite.Items[i].SubItems[0].Text, listViewSite.Items[i].SubItems[1].Text, "");

            // Copies the kept server IDs into the slots after the list-row IDs.
            m_SelectIDsFromServer.CopyTo(0, ids, listViewSite.Items.Count, jSize);
            m_Task.AddWebSites(ids);
        }

        private void pictureGetServerInfo_Click(object sender, System.EventArgs e)
        {
            // Passes the current selection so the dialog can start from it.
            FrmGetServerInfo fm = new FrmGetServerInfo(m_IGetInfo, this.m_Task.ParentResource, m_SelectIDsFromServer);
            if (DialogResult.OK == fm.ShowDialog())
            {
                // The field is replaced even when the dialog returns nothing; the list is then
                // left as it is.
                m_SelectIDsFromServer = fm.SelectIDs;
                if (m_SelectIDsFromServer.Count > 0)
                {
                    string ids = null;
                    foreach (object o in m_SelectIDsFromServer)
                    {
                        // Builds a comma-separated string, e.g. IDs 4 and 9 give "4,9".
                        if (ids == null) ids = o.ToString();
                        else ids += "," + o.ToString();
                    }
                    AddItemFromDataTable(EntityWebSite.GetWebSiteByIDs(ids));
                    picClear.Enabled = listViewSite.Items.Count > 0;
                }
            }
        }

        private void txtSiteUrl_TextChanged(object sender, System.EventArgs e)
        {
            picTest.Enabled = txtSiteUrl.Text.Length > 0;
            picAdd.Enabled = picTest.Enabled && txtSiteName.Text.Length > 0;
        }

        private void pic_Click(object sender, System.EventArgs e)
        {
            // One handler for all picture buttons, dispatched by which control sent the click.
            PictureBox pic = sender as PictureBox;
            if (pic != null && pic.Enabled)
            {
                if (pic == picAdd)
                {
                    if (txtSiteUrl.Text.IndexOf(':') < 0)
                        txtSiteUrl.Text = "http://" + txtSiteUrl.Text;
                    // On a duplicate URL the inputs stay for editing and message 4100 points at
                    // the URL box; on success they reset.
                    if (!AddNewItem(txtSiteName.Text.Trim(), txtSiteUrl.Text.Trim()))
                        ShowMessage(4100, txtSiteUrl);
                    else
                    {
                        txtSiteName.Text = "";
                        txtSiteUrl.Text = "http://";
                    }
                }
                else if (pic == picDel)
                {
                    foreach (ListViewItem li in listViewSite.SelectedItems)
                        li.Remove();
                }
                else if (pic == picClear)
                    listViewSite.Items.Clear();
                else if (pic == picExport)
                {
                    SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                    // The task name is the suggested file name; WriteToFile picks the format from
                    // the chosen extension, not from the filter.
                    saveFileDialog1.FileName = txtName.Text.Trim();
                    if (this.m_Task.ResourceType == 2)
                        saveFileDialog1.Filter = "OPML files (*.opml)|*.opml|All files (*.*)|*.*";
                    else
                        saveFileDialog1.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
                    saveFileDialog1.FilterIndex = 1;
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                        WriteToFile(saveFileDialog1.FileName);
                }
                else if (pic == picImport)
                {
                    if (this.m_Task.ResourceType == 2)
                    {
                        FrmImportOPML fmOPML = new FrmImportOPML(m_IGetInfo, columnName.Text, columnAddress.Text);
                        if (fmOPML.ShowDialog() == DialogResult.OK)
                        {
                            // Only rows checked in the OPML dialog are added, each through the
                            // duplicate check.
                            foreach (ListViewItem li in fmOPML.listViewSite.CheckedItems)
                            {
                                AddNewItem(li.SubItems[0].Text, li.SubItems[1].Text);
                            }
                        }
                    }
                    else
                    {
                        OpenFileDialog openFileDialog1 = new OpenFileDialog();
                        openFileDialog1.FileName = txtName.Text.Trim();
                        openFileDialog1.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
                        openFileDialog1.FilterIndex = 1;

                        if (openFileDialog1.ShowDialog() == DialogResult.OK)
                        {
                            StreamReader sr = new StreamReader(openFileDialog1.FileName, Encoding.UTF8);
                            // Skips the header line that the text export writes (the task name).
                            sr.ReadLine();//任务名称
                            string line = sr.ReadLine();
                            while (line != null)
                            {
                                string[] ss = line.Split('\t');
                                // Lines that do not split into exactly two tab-separated fields
                                // are ignored.
                                if (ss.Length == 2)
                                {
                                    AddNewItem(ss[0], ss[1]);
                                }
                                line = sr.ReadLine();
                            }
                            sr.Close();
                        }
                    }
                }
                // Refreshed after every action, since any branch may change the row count.
                picClear.Enabled = listViewSite.Items.Count > 0;
            }
        }
        private string ChangeXmlText(string SrcText)
        {
            // "&" is replaced first so the entities added by later replacements are not escaped
            // again, e.g. "a<b&c" becomes "a&lt;b&amp;c".
            return SrcText.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
        }

        private void listViewSite_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The first selected row is copied into the text boxes, whose TextChanged handler then
            // re-enables Add and Test.
            picDel.Enabled = listViewSite.SelectedItems.Count > 0;
            if (picDel.Enabled)
            {
                txtSiteName.Text = listViewSite.SelectedItems[0].SubItems[0].Text;
                txtSiteUrl.Text = listViewSite.SelectedItems[0].SubItems[1].Text;
            }
        }

        private void WriteToFile(string FileName)
        {
            int fileType = 0;//default text file
            int dotIndex = FileName.LastIndexOf('.');
            // The text after the last dot, lowercased, picks the format: "feeds.OPML" gives OPML,
            // while no dot or a leading dot (index 0) leaves plain text.
            if (dotIndex > 0)
            {
                switch (FileName.Substring(dotIndex + 1).ToLower())
                {
                    case "opml":
                        fileType = 1;
                        break;
                }
            }
            try
            {
                // The file is overwritten, not appended to, in UTF-8.
                using (StreamWriter sw = new StreamWriter(FileName,false, Encoding.UTF8))
                {
                    if (fileType == 1)//OPML file
                    {
                        sw.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
                        sw.WriteLine("<opml>\r\n<head><title>DalvoLin Export OPML:" + ChangeXmlText(txtName.Text) + "</title></head>\r\n<body>");
                        foreach (ListViewItem li in listViewSite.Items)
                        {
                            sw.WriteLine(@"<outline title=""" + ChangeXmlText(li.SubItems[0].Text) + @""" xmlUrl=""" + ChangeXmlText(li.SubItems[1].Text) + @"""/>");
                        }
                        sw.WriteLine("</body></opml>");
                    }
                    else
                    {
                        // Text format: the trimmed task name, then one "name<TAB>url" line per
                        // row, which is what the text import reads back.
                        sw.WriteLine(txtName.Text.Trim());
                        foreach (ListViewItem li in listViewSite.Items)
                        {
                            sw.WriteLine(li.SubItems[0].Text + "\t" + li.SubItems[1].Text);
                        }
                    }
                }
                // Message 4101 is shown on success and -4101 on failure.
                m_IGetInfo.MessageBox.ShowMessage(4101);
            }
            catch
            {
                // Any write failure ends up here, after the writer has been closed.
                m_IGetInfo.MessageBox.ShowMessage(-4101);
            }
        }
    }
}
