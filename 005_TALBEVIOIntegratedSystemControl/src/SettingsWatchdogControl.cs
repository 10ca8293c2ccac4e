using System.Windows.Forms;

namespace TALBEVIO.IntegratedSystem.Control
{
    public partial class SettingsWatchDogControl : UserControl
    {
        private ControlSettings m_settings;

        public SettingsWatchDogControl()
        {
            InitializeComponent();
        }

        public ControlSettings Settings
        {
            get { return m_settings; }
            // A null value is stored, but the binding source keeps its previous data source. The
            // designer assigns null before MainForm assigns the real settings.
            set
            {
                m_settings = value;
                if (m_settings != null)
                {
                    controlSettingsBindingSource.DataSource = m_settings;
                    // Mono's binding does not follow the item's PropertyChanged (the value that Load reads
                    // would not show): the box reads it again on each change.
                    m_settings.PropertyChanged += (sender, e) => checkWatchDogEnabled.DataBindings["Checked"].ReadValue();
                }
            }
        }
    }
}
