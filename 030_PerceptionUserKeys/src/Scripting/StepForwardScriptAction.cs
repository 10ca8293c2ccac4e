/*
 * Script action that moves the cursor right by a step the user can configure. The step is a
 * string, by default "10m", that may name a parameter data source or give a fixed value. It is
 * saved under the StepSize key, edited in StepPropertiesForm, and sent as a Step search on the
 * SearchRight key.
 */
namespace Perception.UserKeys.Scripting
{
    using System.Drawing;
    using System.Windows.Forms;
    using System.Runtime.Serialization;

    using Perception.UserKeys.Properties;

    /// <summary>
    /// Plugin to step the cursor forward by the configured step size.
    /// </summary>
    public class StepForwardScriptAction : CursorKeyBaseScriptAction, IConfigurable
    {
        #region private members

        private const string STEP_SIZE_KEY = "StepSize";

        #endregion
        public StepForwardScriptAction()
        {
            StepSize = "10m";
        }

        public StepForwardScriptAction(SerializationInfo info, StreamingContext context)
        {
            var stepsizeDefault = "10m";
            // If the saved data has no step, the default "10m" is used, the same as in the
            // parameterless constructor.
            StepSize = Tools.GetValue(info, STEP_SIZE_KEY, stepsizeDefault);
        }
        private string StepSize { get; set; }


        /// <summary>
        /// The step text goes to the navigation info unparsed, together with the Step action and
        /// the right-hand search key.
        /// </summary>
        internal override NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow)
        {
            return new NavigationKeyActionInfo()
            {
                NavigationAction = navigationSearchAction.Step,
                StepSize = StepSize,
                NavigationKey = navigationKey.SearchRight
            };
        }

        internal override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(STEP_SIZE_KEY, StepSize);
        }

        internal override Image Image
        {
            get
            {
                return Resources.curs_ctrl_step_fwd_icon_32x32;
            }
        }

        internal override string Text
        {
            get
            {
                return Resources.IDS_ACTION_STEP_FORWARD;
            }
        }

        internal override string HelpText
        {
            get
            {
                // A null or empty step gives the not-configured help, so the format string never
                // shows a blank step.
                if (string.IsNullOrEmpty(StepSize))
                {
                    return Resources.IDS_ACTION_STEP_FORWARD_HELP_NOTCONFIGURED;
                }

                return string.Format(Resources.IDS_ACTION_STEP_FORWARD_HELP, StepSize);
            }
        }

        DialogResult IConfigurable.Configure(IWin32Window owner)
        {
            using (StepPropertiesForm f = new StepPropertiesForm(Resources.IDS_ACTION_STEP_FORWARD_NAME))
            {
                // The dialog is given the current step. StepSize changes only on OK, and the
                // dialog result is returned in every case.
                f.Step = StepSize;
                DialogResult res = f.ShowDialog(owner);
                if (res == DialogResult.OK)
                {
                    StepSize = f.Step;
                }
                return res;
            }
        }
    }
}
