/*
 * Asks for the current restrictions password, then a new one and its confirmation, and stores the
 * new one only when every check passes. The base form builds the boxes and calls Accept when OK is
 * pressed. Returning None keeps the dialog open with the reason shown in the error label.
 */
using System;
using System.Windows.Forms;

namespace Perception.Restrictions
{
    /// <summary>
    /// Definer > Change password: the current password, then the new one twice (at least
    /// MinimumPasswordLength characters); the new one is stored as its MD5 hash.
    /// </summary>
    internal class ChangeRestrictionsPasswordForm : RestrictionsPasswordFormBase
    {
        private readonly TextBox m_Old, m_New, m_Confirm;

        public ChangeRestrictionsPasswordForm() : base(new MenuItemData(Properties.Resources.IDS_MENU_DEFINER_CHANGE_PASSWORD).Text)
        {
            // The boxes are added in this order, so they appear top to bottom as current, new and
            // confirm.
            m_Old = AddPasswordBox("Current password");
            m_New = AddPasswordBox("New password");
            m_Confirm = AddPasswordBox("Confirm password");
        }

        protected override DialogResult Accept()
        {
            RestrictionsPassword password = Password;
            // The current password is checked only when one is required. With no password set, the
            // old box may be left empty. Checks run in order and stop at the first failure, so
            // only one reason is shown.
            if (password.PasswordRequired && !password.IsValidPassword(m_Old.Text))
                m_Error.Text = Properties.Resources.IDS_MSG_INVALID_RESTRICTIONS_PASSWORD;
            else if (!password.PasswordHasValidFormat(m_New.Text, RestrictionsPassword.EncriptionMode.Decrypted))
                m_Error.Text = string.Format(Properties.Resources.IDS_MSG_INVALID_NEW_RESTRICTIONS_PASSWORD, Environment.NewLine, RestrictionsPassword.MinimumPasswordLength);
            else if (m_New.Text != m_Confirm.Text)
                m_Error.Text = string.Format(Properties.Resources.IDS_MSG_INVALID_CONFIRM_RESTRICTIONS_PASSWORD, Environment.NewLine, RestrictionsPassword.MinimumPasswordLength);
            else if (password.SetRestrictionsPassword(m_New.Text, RestrictionsPassword.EncriptionMode.Decrypted))
                return DialogResult.OK;
            // Reached on any failed check, and also when SetRestrictionsPassword returns false.
            // The dialog then stays open.
            return DialogResult.None;
        }
    }
}
