namespace Perception
{
    #region Using Directives

    using Perception.ILO.Engine;
    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Resolves channel names against the recorders of the acquisition system's all-group.
    /// </summary>
    internal class ChannelSpanHelper
    {
        /// <summary>
        /// Gets the unit of the channels.
        /// </summary>
        /// <param name="channelNames">
        /// Names of the channels to query. The names can be delimited by
        /// semicolons and in different formats (RecorderName.ChannelName or MainframeName.RecorderName.ChannelName).
        /// </param>
        /// <returns>
        /// The unit of the first channel which was found with
        /// the given name, otherwise an empty string.
        /// </returns>
        internal static string GetUnits(string channelNames)
        {
            CtrlGroup group = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll;
            try
            {
                if (group.Recorders.Count < 1)
                {
                    return "";
                }

                // The first name that resolves supplies the units; names that do not resolve are
                // skipped.
                string[] names = channelNames.Split(';');
                foreach (string channelName in names)
                {
                    CtrlChannel controllerChannel = GetChannel(channelName, group);
                    if (controllerChannel != null)
                    {
                        return controllerChannel.ScalingUnits;
                    }
                }
            }
            finally
            {
                group = null;
            }
            return "";
        }

        /// <summary>
        /// Gets the controller channel based on the name of the channel.
        /// </summary>
        /// <param name="aChannelName">
        /// THe name of the channel.
        /// </param>
        /// <param name="groupAll">
        /// The controller group which should be used to get the controller channel.
        /// </param>
        /// <returns>The controller channel object filled with the data of the found channel.</returns>
        internal static CtrlChannel GetChannel(string aChannelName, CtrlGroup groupAll)
        {
            aChannelName = aChannelName.Trim();
            string cChannelToFind = aChannelName.Trim();
            string cRecorderName = string.Empty;
            string cMainframeName = string.Empty;

            // A name that starts with '.' or splits into other than 2 or 3 parts is looked up
            // whole as a channel name. "RecA.Ch A01" fixes the recorder only; "MF1.RecA.Ch A01"
            // fixes the mainframe, recorder and channel.
            if (cChannelToFind.IndexOf('.') > 0)
            {
                string[] fullyQualifiedChannelNameParts = cChannelToFind.Split('.');
                if (fullyQualifiedChannelNameParts.Length == 2)
                {
                    cRecorderName = fullyQualifiedChannelNameParts[0].Trim();
                    cChannelToFind = fullyQualifiedChannelNameParts[1].Trim();
                }
                else if (fullyQualifiedChannelNameParts.Length == 3)
                {
                    cMainframeName = fullyQualifiedChannelNameParts[0].Trim();
                    cRecorderName = fullyQualifiedChannelNameParts[1].Trim();
                    cChannelToFind = fullyQualifiedChannelNameParts[2].Trim();
                }
            }

            // Recorders and channels are indexed from 1 to Count inclusive. The first match in
            // recorder order wins, so a bare channel name that exists on several recorders
            // resolves to the first one.
            for (int i = 1; i <= groupAll.Recorders.Count; i++)
            {
                CtrlRecorder recorder = (CtrlRecorder)groupAll.Recorders[i];
                for (int j = 1; j <= recorder.Channels.Count; j++)
                {
                    if (IsMainframeOK(recorder.MainFrame.Name, cMainframeName) &&
                        IsRecorderOK(recorder.Name, cRecorderName) &&
                        IsChannelNameOK(recorder.Channels[j].Name, cChannelToFind))
                    {
                        return recorder.Channels[j];
                    }
                }
            }
            return null;
        }

        private static bool IsChannelNameOK(string name, string channelName)
        {
            // All parts compare case-insensitively with the invariant culture.
            return name.Equals(channelName, StringComparison.InvariantCultureIgnoreCase);
        }
        
        private static bool IsMainframeOK(string name, string mainframeName)
        {
            // An empty part means any mainframe or recorder matches.
            if (string.IsNullOrEmpty(mainframeName))
            {
                return true;
            }
            return name.Equals(mainframeName, StringComparison.InvariantCultureIgnoreCase);
        }

        private static bool IsRecorderOK(string name, string recorderName)
        {
            if (string.IsNullOrEmpty(recorderName))
            {
                return true;
            }
            return name.Equals(recorderName, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Gets all available channel names.
        /// </summary>
        /// <returns>
        /// All channel names as array.
        /// </returns>
        internal static string[] GetChannelNames()
        {
            CtrlGroup group = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll;

            List<string> names = new List<string>();
            try
            {
                if (group.Recorders.Count < 1)
                {
                    // Returns null rather than an empty array; callers test for null.
                    return null;
                }

                for (int j = 1; j <= group.Recorders.Count; j++)
                {
                    CtrlRecorder recorder = (CtrlRecorder)group.Recorders[j];
                    for (int i = 1; i <= recorder.Channels.Count; i++)
                    {
                        // Every name has exactly three parts, "mainframe.recorder.channel", which
                        // the selection dialog's GetChannelName relies on.
                        names.Add(string.Format("{0}.{1}.{2}",
                            recorder.MainFrame.Name, recorder.Name, recorder.Channels[i].Name));
                    }
                }
            }
            finally
            {
                group = null;
            }
            // Also null when recorders exist but none has channels.
            if (names.Count < 1)
            {
                return null;
            }
            return names.ToArray();
        }
    }
}
