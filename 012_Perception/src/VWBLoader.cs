using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Perception.Dialogs;
using Perception.ILO.Engine;
using Perception.PNRF.Settings;
using Perception.XmlTools.Enumerations;

namespace Perception
{
    /// <summary>
    /// Reads the acquisition part of a workbench: it hands back the engine-settings stream of the
    /// settings stored in the file, and settles which mainframe of this system stands in for each
    /// stored mainframe that is not configured here (the user picks one when a dialog may be
    /// shown; cancelling the pick cancels the load).
    /// </summary>
    internal class VWBLoader
    {
        public Stream LoadVWB(IReadOnlyList<ISettingsInfo> settings, bool showDialog, XmlTools.Logger logger, out bool cancelRequested,
                              out IReadOnlyList<Tuple<string, string>> replacedMainframes)
        {
            cancelRequested = false;
            List<Tuple<string, string>> replaced = new List<Tuple<string, string>>();
            replacedMainframes = replaced;
            Stream engineSettings = null;

            CfgMainFrames configured = GlobalManager.Instance.AcquisitionSystem.Configuration;
            foreach (ISettingsInfo setting in settings)
            {
                if (setting.SettingsType == SettingsInfoType.Engine)
                {
                    engineSettings = PNRFSettingsProvider.StreamFromSettings(setting);
                    continue;
                }

                string stored = setting.MainframeNames.Count > 0 ? setting.MainframeNames[0] : null;
                if (string.IsNullOrEmpty(stored) || configured == null || configured[stored] != null || !showDialog)
                {
                    continue;
                }

                using (MainframeSelectionDialog dialog = new MainframeSelectionDialog())
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        cancelRequested = true;
                        break;
                    }

                    CfgMainFrame[] selected = dialog.SelectedMainFrames;
                    if (selected != null && selected.Length > 0)
                    {
                        replaced.Add(Tuple.Create(stored, selected[0].Name));
                        logger?.AddEntry(EntryType.Warning, stored + " -> " + selected[0].Name, stored + " -> " + selected[0].Name, "AcquisitionSystem");
                    }
                }
            }

            // The caller closes the stream after a cancel, so a cancel always hands one back.
            return cancelRequested && engineSettings == null ? new MemoryStream() : engineSettings;
        }
    }
}
