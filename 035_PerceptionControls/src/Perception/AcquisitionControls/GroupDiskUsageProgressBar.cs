namespace Perception.AcquisitionControls
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;
    using Perception.ILO.Engine;

    /// <summary>
    /// A bar that shows how full the disk is that a group records to (the recording manager's
    /// storage location), as a percentage between Minimum and Maximum. The percentage is read
    /// when the group is set, when its storage starts or stops, and every two seconds while it
    /// stores. The bar is drawn in ProgressColor (as a gradient when Gradient is set) with the
    /// percentage, or BackgroundText when there is no drive to measure.
    /// </summary>
    public class GroupDiskUsageProgressBar : Control
    {
        private readonly Timer m_Timer = new Timer();
        private CtrlGroup m_Group;
        private double m_Minimum;
        private double m_Maximum = 100;
        private double m_Value;
        private bool m_HasDrive;
        private string m_BackgroundText = string.Empty;
        private Color m_ProgressColor = Color.DeepSkyBlue;
        private bool m_Gradient = true;

        public GroupDiskUsageProgressBar()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            m_Timer.Interval = 2000;
            m_Timer.Tick += (s, e) => Measure();
        }

        public double Minimum { get { return m_Minimum; } set { m_Minimum = value; Invalidate(); } }
        public double Maximum { get { return m_Maximum; } set { m_Maximum = value; Invalidate(); } }

        public double Value
        {
            get { return m_Value; }
            set { m_Value = Math.Max(m_Minimum, Math.Min(m_Maximum, value)); Invalidate(); }
        }

        /// <summary>
        /// Shown while no drive can be measured.
        /// </summary>
        public string BackgroundText { get { return m_BackgroundText; } set { m_BackgroundText = value ?? string.Empty; Invalidate(); } }
        public Color ProgressColor { get { return m_ProgressColor; } set { m_ProgressColor = value; Invalidate(); } }
        public bool Gradient { get { return m_Gradient; } set { m_Gradient = value; Invalidate(); } }

        /// <summary>
        /// Follows this group (null: none).
        /// </summary>
        public void SetGroup(CtrlGroup group)
        {
            if (m_Group != null)
                m_Group.StorageActiveChanged -= Group_StorageActiveChanged;
            m_Group = group;
            if (m_Group != null)
                m_Group.StorageActiveChanged += Group_StorageActiveChanged;
            UpdateTimer();
            Measure();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SetGroup(null);
                m_Timer.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle client = ClientRectangle;
            g.Clear(BackColor);
            double range = m_Maximum - m_Minimum;
            int width = range <= 0 || !m_HasDrive ? 0 : (int)((client.Width - 2) * (m_Value - m_Minimum) / range);
            if (width > 0)
            {
                Rectangle bar = new Rectangle(1, 1, width, client.Height - 2);
                using (Brush brush = m_Gradient
                    ? (Brush)new LinearGradientBrush(bar, ControlPaint.Light(m_ProgressColor), m_ProgressColor, LinearGradientMode.Vertical)
                    : new SolidBrush(m_ProgressColor))
                {
                    g.FillRectangle(brush, bar);
                }
            }
            ControlPaint.DrawBorder(g, client, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            string text = m_HasDrive ? string.Format(CultureInfo.CurrentCulture, "{0:0} %", m_Value) : m_BackgroundText;
            TextRenderer.DrawText(g, text, Font, client, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }

        private void Group_StorageActiveChanged(object sender, bool newVal)
        {
            if (IsHandleCreated)
                BeginInvoke(new Action(() => { UpdateTimer(); Measure(); }));
        }

        private void UpdateTimer()
        {
            m_Timer.Enabled = m_Group != null && m_Group.StorageActive;
        }

        /// <summary>
        /// Reads the used share of the drive behind the storage location.
        /// </summary>
        private void Measure()
        {
            m_HasDrive = false;
            if (m_Group != null)
            {
                try
                {
                    string location = RecordingManagerFactory.Create().RemoteStorageLocation;
                    if (!string.IsNullOrEmpty(location))
                    {
                        DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(location)));
                        if (drive.IsReady && drive.TotalSize > 0)
                        {
                            m_HasDrive = true;
                            Value = m_Minimum + (m_Maximum - m_Minimum) * (drive.TotalSize - drive.TotalFreeSpace) / drive.TotalSize;
                        }
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is ArgumentException || ex is UnauthorizedAccessException)
                {
                    m_HasDrive = false;
                }
            }
            Invalidate();
        }
    }
}
