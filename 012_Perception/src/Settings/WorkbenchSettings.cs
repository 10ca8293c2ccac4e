/*
 * Holds the workbench stream compression choice as a bindable property and reconciles it with both
 * the stored WorkbenchCompression setting and the Nss default flag. The settings host reaches it
 * only through explicit ISettingsControl members; the page is created with this object, and both
 * Apply and Default end in the private Apply.
 */
namespace Perception.Settings
{
    using Perception.Core.Property;
    using Perception.Properties;
    using Perception.Settings.Controls;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class WorkbenchSettings : PropertyChanged, ISettingsControl
    {
        private UserControl _control;
        private bool _useCompression;

        public WorkbenchSettings()
        {
            // Starts from the current Nss flag, not from the stored setting.
            UseVwbCompression = Nss.UseStreamCompressionAsDefault;
        }

        private bool Apply()
        {
            if (Settings.Default.Properties["WorkbenchCompression"] != null)
            {
                // The stored int is read as the enum; e.g. stored -1 with compression on becomes
                // 1, stored 1 with it off becomes 0, and stored -1 with it off stays -1. A value
                // outside the enum changes nothing.
                switch (((VwbCompressionValue) Settings.Default.WorkbenchCompression))
                {
                    case VwbCompressionValue.NotSet:
                    case VwbCompressionValue.Disabled:
                        if (UseVwbCompression)
                        {
                            Settings.Default.WorkbenchCompression = 1;
                        }
                        break;
                    case VwbCompressionValue.Enabled:
                        if (!UseVwbCompression)
                        {
                            Settings.Default.WorkbenchCompression = 0;
                        }
                        break;
                }
            }
            // Set whether or not the stored setting exists.
            Nss.UseStreamCompressionAsDefault = UseVwbCompression;
            return true;
        }

        bool ISettingsControl.Apply()
        {
            return this.Apply();
        }

        UserControl ISettingsControl.CreateUserControl()
        {
            if ((this._control == null) || this._control.IsDisposed)
            {
                this._control = new WorkbenchSettingsControl(this);
            }
            return this._control;
        }

        void ISettingsControl.Default()
        {
            // Applied at once, so the reset takes effect without a separate Apply.
            this.UseVwbCompression = false;
            this.Apply();
        }

        internal bool UseVwbCompression
        {
            get
            {
                return this._useCompression;
            }
            set
            {
                // Notifies only on an actual change, so assigning the same value raises nothing.
                if (this._useCompression != value)
                {
                    this._useCompression = value;
                    base.NotifyPropertyChanged("UseVwbCompression");
                }
            }
        }

        private enum VwbCompressionValue
        {
            NotSet = -1,
            Disabled = 0,
            Enabled = 1
        }
    }
}
