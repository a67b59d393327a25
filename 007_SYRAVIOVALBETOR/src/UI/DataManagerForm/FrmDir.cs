/*
 * A dialog for creating or editing an EntityDirectory's name and description. The two-argument
 * constructor copies the entity's TBName and TBDesc into the text boxes and picks the window title
 * by whether the entity is new. CheckData accepts the input only when CheckInputText passes and no
 * other entry in the same parent already has that name. UpdateData then writes both text boxes
 * back to the entity and calls Update on it.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SYRAVIO.GeneralBase;
using SYRAVIO.VALBETOR.DataManage.Entity;

namespace SYRAVIO.VALBETOR.UI.DataManagerForm
{
    /// <summary>
    /// FrmDir 字典表
    /// </summary>
    public class FrmDir : FrmDlgInfoBase
    {
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Label LabelDirName;
        private System.Windows.Forms.Label LabelDirDesc;

        /// <summary>
        /// The directory entity being edited. Only the two-argument constructor sets it, so
        /// CheckData and UpdateData need a form built that way.
        /// </summary>
        private EntityDirectory m_Dir;


        #region 构造


        public FrmDir()
        {
            InitializeComponent();
        }

        public FrmDir(IDialogInfoOption IDlgInfo, EntityDirectory Dir): base (IDlgInfo)
		{
			InitializeComponent();
            m_Dir = Dir;
            // New entities get the "AddDirForm" caption and existing ones get "EditDirForm", both
            // looked up through the base class's label text source.
            this.Text = m_IGetInfo.GetLableText(Dir.IsNew ? "AddDirForm" : "EditDirForm");
            textBox1.Text = Dir.TBName;
            textBox2.Text = Dir.TBDesc;
        }
        #endregion

        #region 界面代码

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.LabelDirName = new System.Windows.Forms.Label();
            this.LabelDirDesc = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // picCancel
            // 
            this.picCancel.Location = new System.Drawing.Point(200, 232);
            this.picCancel.Name = "picCancel";
            // 
            // picOK
            // 
            this.picOK.Location = new System.Drawing.Point(80, 232);
            this.picOK.Name = "picOK";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(32, 48);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(280, 21);
            this.textBox1.TabIndex = 11;
            this.textBox1.Text = "";
            this.textBox1.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(32, 112);
            this.textBox2.Multiline = true;
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(280, 88);
            this.textBox2.TabIndex = 12;
            this.textBox2.Text = "";
            this.textBox2.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // LabelDirName
            // 
            this.LabelDirName.AutoSize = true;
            this.LabelDirName.Location = new System.Drawing.Point(32, 24);
            this.LabelDirName.Name = "LabelDirName";
            this.LabelDirName.Size = new System.Drawing.Size(0, 17);
            this.LabelDirName.TabIndex = 13;
            // 
            // LabelDirDesc
            // 
            this.LabelDirDesc.AutoSize = true;
            this.LabelDirDesc.Location = new System.Drawing.Point(32, 88);
            this.LabelDirDesc.Name = "LabelDirDesc";
            this.LabelDirDesc.Size = new System.Drawing.Size(0, 17);
            this.LabelDirDesc.TabIndex = 14;
            // 
            // FrmDir
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(352, 285);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.LabelDirName);
            this.Controls.Add(this.LabelDirDesc);
            this.Name = "FrmDir";
            this.Controls.SetChildIndex(this.picOK, 0);
            this.Controls.SetChildIndex(this.picCancel, 0);
            this.Controls.SetChildIndex(this.LabelDirDesc, 0);
            this.Controls.SetChildIndex(this.LabelDirName, 0);
            this.Controls.SetChildIndex(this.textBox2, 0);
            this.Controls.SetChildIndex(this.textBox1, 0);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        protected override bool CheckData()
        {
            if (CheckInputText(textBox1, 201))
            {
                // A name that another entry under the same parent already uses is rejected with
                // message -1204, which receives the typed name. The method then falls through to
                // return false.
                if (m_Dir.IsExistOtherNameInParent(textBox1.Text))
                    m_IGetInfo.MessageBox.ShowMessage(-1204, "CLASSNAME", textBox1.Text);
                else
                    return true;
            }             
            return false;

        }

		protected override void UpdateData()
		{
            // Both fields are copied before Update so the entity holds the edited text when it is
            // persisted.
            m_Dir.TBDesc = textBox2.Text;
            m_Dir.TBName = textBox1.Text;
            m_Dir.Update();
		}
    }
}
