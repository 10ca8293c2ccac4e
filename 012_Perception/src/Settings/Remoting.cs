namespace Perception.Settings
{
    using Perception.Settings.Controls;
    using Perception.Properties.Extensions;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Implementation of the Settings Page 
    /// </summary>
    internal class Remoting : ISettingsControl
    {
        /// <summary>
        /// The user control
        /// </summary>
        RemotingControl m_RemotingControl;

        /// <summary>
        /// Saves the auto-start choice for the remote server and never rejects it.
        /// </summary>
        public bool Apply()
        {
            Properties.Settings.Default.RemotingServerRpcAutoStart = m_RemotingControl.Setting_RpcServerAutoStart;
            return true;
        }

        public void Default()
        {
            // The default of the setting Apply writes; when the name is not found the control
            // keeps its current value.
            var prop = Properties.Settings.Default.Properties["RemotingServerRpcAutoStart"];
            if (prop != null)
            {
                m_RemotingControl.Setting_RpcServerAutoStart = (bool)Convert.ChangeType(prop.DefaultValue, prop.PropertyType);
            }
        }

        public UserControl CreateUserControl()
        {
            if (m_RemotingControl == null || m_RemotingControl.IsDisposed)
            {
                m_RemotingControl = new RemotingControl();
            }

            return m_RemotingControl;
        }
    }
}
