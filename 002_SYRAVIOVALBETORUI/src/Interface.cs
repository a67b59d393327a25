/*
 * ShowMessageWraper turns numeric message IDs into text through a caller-supplied lookup delegate
 * and shows that text with FrmMessage. It uses the question image for confirmations and the info
 * image for plain notices. IDialogInfoOption bundles the images, colors, fonts, captions and
 * wrapper that the dialogs draw from.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace SYRAVIO.VALBETOR.UI
{
    public class ShowMessageWraper : IGetMessage
    {
        /// <summary>
        /// Maps a group name and a key to text; message IDs are passed as their decimal string.
        /// </summary>
        public delegate string dgtGetMessageText(string GroupName, string Key);
        Image imgQues, imgInfo;
        dgtGetMessageText m_funGetMessageText;
        IDialogInfoOption m_IDlgInfo;
        public ShowMessageWraper(IDialogInfoOption IDlgInfo, dgtGetMessageText funGetMessageText, Image imgQues, Image imgInfo)
        {
            this.imgInfo = imgInfo;
            this.imgQues = imgQues;
            this.m_funGetMessageText = funGetMessageText;
            this.m_IDlgInfo = IDlgInfo;
        }
        #region IGetMessage 成员
        public bool GetMessageOk(int MsgID)
        {
            return FrmMessage.GetMessageOK(m_IDlgInfo, imgQues, 
                this.m_funGetMessageText("MessageInfo", MsgID.ToString()) );
        }

        public bool GetMessageYes(int MsgID)
        {
            return FrmMessage.GetMessageYes(m_IDlgInfo, imgQues,
                this.m_funGetMessageText("MessageInfo", MsgID.ToString()));
        }

        public int GetMessageMore(int MsgID)
        {
            // The checkbox text comes from the "CheckInfo" group under the same ID, and a null
            // result hides the checkbox.
            return FrmMessage.GetMessageMore(m_IDlgInfo, imgQues,
                this.m_funGetMessageText("MessageInfo", MsgID.ToString()), 
                this.m_funGetMessageText("CheckInfo", MsgID.ToString()));
        }
        #endregion

        public void ShowMessage(string Info)
        {
            FrmMessage.ShowMessage(m_IDlgInfo, imgInfo, Info);
        }
        public void ShowMessage(int MsgID)
        {
            ShowMessage(m_funGetMessageText("MessageInfo", MsgID.ToString()));
        }
        public void ShowMessage(int MsgID, string TemplateString, string Value)
        {
            // Every occurrence of TemplateString in the looked-up text is replaced with Value
            // before the text is shown.
            ShowMessage(m_funGetMessageText("MessageInfo", MsgID.ToString()).Replace(TemplateString,Value));
        }
    }
    /// <summary>
    /// 提供对话框所有的资源
    /// </summary>
    public interface IDialogInfoOption
    {
        Image ImgBackground { get; }
        string PicturePath { get; }
        /// <summary>
        /// FrmDlgInfoBase.ShowMessage shows its validation hints through this wrapper.
        /// </summary>
        SYRAVIO.VALBETOR.UI.ShowMessageWraper MessageBox { get; }
        Color GetColor(string Tag);
        Font GetFont(string Tag);
        string GetPicCaption(string Tag);
        string GetLableText(string Tag);
    }
    /// <summary>
    /// 显示提示的接口
    /// </summary>
    public interface IGetMessage
    {
        bool GetMessageYes(int MsgID);
        int GetMessageMore(int MsgID);
    }
}
