/*
 * A dialog that asks for a file path and then runs an IProgressWorking job on a background thread
 * while showing its progress. WorkType decides the title and the file dialog: 0 exports a
 * directory and 1 imports one, both as XML; 2 and 4 export data and 3 imports data, as text or
 * XML. Pressing OK validates the path, locks the inputs, enlarges the form to reveal the progress
 * group and starts the worker thread. The worker reports through the IShowProgress members, which
 * marshal onto the UI thread with Invoke, and WorkEnd closes the dialog. Cancel during a run asks
 * for confirmation and then asks the job to cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.DataManage.Comm;

namespace SYRAVIO.VALBETOR.UI.DataManagerForm
{
    /// <summary>
    /// FrmImportExportForm 导入导出
    /// </summary>
    public class FrmImportExport : FrmDlgInfoBase, IShowProgress
    {
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.PictureBox picBrowse;
        protected System.Windows.Forms.GroupBox grpDispose;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label lblImportExport;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1 =new SaveFileDialog();
        private System.Windows.Forms.OpenFileDialog openFileDialog1  =new OpenFileDialog();
        /// <summary>
        /// The file dialog used by Browse. The constructor sets it only for WorkType 0 to 4; for
        /// any other value it stays null.
        /// </summary>
        private FileDialog dlg;
        private IProgressWorking m_IProgressWorking;
        bool m_bSaveInfo = true;
        public FrmImportExport()
        {
            InitializeComponent();
        }
        public FrmImportExport(IDialogInfoOption IDlgInfo, IProgressWorking IProgressWorking) : base(IDlgInfo)
        {
            InitializeComponent();
			
            // This title comes from a key such as "ImportExport3". For WorkType 0 to 4 it is
            // replaced by the configured titles below.
            this.Text = m_IGetInfo.GetLableText("ImportExport" + IProgressWorking.WorkType.ToString());
            lblImportExport.Name += IProgressWorking.WorkType.ToString();
            if (IProgressWorking.WorkType == 0)
            {
                this.Text = ReadWriteConfig.ReadConfig("SystemWindowName", "Expor") + ReadWriteConfig.ReadConfig("SystemWindowName", "Dir");
                dlg = new System.Windows.Forms.SaveFileDialog();
                dlg.Filter = ReadWriteConfig.ReadConfig("SystemWindowName", "XMLFile") + "|*.xml";
            }
            else if (IProgressWorking.WorkType == 1)
            {
                this.Text = ReadWriteConfig.ReadConfig("SystemWindowName", "Impro") + ReadWriteConfig.ReadConfig("SystemWindowName", "Dir");
                dlg = new System.Windows.Forms.OpenFileDialog();
                dlg.Filter = ReadWriteConfig.ReadConfig("SystemWindowName", "XMLFile") + "|*.xml";
            }
            else if (IProgressWorking.WorkType == 2 | IProgressWorking.WorkType == 4)
            {
                this.Text = ReadWriteConfig.ReadConfig("SystemWindowName", "Expor") + ReadWriteConfig.ReadConfig("SystemWindowName", "Data");
                dlg = new System.Windows.Forms.SaveFileDialog();
                dlg.Filter = ReadWriteConfig.ReadConfig("SystemWindowName", "TextFile") + "|*.txt|" + ReadWriteConfig.ReadConfig("SystemWindowName", "XMLFile") + "|*.xml";
            }
            else if (IProgressWorking.WorkType == 3)
            {
                this.Text = ReadWriteConfig.ReadConfig("SystemWindowName", "Impro") + ReadWriteConfig.ReadConfig("SystemWindowName", "Data");
                dlg = new System.Windows.Forms.OpenFileDialog();
                dlg.Filter = ReadWriteConfig.ReadConfig("SystemWindowName", "TextFile") + "|*.txt|" + ReadWriteConfig.ReadConfig("SystemWindowName", "XMLFile") + "|*.xml";
            }
            // Even work types (0, 2, 4) are the save/export ones. For example, 2 % 2 = 0 gives
            // true and 3 % 2 = 1 gives false.
            m_bSaveInfo = (IProgressWorking.WorkType % 2) == 0;
            m_IProgressWorking = IProgressWorking;            

			// The label is built from the final title, so the type-specific replacement above must
			// happen first.
			lblImportExport.Text = this.Text + ReadWriteConfig.ReadConfig("SystemWindowName", "LabelFilePath");
        }

        #region Dispose

        /// <summary>
        /// 释放资源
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

        #endregion

        #region 界面代码

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.lblImportExport = new System.Windows.Forms.Label();
            this.picBrowse = new System.Windows.Forms.PictureBox();
            this.grpDispose = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.grpDispose.SuspendLayout();
            this.SuspendLayout();
            // 
            // picCancel
            // 
            this.picCancel.Location = new System.Drawing.Point(216, 72);
            this.picCancel.Name = "picCancel";
            // 
            // picOK
            // 
            this.picOK.Location = new System.Drawing.Point(120, 72);
            this.picOK.Name = "picOK";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(16, 40);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(368, 21);
            this.textBox1.TabIndex = 12;
            this.textBox1.Text = "";
            this.textBox1.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // lblImportExport
            // 
            this.lblImportExport.AutoSize = true;
            this.lblImportExport.Location = new System.Drawing.Point(16, 16);
            this.lblImportExport.Name = "lblImportExport";
            this.lblImportExport.Size = new System.Drawing.Size(11, 17);
            this.lblImportExport.TabIndex = 11;
            this.lblImportExport.Text = "o";
            // 
            // picBrowse
            // 
            this.picBrowse.Location = new System.Drawing.Point(40, 72);
            this.picBrowse.Name = "picBrowse";
            this.picBrowse.Size = new System.Drawing.Size(48, 32);
            this.picBrowse.TabIndex = 21;
            this.picBrowse.TabStop = false;
            this.picBrowse.Tag = "btn1Browse";
            this.picBrowse.Click += new System.EventHandler(this.picBtn_Click);
            // 
            // grpDispose
            // 
            this.grpDispose.Controls.Add(this.label2);
            this.grpDispose.Controls.Add(this.progressBar1);
            this.grpDispose.ForeColor = System.Drawing.Color.Navy;
            this.grpDispose.Location = new System.Drawing.Point(16, 120);
            this.grpDispose.Name = "grpDispose";
            this.grpDispose.Size = new System.Drawing.Size(368, 80);
            this.grpDispose.TabIndex = 22;
            this.grpDispose.TabStop = false;
            this.grpDispose.Text = "正在处理，请稍后...";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(42, 17);
            this.label2.TabIndex = 7;
            this.label2.Text = "label2";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(16, 48);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(336, 23);
            this.progressBar1.TabIndex = 6;
            // 
            // FrmImportExport
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(394, 118);
            this.Controls.Add(this.grpDispose);
            this.Controls.Add(this.picBrowse);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.lblImportExport);
            this.Name = "FrmImportExport";
            this.Controls.SetChildIndex(this.picOK, 0);
            this.Controls.SetChildIndex(this.picCancel, 0);
            this.Controls.SetChildIndex(this.lblImportExport, 0);
            this.Controls.SetChildIndex(this.textBox1, 0);
            this.Controls.SetChildIndex(this.picBrowse, 0);
            this.Controls.SetChildIndex(this.grpDispose, 0);
            this.grpDispose.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        protected override void picBtn_Click(object sender, System.EventArgs e)
        {
            if (sender == picOK)
            {
                if (CheckInputText(textBox1,4200))
                {
                    // A disabled OK button also marks a run in progress; the Cancel branch tests
                    // it to decide whether to confirm.
                    textBox1.Enabled = picBrowse.Enabled = picOK.Enabled = false;
                    // The progress group sits at y = 120, below the 118-pixel client height, so
                    // growing the form to 240 is what makes it visible.
                    this.Height = 240;
                    this.Cursor = Cursors.WaitCursor;
                    // The job runs off the UI thread so the form stays responsive. Every UI change
                    // it triggers goes back through Invoke.
                    new System.Threading.Thread(new System.Threading.ThreadStart(StartWorking)).Start();
                }
            }
            else if (sender == picCancel)
            {
                // While a job runs, Cancel needs confirmation (message 4201). Declining returns
                // and keeps the dialog open; accepting only requests cancellation before the
                // dialog closes.
                if (!picOK.Enabled)
                {
                    if (m_IGetInfo.MessageBox.GetMessageOk(4201))
                        StopWorking();
                    else
                        return;                    
                }
                this.DialogResult =  DialogResult.Cancel;
            }
            else if (sender == picBrowse)
            {
                // The chosen path is copied into the text box only when the user confirms the file
                // dialog.
                if( dlg.ShowDialog() == DialogResult.OK)
                    textBox1.Text =  dlg.FileName;
            }
        }

        private void StopWorking()
        {
            m_IProgressWorking.Cancel();
        }

        #region IShowProgress 成员

        int IShowProgress.ProgressMax
        {
            set
            {
                // Invoke blocks the worker until the UI thread has applied the value. It reuses
                // dgtWorkEnd because that delegate has the same single-int signature.
                this.Invoke(new dgtWorkEnd(SetProgressMax), new object[] { value });
            }
        }
        /// <summary>
        /// Resetting Value to 0 starts each run from an empty bar under the new maximum.
        /// </summary>
        private void SetProgressMax(int value)
        {
            progressBar1.Maximum = value;
            progressBar1.Value = 0;
        }

        void IShowProgress.AddProgress(string LableTitle, int values)
        {
            this.Invoke(new dgtAddProgress(AddProgress), new object[] { LableTitle,values});
        }
        private void AddProgress(string LableTitle,int values)
        {
            // A value of 0 means "advance one step" and any other value sets the position
            // outright. For example, a bar at 5 goes to 6 on a 0 call and to 9 on a 9 call. Going
            // past Maximum makes ProgressBar throw.
            if (values==0) progressBar1.Value += 1;
            else progressBar1.Value = values;
            label2.Text = LableTitle;
        }


        private delegate void dgtAddProgress(string LableTitle, int  Values);
        #endregion
        
        private void StartWorking()
        {
            string progressTitle = m_IGetInfo.GetLableText("lblProgressTitle" + m_IProgressWorking.WorkType.ToString());
            // The form passes itself as the progress sink. A nonzero return is a message code that
            // WorkEnd displays.
            int nRet = m_IProgressWorking.Work(textBox1.Text, this, m_IGetInfo.MessageBox);
            this.Invoke(new dgtWorkEnd(WorkEnd), new object[] { nRet });
        }
        /// <summary>
        /// Runs on the UI thread through Invoke. It shows any nonzero result code and still closes
        /// the dialog with OK afterwards.
        /// </summary>
        private void WorkEnd(int nRet)
        {
            if (nRet != 0)
                m_IGetInfo.MessageBox.ShowMessage(nRet);
            this.Cursor = Cursors.Arrow;
            this.DialogResult = DialogResult.OK;
        }
        private delegate void dgtWorkEnd(int nRet);
    }

}
