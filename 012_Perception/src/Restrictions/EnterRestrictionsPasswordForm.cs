using System.Windows.Forms;

namespace Perception.Restrictions
{
    /// <summary>
    /// Asks for the restrictions password before definer mode: the password gives OK; the day's
    /// unlock code gives Yes (the caller then sets a new password).
    /// </summary>
    internal class EnterRestrictionsPasswordForm : RestrictionsPasswordFormBase
    {
        private readonly TextBox m_Password;

        public EnterRestrictionsPasswordForm() : base(Properties.Resources.IDS_RESTRICTIONS_CAPTION)
        {
            m_Password = AddPasswordBox("Password");
        }

        protected override DialogResult Accept()
        {
            if (Password.IsValidPassword(m_Password.Text)) return DialogResult.OK;
            if (Password.IsValidUnlockCode(m_Password.Text)) return DialogResult.Yes;
            m_Error.Text = Properties.Resources.IDS_MSG_INVALID_RESTRICTIONS_PASSWORD;
            return DialogResult.None;
        }
    }
}
