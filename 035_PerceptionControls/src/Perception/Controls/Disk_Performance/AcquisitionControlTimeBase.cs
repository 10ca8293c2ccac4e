namespace Perception.Controls.Disk_Performance
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Forms;
    using Perception.AcquisitionControls;
    using Perception.Controls.Aquisition_Control.Controls;
    using Perception.ILO.Engine;

    /// <summary>
    /// The acquisition control pane of a group: its acquisition keys, its sample rate and
    /// whether it stores, and how full the disk it records to is.
    /// </summary>
    public class AcquisitionControlTimeBase : UserControl
    {
        private readonly AcquisitionUserControl m_Keys = new AcquisitionUserControl();
        private readonly Label m_Info = new Label();
        private readonly GroupDiskUsageProgressBar m_Disk = new GroupDiskUsageProgressBar();
        private CtrlGroup m_Group;

        public AcquisitionControlTimeBase()
        {
            m_Keys.Dock = DockStyle.Top;
            m_Info.Dock = DockStyle.Top;
            m_Info.Height = 20;
            m_Disk.Dock = DockStyle.Top;
            m_Disk.Height = 18;
            m_Disk.BackgroundText = "-";
            Controls.Add(m_Disk);
            Controls.Add(m_Info);
            Controls.Add(m_Keys);
            ShowInfo();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CtrlGroup Group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null)
                {
                    m_Group.StorageActiveChanged -= Group_StorageActiveChanged;
                    m_Group.TimebaseSettingsChanged -= Group_TimebaseSettingsChanged;
                    m_Group.AcquisitionStateChanged -= Group_AcquisitionStateChanged;
                }
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.StorageActiveChanged += Group_StorageActiveChanged;
                    m_Group.TimebaseSettingsChanged += Group_TimebaseSettingsChanged;
                    m_Group.AcquisitionStateChanged += Group_AcquisitionStateChanged;
                }
                m_Keys.Group = value;
                m_Disk.SetGroup(value);
                ShowInfo();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Group = null;
            base.Dispose(disposing);
        }

        private void Group_StorageActiveChanged(object sender, bool newVal)
        {
            ShowInfoOnUI();
        }

        private void Group_AcquisitionStateChanged(object sender, int running, int oneShot, int stopping, int paused, int idle)
        {
            ShowInfoOnUI();
        }

        private void Group_TimebaseSettingsChanged(object sender, CtrlRecorderTimebaseSettingItem mask, double highFrequency, double lowFrequency, double continuousSamplingFrequency)
        {
            ShowInfoOnUI();
        }

        private void ShowInfoOnUI()
        {
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke(new Action(ShowInfo));
            else
                ShowInfo();
        }

        private void ShowInfo()
        {
            if (m_Group == null)
            {
                m_Info.Text = string.Empty;
                return;
            }
            m_Info.Text = string.Format(CultureInfo.CurrentCulture, "{0}: {1:#,0.###} S/s{2}", m_Group.Name, m_Group.HighSamplingFrequency, m_Group.StorageActive ? ", storing" : string.Empty);
        }
    }
}
