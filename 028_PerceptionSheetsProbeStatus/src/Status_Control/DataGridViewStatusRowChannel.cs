/*
 * Labels a status grid row for one channel. The label shows the channel's physical name and name,
 * indented four spaces, and the tooltip traces mainframe, recorder and channel.
 */
using Perception.ILO.Engine;
using System;

namespace Perception.Sheets.ProbeStatus.Status_Control
{
    class DataGridViewStatusRowChannel : DataGridViewStatusRow
    {
        /// <summary>
        /// Both shorter constructors chain down to the full one, passing null for the parent and
        /// the channel.
        /// </summary>
        public DataGridViewStatusRowChannel()
            : this(null)
        {
        }

        public DataGridViewStatusRowChannel(RemoteProbeStatusControl parent)
            : this(parent, null)

        {
        }

        public DataGridViewStatusRowChannel(RemoteProbeStatusControl parent, CtrlChannel channel)
            : base(parent)
        {
            // The channel is stored before UpdateChannelHeader runs, because that method reads it.
            this.m_Channel = channel;
            this.m_Type = RowType.Channel;

            UpdateChannelHeader();
        }
        protected override void UpdateChannelHeader()
        {
            // Without a channel, the header cell is left untouched.
            if (this.m_Channel != null)
            {
                String recorderName = "Unknown";
                String mainFrameName = "Unknown";

                // A missing or disposed recorder leaves both names as Unknown.
                if (this.m_Channel.Recorder != null && !this.m_Channel.Recorder.IsDisposed)
                {
                    recorderName = this.m_Channel.Recorder.PhysicalName;

                    if (this.m_Channel.Recorder.MainFrame != null)
                    {
                        mainFrameName = this.m_Channel.Recorder.MainFrame.PhysicalName;
                    }
                }

                // Four spaces nest channels under recorder rows, which use two; physical name A1
                // and name Temp give "    A1: Temp".
                HeaderCell.Value = "    " +
                    this.m_Channel.PhysicalName +
                    ": " +
                    this.m_Channel.Name;
                HeaderCell.ToolTipText = mainFrameName +
                    " - " +
                    recorderName +
                    " - " +
                    this.m_Channel.Name;
            }
        }
    }
}
