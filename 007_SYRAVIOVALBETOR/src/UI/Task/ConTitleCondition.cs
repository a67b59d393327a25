/*
 * Builds and lays out a group of filter controls on a parent control. The group has a title-length
 * check with min and max boxes, an "only in site" checkbox and a URL-rule checkbox with its own
 * text box. The constructor creates the controls, adds them to the parent and disables the inputs
 * that depend on an unchecked box. The two CheckedChanged handlers keep those inputs enabled
 * exactly while their box is checked. ResetPosition places the controls in three rows from a given
 * origin. ConditionString writes the state as three '\r'-separated fields and parses such a string
 * back. Setting a checkbox there fires the same handlers.
 */
using System;
using System.Windows.Forms;

namespace SYRAVIO.VALBETOR.UI.Task
{
    public class ConTitleCondition
    {
        private string m_ConditionTag;
        /// <summary>
        /// These labels get no text here, so their width under AutoSize depends on text set
        /// elsewhere.
        /// </summary>
        private Label lblTitleLenL = new Label();
        private Label lblTitleLenM = new Label();
        private Label lblTitleLenR = new Label();
        public TextBox TxtMinValue = new TextBox();
        public TextBox TxtMaxValue = new TextBox();
        private CheckBox m_chkOnlyInSite = new CheckBox();
        private CheckBox m_chkTitle = new CheckBox();
        private CheckBox m_chkUrl = new CheckBox();
        private TextBox m_txtUrlRule = new TextBox();
        

        public ConTitleCondition(Control conParent, string ConditionTag)
        {
            m_ConditionTag = ConditionTag;
            lblTitleLenL.AutoSize = true;
            lblTitleLenM.AutoSize = true;
            lblTitleLenR.AutoSize = true;
            lblTitleLenL.Name = "lblTitleLenL";
            lblTitleLenM.Name = "lblTitleLenM";
            lblTitleLenR.Name = "lblTitleLenR";
            
            TxtMinValue.Width = 28;
            TxtMinValue.Text = "0";
            TxtMaxValue.Width = 28;
            // Default title length range is 0 to 50.
            TxtMaxValue.Text = "50";
            m_chkOnlyInSite.Name = "chkOnlyInSite";
            m_chkUrl.Name = "chkUrlRule";
            m_chkUrl.CheckedChanged += new EventHandler(m_chkUrl_CheckedChanged);
            // Starts disabled to match the unchecked URL checkbox.
            m_txtUrlRule.Enabled = false;            

            conParent.Controls.Add(lblTitleLenL);
            conParent.Controls.Add(lblTitleLenM);
            conParent.Controls.Add(lblTitleLenR);
            conParent.Controls.Add(TxtMinValue);
            conParent.Controls.Add(TxtMaxValue);
            conParent.Controls.Add(m_chkOnlyInSite);
            conParent.Controls.Add(m_chkUrl);
            conParent.Controls.Add(m_txtUrlRule);

            m_chkTitle.Name = "chkTitleLength";
            m_chkTitle.CheckedChanged += new EventHandler(m_chkTitle_CheckedChanged);
            conParent.Controls.Add(m_chkTitle);

            // Disabled at start to match the unchecked title checkbox.
            lblTitleLenL.Enabled = lblTitleLenM.Enabled = lblTitleLenR.Enabled = TxtMinValue.Enabled
                = TxtMaxValue.Enabled = false;
        }

        public void ResetPosition(int Left, int Top, int TopDis)
        {
            m_chkTitle.Left = Left;
            // The checkbox sits 10 pixels below Top, and the label row 14 pixels below.
            m_chkTitle.Top = Top + 10;
            Top += 14;
            int LeftPos = Left + m_chkTitle.Width + 22;
            // Offset that centres the text boxes on the label height. It is negative when a text
            // box is taller than the labels, moving the box up.
            int TxtTopDis = (lblTitleLenM.Height - TxtMaxValue.Height) / 2;

            lblTitleLenL.Left = LeftPos;
            lblTitleLenL.Top = Top;
            LeftPos += lblTitleLenL.Width;

            TxtMinValue.Left = LeftPos;
            TxtMinValue.Top = Top + TxtTopDis;
            LeftPos += TxtMinValue.Width;
            lblTitleLenM.Left = LeftPos;
            lblTitleLenM.Top = Top;
            LeftPos += lblTitleLenM.Width;

            TxtMaxValue.Left = LeftPos;
            TxtMaxValue.Top = Top + TxtTopDis;
            LeftPos += TxtMaxValue.Width;
            lblTitleLenR.Left = LeftPos;
            lblTitleLenR.Top = Top;
            LeftPos += lblTitleLenR.Width;

            // The title checkbox is widened to end at the right edge of lblTitleLenR, so it spans
            // the whole row.
            m_chkTitle.Width = LeftPos - m_chkTitle.Left;

            Top += TopDis + TxtMinValue.Height + 10;
            m_chkOnlyInSite.Left = Left;
            m_chkOnlyInSite.Top = Top;
            m_chkOnlyInSite.Width = LeftPos - Left;
            Top += TopDis + m_chkOnlyInSite.Height + 10;
            m_chkUrl.Left = Left;
            m_chkUrl.Top = Top;
            // AutoSize is set before the width is read, because that width gives both the rule
            // box's left offset and its width.
            m_chkUrl.AutoSize = true;
            m_txtUrlRule.Left = Left + m_chkUrl.Width;
            m_txtUrlRule.Width = m_chkUrl.Width;
            m_txtUrlRule.Top = Top;
        }

        public string ConditionString
        {
            get
            {
                // Field 1 is "1min:max" when checked, otherwise "0". For example, range 0..50 with
                // only-in-site checked and URL unchecked gives "10:50\r0\r0".
                string ConditionString = m_chkTitle.Checked?"1":"0";
                if(m_chkTitle.Checked)
                    ConditionString += TxtMinValue.Text.Trim() + ":" + TxtMaxValue.Text.Trim();
                ConditionString += "\r";
                // Inverted: a checked box writes "0".
                ConditionString += m_chkOnlyInSite.Checked?"0":"1";
                ConditionString += "\r";
                ConditionString += m_chkUrl.Checked?"1":"0";
                if (m_chkUrl.Checked)
                    ConditionString += m_txtUrlRule.Text;

                return ConditionString;
            }
            set
            {
                if (value != null)
                {
                    string[] s = value.Split('\r');
                    // Strings with fewer than three fields are ignored. Each field must be
                    // non-empty, or s[n][0] throws IndexOutOfRangeException.
                    if (s.Length > 2)
                    {
                        m_chkTitle.Checked = s[0][0] == '1';
                        if (m_chkTitle.Checked)
                        {
                            int i = s[0].IndexOf(":");
                            // Min and max are read only when the colon is past index 1. For
                            // "10:50", i = 2, so min = "0" and max = "50". Otherwise the boxes
                            // keep their text.
                            if (i > 1)
                            {
                                TxtMinValue.Text = s[0].Substring(1, i-1);
                                TxtMaxValue.Text = s[0].Substring(1 + i);
                            }
                        }
                        // Same inversion as the getter: "0" means checked.
                        m_chkOnlyInSite.Checked = s[1][0] == '0';
                        m_chkUrl.Checked = s[2][0] == '1';
                        // When the URL box is unchecked, the rule text box keeps its previous
                        // text.
                        if (m_chkUrl.Checked)
                            m_txtUrlRule.Text = s[2].Substring(1);
                    }
                }
            }
        }

        private void m_chkUrl_CheckedChanged(object sender, EventArgs e)
        {
            m_txtUrlRule.Enabled = m_chkUrl.Checked;
        }

        private void m_chkTitle_CheckedChanged(object sender, EventArgs e)
        {
            lblTitleLenL.Enabled = lblTitleLenM.Enabled = lblTitleLenR.Enabled = TxtMinValue.Enabled
                = TxtMaxValue.Enabled = m_chkTitle.Checked;
        }
    }
}
