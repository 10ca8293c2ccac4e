namespace Perception.Controls.Disk_Performance
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;
    using Perception.ILO.Engine;

    /// <summary>
    /// The storage performance pane: each drive with its free space and measured write speed,
    /// and a button that measures the selected drive.
    /// </summary>
    public class StoragePerformanceControl : UserControl
    {
        private readonly ListView m_List = new ListView();
        private readonly Button m_Test = new Button();

        public StoragePerformanceControl()
        {
            m_List.Dock = DockStyle.Fill;
            m_List.View = View.Details;
            m_List.FullRowSelect = true;
            m_List.HideSelection = false;
            m_List.MultiSelect = false;
            m_List.Columns.Add("Drive", 120);
            m_List.Columns.Add("Free", 90, HorizontalAlignment.Right);
            m_List.Columns.Add("Write speed", 110, HorizontalAlignment.Right);
            m_List.SelectedIndexChanged += (s, e) => m_Test.Enabled = m_List.SelectedItems.Count == 1;

            m_Test.Text = "Test";
            m_Test.Dock = DockStyle.Bottom;
            m_Test.Enabled = false;
            m_Test.Click += Test_Click;

            Controls.Add(m_List);
            Controls.Add(m_Test);
            StorageDeviceProvider.Instance.StorageDevicePerformanceChanged += Provider_StorageDevicePerformanceChanged;
            Fill();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                StorageDeviceProvider.Instance.StorageDevicePerformanceChanged -= Provider_StorageDevicePerformanceChanged;
            base.Dispose(disposing);
        }

        private void Provider_StorageDevicePerformanceChanged()
        {
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke(new Action(Fill));
            else
                Fill();
        }

        private void Test_Click(object sender, EventArgs e)
        {
            if (m_List.SelectedItems.Count != 1 || !(m_List.SelectedItems[0].Tag is StorageDevice device))
                return;
            Cursor = Cursors.WaitCursor;
            try
            {
                device.DoPerformanceTest(TestFolder(device));
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// The recording location when it lies on the drive, else the temporary folder when that
        /// does, else the drive's root.
        /// </summary>
        private static string TestFolder(StorageDevice device)
        {
            StorageDeviceProvider provider = StorageDeviceProvider.Instance;
            string location = RecordingManagerFactory.Create().RemoteStorageLocation;
            if (provider.GetStorageDevice(location) == device)
                return location;
            string temp = Path.GetTempPath();
            return provider.GetStorageDevice(temp) == device ? temp : device.RootDirectory;
        }

        private void Fill()
        {
            m_List.BeginUpdate();
            m_List.Items.Clear();
            foreach (StorageDevice device in StorageDeviceProvider.Instance.StorageDevices)
            {
                string free = string.Empty;
                try
                {
                    DriveInfo drive = new DriveInfo(device.RootDirectory);
                    if (drive.IsReady)
                        free = string.Format(CultureInfo.CurrentCulture, "{0:0.0} GB", drive.AvailableFreeSpace / 1073741824.0);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
                {
                    free = "-";
                }
                string speed = double.IsNaN(device.Performance) ? "-" : string.Format(CultureInfo.CurrentCulture, "{0:0.0} MB/s", device.Performance);
                ListViewItem item = new ListViewItem(new[] { device.RootDirectory, free, speed }) { Tag = device };
                m_List.Items.Add(item);
            }
            m_List.EndUpdate();
        }
    }
}
