/*
 * Holds a pending key configuration string for the Perception keys settings page and, on Apply,
 * saves it and loads it into the live key group. The page control is given this instance. Default
 * only resets the pending string to the built-in default, so nothing changes in the running
 * application until Apply. Apply looks through the open workbooks for the Perception keys dock
 * control and mutes its events while the group's keys are swapped.
 */
using System.Windows.Forms;
using Perception.DXperience;
using Perception.DXperience.UserControls;
using Perception.Interfaces;
using Perception.Properties;
using Perception.Settings.Controls;

namespace Perception.Settings
{
    /// <summary>
    /// Implementation of the Settings Page 
    /// </summary>
    internal class KeysSettingsControl : ISettingsControl
    {
        PerceptionKeysSettingUserControl _control;
        /// <summary>
        /// Empty means no pending change, and Apply then does nothing.
        /// </summary>
        internal string newConfiguration = string.Empty;

        internal KeysSettingsControl()
        {
        }

        bool ISettingsControl.Apply()
        {
            if (!string.IsNullOrEmpty(newConfiguration))
            {
                Properties.Settings.Default.PreferencePerceptionKeys = newConfiguration;
                Properties.Settings.Default.Save();

                PerceptionKeysControl ctrl = GetPerceptionKeysControl();
                // Events stay blocked during the swap, and the finally block unblocks them even if
                // reading or replacing the keys throws.
                if (ctrl != null)
                    ctrl.BlockEvents = true;

                try
                {
                    IUserKeyGroup ukg = UserKeys.Helper.GetUserKeyGroupByName(global::Perception.Properties.Resources.IDS_DOCK_PERCEPTIONKEYS);
                    if (ukg != null)
                    {
                        string error;
                        // If the string can't be parsed into a group, newUkg is null and the
                        // existing keys are kept, although the string has already been saved.
                        IUserKeyGroup newUkg = UserKeys.Helper.ReadUserKeyGroupFromString(newConfiguration, out error);
                        if (newUkg != null)
                        {
                            // Removing from the last index down keeps the remaining indices valid;
                            // with three keys it removes index 2, then 1, then 0.
                            for (int i = ukg.UserKeys.Count - 1; i > -1; --i)
                                ukg.RemoveUserKey(ukg.UserKeys[i]);

                            for (int i = 0; i < newUkg.UserKeys.Count; i++)
                                ukg.AddUserKey(newUkg.UserKeys[i]);
                        }
                    }
                }
                finally
                {
                    if (ctrl != null)
                        ctrl.BlockEvents = false;
                }
            }
            return true;
        }

        private PerceptionKeysControl GetPerceptionKeysControl()
        {
            DockPanelPlus panel = GetPerceptionKeysDockPanel();
            if (panel == null)
                return null;
            Control pkCtrl = panel.Control;
            if (pkCtrl is PerceptionKeysControl)
                return pkCtrl as PerceptionKeysControl;
            return null;
        }

        private DockPanelPlus GetPerceptionKeysDockPanel()
        {
            foreach (IWorkbook w in GlobalManager.Instance.InternalWorkbench)
            {
                System.Collections.Generic.List<DockPanelPlus> lstPanels;
                if (((Workbook)w).DXperience.DockingPanes.FindPanelsByType(PaneType.PerceptionKeys, out lstPanels) && lstPanels.Count > 0)
                {
                    // Only the first matching panel of the first workbook that has one is used.
                    return lstPanels[0];
                }
            }
            return null;
        }


        UserControl ISettingsControl.CreateUserControl()
        {
            if (_control == null || _control.IsDisposed)
                _control = new PerceptionKeysSettingUserControl(this);

            return _control;
        }

        void ISettingsControl.Default()
        {
            newConfiguration = Resources.DefaultPerceptionKeys;
        }
    }
}
