/*
 * Labels a status grid row for one recorder, indenting its physical name and giving a "mainframe -
 * recorder" tooltip.
 */
using Perception.ILO.Engine;
using System;

namespace Perception.Sheets.ProbeStatus.Status_Control
{
    class DataGridViewStatusRowRecorder : DataGridViewStatusRow
    {
        /// <summary>
        /// The parameterless and parent-only constructors pass null for the recorder, so both names
        /// stay Unknown.
        /// </summary>
        public DataGridViewStatusRowRecorder()
            : this(null)
        {
        }

        public DataGridViewStatusRowRecorder(RemoteProbeStatusControl parent)
            : this(parent, null)

        {
        }

        public DataGridViewStatusRowRecorder(RemoteProbeStatusControl parent, CtrlRecorder recorder)
            : base(parent)
        {
            String mainFrameName = "Unknown";
            String recorderName = "Unknown";

            // A recorder with a null MainFrame keeps the unknown mainframe name.
            if (recorder != null)
            {
                recorderName = recorder.PhysicalName;
                if (recorder.MainFrame != null)
                    mainFrameName = recorder.MainFrame.PhysicalName;
            }

            this.m_Type = RowType.Recorder;
            // Two spaces place recorders between unindented mainframes and four-space channels;
            // recorder R1 on mainframe M1 gives the tooltip "M1 - R1".
            HeaderCell.Value = "  " + recorderName;
            HeaderCell.ToolTipText = mainFrameName + " - " + recorderName;
        }

    }
}
