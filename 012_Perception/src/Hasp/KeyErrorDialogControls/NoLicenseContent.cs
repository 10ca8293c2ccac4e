/*
 * Message-box content whose timeout is passed straight through to its countdown progress control,
 * and whose do-not-show-again flag is read from and written to its inner control.
 */
using System.Windows.Forms;
using Perception.Common;

namespace Perception.Hasp.KeyErrorDialogControls
{
    public partial class NoLicenseContent : UserControl, IMessageBoxTimeout
    {
        public NoLicenseContent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is an explicit interface member, so callers must cast to IMessageBoxTimeout to set
        /// or start the countdown.
        /// </summary>
        int IMessageBoxTimeout.Timeout
        {
            get
            {
                return ((IMessageBoxTimeout)countDownProgress1).Timeout;
            }
            set
            {
                ((IMessageBoxTimeout)countDownProgress1).Timeout = value;
            }
        }

        void IMessageBoxTimeout.StartTimeout()
        {
            ((IMessageBoxTimeout)countDownProgress1).StartTimeout();
        }

        internal bool DontShowAgain
        {
            get
            {
                return contentDoNotShowAgain1.DontShowAgain;
            }
            set
            {
                contentDoNotShowAgain1.DontShowAgain = value;
            }
        }
    }
}
