/*
 * Dialog for entering a new restrictions password twice. Every text change or focus loss runs
 * validation again. The new password must pass PasswordHasValidFormat in Decrypted mode, and the
 * confirmation must match it exactly. ErrorProvider icons mark each failure, and OK stays disabled
 * until both flags are true. Clicking OK hashes and stores the new password on the shared
 * RestrictionsObjectManager, and the button's DialogResult then closes the dialog.
 */
#region Using directives

using System;
using System.Windows.Forms;

using Perception.DXperience;

#endregion // Using directives

namespace Perception.Restrictions
{
    /// <summary>
    /// Dialog used to reset restrictions password
    /// </summary>
    internal partial class SetRestrictionsPasswordForm : PerceptionForm
    {
        #region Data

        /// <summary>
        /// Both flags start false, so the constructor's CheckOKButton call leaves OK disabled until
        /// the user has typed valid input.
        /// </summary>
        private bool m_bNewPasswordOK;
        private bool m_bConfirmPasswordOK;

        #endregion // Data

        #region ctors

        public SetRestrictionsPasswordForm()
        {
            InitializeComponent();
            cbShowChars.Checked = false;
            CheckOKButton();
        }
        #endregion //ctors

        #region overloads

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion //overloads

        #region Protected/Private Methods

        /// <summary>
        /// One check box switches masking on or off for both text boxes together.
        /// </summary>
        private void cbShowChars_CheckedChanged(object sender, EventArgs e)
        {
            this.txtNewPassword.UseSystemPasswordChar =
                this.txtConfirmPassword.UseSystemPasswordChar = !cbShowChars.Checked;
        }

        private void txtNewPassword_TextChanged(object sender, EventArgs e)
        {
            CheckNewPassword();
            CheckOKButton();
        }

        private void txtNewPassword_Leave(object sender, EventArgs e)
        {
            CheckNewPassword();
            CheckOKButton();
        }

        /// <summary>
        /// When the new password is valid, the confirmation is checked again, because editing the
        /// new password can make an earlier confirmation match or stop matching.
        /// </summary>
        private void CheckNewPassword()
        {
            this.errorProviderNew.Clear();
            if (PerceptionObjectManager.Instance.RestrictionsObjectManager.
                                    RestrictionsPassword.PasswordHasValidFormat(this.txtNewPassword.Text, RestrictionsPassword.EncriptionMode.Decrypted))
            {
                m_bNewPasswordOK = true;
                CheckConfirmPassword();
            }
            else
            {
                m_bNewPasswordOK = false;
                this.errorProviderNew.SetIconAlignment(this.txtNewPassword, ErrorIconAlignment.MiddleLeft);
                this.errorProviderNew.SetError(this.txtNewPassword,
                    string.Format(Properties.Resources.IDS_MSG_INVALID_NEW_RESTRICTIONS_PASSWORD,
                                  Environment.NewLine,
                                  RestrictionsPassword.MinimumPasswordLength));
            }
        }

        private void txtConfirmPassword_Leave(object sender, EventArgs e)
        {
            CheckConfirmPassword();
            CheckOKButton();
        }

        private void txtConfirmPassword_TextChanged(object sender, EventArgs e)
        {
            CheckConfirmPassword();
            CheckOKButton();
        }

        private void CheckConfirmPassword()
        {
            this.errorProviderConfirm.Clear();
            // The comparison is exact and case-sensitive, so two empty boxes also count as a
            // match, but OK stays disabled because an empty new password fails the format check.
            if (string.Compare(this.txtNewPassword.Text, this.txtConfirmPassword.Text) == 0)
            {
                m_bConfirmPasswordOK = true;
            }
            else
            {
                m_bConfirmPasswordOK = false;
                // No error icon is shown while the confirmation box is still empty.
                if (!string.IsNullOrEmpty(this.txtConfirmPassword.Text))
                {
                    this.errorProviderConfirm.SetIconAlignment(this.txtConfirmPassword, ErrorIconAlignment.MiddleLeft);
                    this.errorProviderConfirm.SetError(this.txtConfirmPassword,
                        string.Format(Properties.Resources.IDS_MSG_INVALID_CONFIRM_RESTRICTIONS_PASSWORD,
                                      Environment.NewLine,
                                      RestrictionsPassword.MinimumPasswordLength));
                }
            }
        }

        private void CheckOKButton()
        {
            this.btnOK.Enabled = (this.m_bNewPasswordOK && this.m_bConfirmPasswordOK);
        }


        /// <summary>
        /// The text is passed in Decrypted mode, so it is hashed before it is stored, and
        /// PasswordRequired becomes true.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            PerceptionObjectManager.Instance.RestrictionsObjectManager.
                                    RestrictionsPassword.
                                    SetRestrictionsPassword(this.txtNewPassword.Text, RestrictionsPassword.EncriptionMode.Decrypted);
        }
        #endregion //Protected/Private Methods

    }
}
