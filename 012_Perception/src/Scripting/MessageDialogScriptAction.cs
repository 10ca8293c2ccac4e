/*
 * Shows a message box with a configured text, title, icon and timeout when a script runs.
 * Configure copies the four settings into MessageDialogConfigurationDialog and copies them back
 * only on OK. GetObjectData and the serialization constructor store and read the same four fields
 * under fixed keys. RunAction expands the text with Parser, picks the owner window from the
 * context and passes both to ShowMessage. ShowMessage moves the call onto the primary workbook's
 * thread when needed and then calls PerceptionMessageBox.Show.
 */
using Perception.Common;
using Perception.Interfaces;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Win32;


namespace Perception.Scripting
{
    public class MessageDialogScriptAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
    {
        /// <summary>
        /// These strings are the keys in serialized data, so renaming one means stored actions are
        /// no longer read under the new key.
        /// </summary>
        private const string FIELDNAME_MESSAGE_TEXT = "MessageText";
        private const string FIELDNAME_MESSAGE_TITLE = "MessageTitle";
        private const string FIELDNAME_MESSAGE_ICON = "MessageIcon";
        private const string FIELDNAME_MESSAGE_TIMEOUT = "MessageTimeout";

        private string m_strMessageText = string.Empty;
        private string m_strMessageTitle = string.Empty;
        private PerceptionMessageBoxIcon m_Icon = PerceptionMessageBoxIcon.Information;
        /// <summary>
        /// Passed as the last argument of PerceptionMessageBox.Show; RunAction changes a 0 to 5
        /// when there is no owner window.
        /// </summary>
        private int m_nTimeOut = 0;

        public MessageDialogScriptAction()
        {
            this.m_strMessageText   = string.Empty;
            this.m_strMessageTitle  = string.Empty;
            this.m_Icon             = PerceptionMessageBoxIcon.Information;
            this.m_nTimeOut         = 0;
        }

        /// <summary>
        /// Each value is read with a default: empty strings, Information and 0. The icon is stored
        /// as an int and cast back without a range check, so any stored number becomes an enum
        /// value.
        /// </summary>
        public MessageDialogScriptAction(SerializationInfo info, StreamingContext context)
        {
            this.m_strMessageText   = Tools.GetValue(info, FIELDNAME_MESSAGE_TEXT, string.Empty);
            this.m_strMessageTitle  = Tools.GetValue(info, FIELDNAME_MESSAGE_TITLE, string.Empty);

            int iMessageBoxIcon     = Tools.GetValue(info, FIELDNAME_MESSAGE_ICON, (int)PerceptionMessageBoxIcon.Information);
            this.m_Icon             = (PerceptionMessageBoxIcon)iMessageBoxIcon;

            this.m_nTimeOut         = Tools.GetValue(info, FIELDNAME_MESSAGE_TIMEOUT, 0);
        }

        /// <summary>
        /// The text is expanded on every run and the stored text stays unexpanded. A null context
        /// means no owner. With no owner and a timeout of 0, the field itself becomes 5, so later
        /// runs, GetObjectData and Configure all see 5. The result is Success whatever happens in
        /// ShowMessage.
        /// </summary>
        public ScriptActionResult RunAction(IScriptContext context)
        {
            string messageParsed = Parser.ParseAndExpandText(this.m_strMessageText);
            IWin32Window ownerWindow = null;
            if (context != null)
            {
                ownerWindow = context.OwnerWindow;
            }
            if (ownerWindow == null && m_nTimeOut == 0)
            {
                this.m_nTimeOut = 5;
            }
            this.ShowMessage(ownerWindow, messageParsed);
            return ScriptActionResult.Success;
        }

        private delegate void ShowMessageDelegate(IWin32Window ownerWindow, string informationText);
        /// <summary>
        /// When the workbook needs an invoke, BeginInvoke queues this same method with the same
        /// arguments on the workbook's thread and returns at once, so RunAction can finish before
        /// the box appears. On that thread the box is shown from within this call.
        /// </summary>
        private void ShowMessage(IWin32Window ownerWindow, string informationText)
        {
            Workbook workbook =  GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
            if( workbook.InvokeRequired)
            {
                workbook.BeginInvoke(new ShowMessageDelegate(ShowMessage), new object[] {ownerWindow, informationText});
                return;
            }

            PerceptionMessageBox.Show( ownerWindow,
                                                informationText,
                                                this.m_strMessageTitle,
                                                MessageBoxButtons.OK,
                                                this.m_Icon,
                                                MessageBoxDefaultButton.Button1, this.m_nTimeOut);
        }

        #region ISerializable Members

        /// <summary>
        /// Writes the same four keys that the serialization constructor reads, with the icon stored
        /// as its int value.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(FIELDNAME_MESSAGE_TEXT, this.m_strMessageText);

            info.AddValue(FIELDNAME_MESSAGE_TITLE, this.m_strMessageTitle);
                        
            info.AddValue(FIELDNAME_MESSAGE_ICON, (int)this.m_Icon);

            info.AddValue(FIELDNAME_MESSAGE_TIMEOUT, this.m_nTimeOut);
        }

        #endregion

        #region IScriptActionInfo Members

        public string Text
        {
            get
            {
                return Properties.Resources.IDS_ACTION_MESSAGE_DIALOG;
            }
        }

        public string Category
        {
            get
            {
                return Properties.Resources.IDS_ACTION_PUSH_CATEGORY;
            }
        }

        public string HelpText
        {
            get
            {
                // Puts the current title into the help text format.
                return string.Format( Properties.Resources.IDS_ACTION_MESSAGE_HELPTEXT, this.m_strMessageTitle);
            }
        }

        public Image Image
        {
            get
            {
                return Properties.Resources.MessageDialog32x32;
            }
        }

        #endregion

        #region IConfigurable Members

        /// <summary>
        /// Cancel leaves all four fields untouched, because they are copied back only on OK. The
        /// method returns OK whether the user confirmed or cancelled.
        /// </summary>
        public DialogResult Configure(IWin32Window owner)
        {
            string strActionName = this.Text;
            using (MessageDialogConfigurationDialog dialog = new MessageDialogConfigurationDialog(strActionName) )  
            {
                dialog.MessageText      = this.m_strMessageText;
                dialog.MessageTitle     = this.m_strMessageTitle;
                dialog.MessageBoxIcon   = this.m_Icon;
                dialog.TimeOut          = this.m_nTimeOut;

                if (dialog.ShowDialog( owner) == DialogResult.OK)
                {
                    this.m_strMessageText   = dialog.MessageText;
                    this.m_strMessageTitle  = dialog.MessageTitle;
                    this.m_Icon             = dialog.MessageBoxIcon;
                    this.m_nTimeOut         = dialog.TimeOut;
                }
            }

            return DialogResult.OK;

        }

        #endregion
    }
}
