/*
 * Form that lists display names in a drop-down and holds the display whose layout the
 * restore-layout action will capture. Configure fills the list with SetDisplays, then sets
 * CurrentDisplay, and reads CurrentDisplay back after OK.
 */
using Perception.Common.Helpers;
using Perception.Components;
using Perception.UserKeys.Properties;
using System.Collections.Generic;

namespace Perception.UserKeys.Scripting
{
    internal partial class DisplayRestoreLayoutScriptActionDialog : System.Windows.Forms.Form
    {
        internal DisplayRestoreLayoutScriptActionDialog(string actionName)
        {
            InitializeComponent();

            lblActionDescription.BorderColor = Common.Helpers.ColorHelper.SELDAVIK_MACHINE_BLUE;
            lblActionDescription.ForeColor = Common.Helpers.ColorHelper.SELDAVIK_DARK_BLUE;

            this.Text = string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);
        }

        public Display CurrentDisplay
        {
            get
            {
                return _currentDisplay;
            }
            // A null value clears the stored display but leaves the combo box text as it was.
            set
            {
                _currentDisplay = value;
                if (_currentDisplay != null)
                {
                    this.cbxDisplayName.Text = _currentDisplay.UserName;
                }
            }
        }

        /// <summary>
        /// Names are appended in the given order. Earlier items are kept, and duplicates are not
        /// removed.
        /// </summary>
        public void SetDisplays(List<string> displayNames)
        {
            foreach(var displayName in displayNames)
            {
                this.cbxDisplayName.Items.Add(displayName);
            }
        }

        internal string SelectedDisplay
        {
            get
            {
                // Null when nothing is selected.
                return this.cbxDisplayName.SelectedItem as string;
            }
            set
            {
                this.cbxDisplayName.SelectedItem = value;
            }
        }
    }
}
