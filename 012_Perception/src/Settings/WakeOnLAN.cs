/*
 * Holds a retention value for the wake-on-LAN page. The value is read from the acquisition
 * system's configuration when the object is built and written back to it on Apply; with no
 * acquisition system it starts at 15 and Apply writes nothing. Default resets only this field to
 * 15, which reaches the configuration only when Apply runs. ClearCache clears the configuration's
 * wake-on-LAN data directly.
 */
using System.Windows.Forms;
using Perception.ILO.Engine;
using Perception.Settings.Controls;

namespace Perception.Settings
{
    /// <summary>
    /// Implementation of the Settings Page 
    /// </summary>
    internal class WakeOnLAN : ISettingsControl
    {
        WakeOnLanControl _control;

        internal WakeOnLAN()
        {
            CtrlAcquisitionSystem system = GlobalManager.Instance.AcquisitionSystem;
            if (system != null)
                Retention = system.Configuration.Retention;
            else
                Retention = 15;
        }

        internal int Retention
        {
            get;
            set;
        }

        internal void ClearCache()
        {
            CtrlAcquisitionSystem system = GlobalManager.Instance.AcquisitionSystem;
            if (system != null)
                system.Configuration.ClearWOL();
        }


        bool ISettingsControl.Apply()
        {
            CtrlAcquisitionSystem system = GlobalManager.Instance.AcquisitionSystem;
            if (system != null)
                system.Configuration.Retention = Retention;
            
            return true;
        }

        UserControl ISettingsControl.CreateUserControl()
        {
            if (_control == null || _control.IsDisposed)
                _control = new WakeOnLanControl(this);

            return _control;
        }

        void ISettingsControl.Default()
        {
            Retention = 15;
        }
    }
}
