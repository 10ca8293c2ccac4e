using System.Windows.Forms;

namespace Perception.Restrictions
{
    /// <summary>
    /// Definer > Clear password: with the current password, the password is removed (definer
    /// mode no longer asks for one).
    /// </summary>
    internal class ClearRestrictionsPasswordForm : RestrictionsPasswordFormBase
    {
        private readonly TextBox m_Password;

        public ClearRestrictionsPasswordForm() : base(new MenuItemData(Properties.Resources.IDS_MENU_DEFINER_CLEAR_PASSWORD).Text)
        {
            m_Password = AddPasswordBox("Current password");
        }

        protected override DialogResult Accept()
        {
            RestrictionsPassword password = Password;
            if (password.PasswordRequired && !password.IsValidPassword(m_Password.Text))
            {
                m_Error.Text = Properties.Resources.IDS_MSG_INVALID_RESTRICTIONS_PASSWORD;
                return DialogResult.None;
            }
            password.ReInit();
            return DialogResult.OK;
        }
    }
}
