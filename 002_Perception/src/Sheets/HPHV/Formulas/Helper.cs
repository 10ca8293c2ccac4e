/*
 * Collects static utilities for the HPHV sheet: reading values from the data source manager's
 * pool, locating display panes and adding traces, building file paths under a shared "HPHV"
 * folder, testing whether a recorder has anything enabled, and moving focus with a simulated TAB
 * key. The methods keep no state and obtain what they need on each call.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Principal;
using Perception.Core.FileSystem;
using Perception.Interfaces;
using Perception.CSI.Support;
using Perception.ILO;
using Perception.ILO.Engine;

namespace Perception.Sheets.HPHV.Formulas
{
    internal class Helper
    {
        #region Methods

        public static string GetCompanyName()
        {
            RecordingInterface.IDataSrc src;
            // An empty result means the pool entry is absent, has no usable data source, or holds
            // an empty value.
            if (GetDataSourceFromDSManager("Active.Information.Company", out src))
                return src.Value.ToString();
            return string.Empty;
        }
        public static string GetUserName()
        {
            RecordingInterface.IDataSrc src;
            if (GetDataSourceFromDSManager("Active.Information.UserName", out src))
                return src.Value.ToString();
            return string.Empty;
        }
        /// <summary>
        /// A new DataManagerClass is created on each call; the entry is checked with EntryExists
        /// before indexing, and false is returned with dsTmp null when its data source is not an
        /// IDataSrc.
        /// </summary>
        public static bool GetDataSourceFromDSManager(string strPEName, out RecordingInterface.IDataSrc dsTmp)
        {
            dsTmp = null;
            if (string.IsNullOrEmpty(strPEName))
                return false;
            DataSrcManager.DataManager dm = new DataSrcManager.DataManagerClass();
            if (dm == null)
                return false;
            if (!dm.PoolEntries.EntryExists(strPEName))
                return false;
            dsTmp = ((DataSrcManager.PoolEntry)dm.PoolEntries[strPEName]).DataSource as RecordingInterface.IDataSrc;
            if (dsTmp == null)
                return false;
            return true;
        }
        public static int DisplayLastPaneLastPage(PerceptionDisplay display)
        {
            // The page collection is indexed by its own count to reach the last page, which
            // implies indexing starts at 1; the result is that page's pane count.
            int totalPages = display.pDisplay.TimeDisplay.CtlLayout.Pages.Count;
            return display.pDisplay.TimeDisplay.CtlLayout.Pages[totalPages].Panes.Count;
        }
		
        public static TimeView.DTrace AddTraceToPane(TimeView.DPane pane, string DataSourceName, bool showZeroLine = true)
        {
            TimeView.DTrace trace;
            // AddDataSource hands the trace back through its out parameter; the zero-line setting
            // is applied only when a trace came back, and null is returned otherwise.
            pane.Traces.AddDataSource(out trace, DataSourceName);
            if(trace != null)
            {
                trace.TraceProp.ShowZeroLine = showZeroLine;
            }
            return trace;
        }

        /// <summary>
        /// Id 1 maps to "DefaultUserKey.UserKeys" and any other id has its number appended, so id 3
        /// gives "DefaultUserKey3.UserKeys"; an empty string means the folder could not be created.
        /// </summary>
        public static string GetTempUserkeyConfigFileName(int id)
        {
            string path = System.IO.Path.Combine(Folders.CommonApplicationData, "HPHV");
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
            if (id == 1)
                return System.IO.Path.Combine(path, "DefaultUserKey.UserKeys");
            return System.IO.Path.Combine(path, string.Format("DefaultUserKey{0}.UserKeys", id));
        }
        public static string GetTempTableConfigFileName()
        {
            string path = System.IO.Path.Combine(Folders.CommonApplicationData, "HPHV");
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
            return System.IO.Path.Combine(path, "DefaultTable.Table");
        }

        /// <summary>
        /// A recorder counts as enabled only when its own Enabled flag is set and at least one
        /// channel, event bit or timer/counter channel is enabled; the checks stop at the first
        /// enabled item found.
        /// </summary>
        public static bool IsRecorderEnabled(CtrlRecorder recorder)
        {
            if (recorder == null)
                return false;

            if (!recorder.Enabled)
                return false;

            CtrlChannels channels = recorder.Channels;
            if (channels != null)
            {
                foreach (CtrlChannel channel in channels)
                {
                    if (channel.Enabled)
                        return true;
                }
            }

            CtrlEventChannels eventChannels = recorder.EventChannels;
            if (eventChannels != null)
            {
                foreach (CtrlEventChannel eventChannel in eventChannels)
                {
                    foreach (CtrlEventBit eventBit in eventChannel.EventBits)
                    {
                        if (eventBit.Enabled)
                            return true;
                    }
                }
            }

            CtrlTimerCounterChannels tmrCounterChannels = recorder.TimerCounterChannels;
            if (tmrCounterChannels != null)
            {
                foreach (CtrlTimerCounterChannel timerCounterChannel in tmrCounterChannels)
                {
                    if (timerCounterChannel.Enabled)
                        return true;
                }
            }

            return false;
        }

        // Forces input focus to be shifted elsewhere by simulating a TAB key press.
        // Used to work around a bug where a textbox does not recognize it needs updating until it loses focus.
        public static class EnterKeyHandler
        {
            /// <summary>
            /// keybd_event injects a keyboard event; FakeTab sends virtual key 0x09 with flags 0,
            /// which is a key-down event.
            /// </summary>
            [DllImport("user32.dll", EntryPoint = "keybd_event")]
            static extern bool Keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

            public static void FakeTab()
            {
                Keybd_event(0x09, 0x8F, 0, 0);
            }
        }

        #endregion
    }
}
