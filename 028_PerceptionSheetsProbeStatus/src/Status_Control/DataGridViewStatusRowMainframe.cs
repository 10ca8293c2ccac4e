/*
 * Labels a status grid row for one mainframe with its physical name, or with Unknown when no
 * mainframe is given.
 */
using Perception.ILO.Engine;
using System;

namespace Perception.Sheets.ProbeStatus.Status_Control
{
    class DataGridViewStatusRowMainframe : DataGridViewStatusRow
    {
        public DataGridViewStatusRowMainframe()
            : this(null)
        {
        }

        public DataGridViewStatusRowMainframe(RemoteProbeStatusControl parent)
            : this(parent, null)

        {
        }

        public DataGridViewStatusRowMainframe(RemoteProbeStatusControl parent, CtrlMainFrame mainFrame)
            : base(parent)
        {
            String mainFrameName = "Unknown";

            if (mainFrame != null)
            {
                mainFrameName = mainFrame.PhysicalName;
            }

            this.m_Type = RowType.Mainframe;
            // Mainframe headers carry no indent, as the top level above recorder and channel rows;
            // the tooltip is the bare name as well.
            HeaderCell.Value = mainFrameName;
            HeaderCell.ToolTipText = mainFrameName;
        }
    }
}
