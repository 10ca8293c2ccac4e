/*
 * Dialog for choosing a step. Its caption names the calling action, and its data source selector,
 * limited to parameter entries, holds the step text that Step reads and writes.
 */
namespace Perception.UserKeys.Scripting
{
    using RecordingInterface;
    using Perception.UserKeys.Properties;

    using DXperience;

    internal partial class StepPropertiesForm : PerceptionForm
    {
        public StepPropertiesForm(string actionName)
        {
            InitializeComponent();
            this.Text = string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);
            dssStep.Filter = DataSrcManager.PoolEntryType.Parameter;
        }

        internal string Step
        {
            get
            {
                return dssStep.DataSourceName;
            }
            set
            {
                dssStep.DataSourceName = value;
            }
        }
    }
}
