namespace Perception.Components
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;
    using AxTimeDisplayLib;
    using DataSrcManager;
    using Perception.Interfaces.DisplayLink;
    using TimeDisplayLib;
    using TimeView;

    /// <summary>
    /// The time display component of a sheet: the display control (AxTimeDisplay) with its name
    /// above it. Its COM object (ComInterface) holds the layout of pages, panes and traces.
    /// </summary>
    public class Display : UserControl, IDisplay, IDisplayEx, IComComponent, IOfficeDisplay, IOfficeMetaFile, IOfficeObject,
        IComponentAcquisitionState, IRestrictions, IRestrictionsID_Callback_Setter, IDisplayLinkSource
    {
        private static string s_ConversionSetup = string.Empty;

        private readonly AxTimeDisplay m_TimeDisplay;
        private readonly Label m_Header;
        private string m_UserName;
        private DTrace m_ActiveTrace;

        public Display()
            : this("Display", true)
        {
        }

        /// <summary>
        /// A display named userName; an invisible one serves as a settings holder.
        /// </summary>
        public Display(string userName, bool visible)
        {
            m_TimeDisplay = new AxTimeDisplay { Dock = DockStyle.Fill };
            m_Header = new Label { Dock = DockStyle.Top, Height = 18, AutoSize = false };
            Controls.Add(m_TimeDisplay);
            Controls.Add(m_Header);
            Visible = visible;
            UserName = userName;
            Ocx.Layout.Changed += Layout_Changed;
            m_TimeDisplay.GotFocus += (s, e) => Enter?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The settings of all displays: the user and default display setups (UserDisplaySetup,
        /// DefaultDisplaySetup) and unit conversion setups.
        /// </summary>
        public ApplicationSettingsBase Settings
        {
            get { return DisplaySettingsStore.Instance; }
        }

        /// <summary>
        /// The unit conversions all displays use, as text.
        /// </summary>
        public static string GetDisplayConversionSetup()
        {
            return s_ConversionSetup;
        }

        /// <summary>
        /// Null or empty leaves the conversions as they are.
        /// </summary>
        public static void SetDisplayConversionSetup(string setup)
        {
            if (!string.IsNullOrEmpty(setup))
            {
                s_ConversionSetup = setup;
            }
        }

        public AxTimeDisplay TimeDisplay
        {
            get { return m_TimeDisplay; }
        }

        public object ComInterface
        {
            get { return m_TimeDisplay.GetOcx(); }
        }

        private TimeDisplayClass Ocx
        {
            get { return (TimeDisplayClass)m_TimeDisplay.GetOcx(); }
        }

        public AcquisitionView AcquisitionView { get; set; }

        public ReviewModeType ReviewType
        {
            get { return m_TimeDisplay.ReviewType; }
            set { m_TimeDisplay.ReviewType = value; }
        }

        public bool ShowHeader
        {
            get { return m_Header.Visible; }
            set { m_Header.Visible = value; }
        }

        public bool SingleView
        {
            get { return Ocx.SingleView; }
            set { Ocx.SingleView = value; }
        }

        public bool CursorWindowShowing { get; set; }

        public bool StatisticsWindowShowing { get; set; }

        public bool AutoExpandOnRecordingFinished { get; set; }

        public bool AutoScaleYAxisOnRecordingFinished { get; set; }

        public RestrictionsType Restrictions { get; set; }

        public IRestrictionsID_Callback RestrictionsID_Callback { get; set; }

        /// <summary>
        /// The newest live time: the display's span ends there.
        /// </summary>
        public double TimeLive
        {
            set
            {
                ITimeController time = m_TimeDisplay.TimeController;
                double span = time.EndTime - time.StartTime;
                time.SetTime(value - span, value);
            }
        }

        /// <summary>
        /// Raised when another trace becomes the active one.
        /// </summary>
        public event EventHandler ActiveTraceChanged;

        /// <summary>
        /// The factory look of a display on that platform: the embedded mainframe screen shows one
        /// view without header and side windows.
        /// </summary>
        public void SetDefaults(Perception.Common.PlatformType platform)
        {
            bool compact = platform != Perception.Common.PlatformType.PC;
            ShowHeader = !compact;
            SingleView = compact;
            CursorWindowShowing = !compact;
            StatisticsWindowShowing = false;
            Ocx.ShowPageSelect = !compact;
        }

        /// <summary>
        /// The zoom views the display offers.
        /// </summary>
        public void SetZoomStyle(ZoomModeType mode)
        {
            Ocx.ZoomMode = mode;
        }

        /// <summary>
        /// Adds a trace of each data source to the active pane (a first page and pane are made
        /// when the display has none).
        /// </summary>
        public void AddDataSources(string[] dataSourceNames)
        {
            if (dataSourceNames == null)
            {
                return;
            }

            DPane pane = ActivePane(null);
            foreach (string name in dataSourceNames)
            {
                DTrace trace;
                pane.Traces.AddDataSource(out trace, name);
            }
        }

        /// <summary>
        /// Shows each recording on a page of its own, the reference recording first, a trace for each
        /// of the recording's channels in the data pool ("name.channel"). A display keeps no
        /// layouts of recordings, so asking for them sets ShowDisplaySetupWarning.
        /// </summary>
        public bool LoadRecordings(List<string> FileNames, string ReferenceName, bool UseRecordingLayout, ref bool ShowDisplaySetupWarning)
        {
            if (FileNames == null)
            {
                return false;
            }

            var ordered = new List<string>(FileNames);
            int reference = ordered.FindIndex(f => string.Equals(Path.GetFileNameWithoutExtension(f), ReferenceName, StringComparison.OrdinalIgnoreCase));
            if (reference > 0)
            {
                ordered.Insert(0, ordered[reference]);
                ordered.RemoveAt(reference + 1);
            }

            bool loaded = false;
            foreach (string file in ordered)
            {
                if (!File.Exists(file))
                {
                    continue;
                }

                string name = Path.GetFileNameWithoutExtension(file);
                DPage page = Ocx.Layout.Pages.AddPage();
                page.Name = name;
                Array channels;
                new DataManagerClass().PoolEntries.GetNames(name + ".*", PoolEntryType.Invalid, out channels);
                foreach (string channel in channels)
                {
                    DTrace trace;
                    ActivePane(page).Traces.AddDataSource(out trace, channel);
                }
                loaded = true;
            }

            ShowDisplaySetupWarning |= loaded && UseRecordingLayout;
            return loaded;
        }

        public void SetAcquisitionState(int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            Ocx.AcquisitionState = Running + OneShot + Stopping + Paused > 0 ? AcquisitionState.Online : AcquisitionState.Offline;
        }

        #region Printing and reports

        public IDisplaySettings GetDefaultDisplaySettings()
        {
            return new DisplayPrintSettings(ShowHeader, CursorWindowShowing, StatisticsWindowShowing);
        }

        public void SetPrintDisplaySettings(IDisplaySettings Settings)
        {
            var settings = Settings as DisplayPrintSettings;
            if (settings == null)
            {
                return;
            }

            ShowHeader = settings.ShowHeader;
            CursorWindowShowing = settings.CursorWindowShowing;
            StatisticsWindowShowing = settings.StatisticsWindowShowing;
        }

        public SizeF SizeInMM
        {
            get
            {
                using (Graphics g = CreateGraphics())
                {
                    return new SizeF(Width * 25.4f / g.DpiX, Height * 25.4f / g.DpiY);
                }
            }
        }

        public OfficeObjectType Type
        {
            get { return OfficeObjectType.Image; }
        }

        /// <summary>
        /// Draws the display as a picture into the metafile; ImageRectangle is in millimetres.
        /// </summary>
        public bool RenderMetafile(RectangleF ImageRectangle, Metafile metafile)
        {
            if (metafile == null || Width <= 0 || Height <= 0)
            {
                return false;
            }

            using (var bitmap = new Bitmap(Width, Height))
            using (Graphics g = Graphics.FromImage(metafile))
            {
                DrawToBitmap(bitmap, new Rectangle(0, 0, Width, Height));
                g.PageUnit = GraphicsUnit.Millimeter;
                g.DrawImage(bitmap, ImageRectangle);
            }
            return true;
        }

        #endregion

        #region ISheetComponent

        public string UserName
        {
            get { return m_UserName; }
            set
            {
                if (m_UserName == value)
                {
                    return;
                }

                m_UserName = value;
                Ocx.UserName = value;
                m_Header.Text = value;
                UserNameChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        string IDisplayLinkSource.Name
        {
            get { return m_UserName; }
        }

        public event EventHandler UserNameChanged;

        public new event EventHandler Enter;

#pragma warning disable 67 // raised by the sheets that host a display
        public event EventHandler DeleteRequested;

        public event EventHandler ToolItemsUpdated;

        public event EventHandler RebuildDynamicMenuRequested;
#pragma warning restore 67

        public bool IsActive { get; set; }

        public bool ComponentVisible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        public ToolStripItem[] GetDynamicMenu()
        {
            return new ToolStripItem[0];
        }

        public ToolStripItem[] GetDynamicToolBar()
        {
            return new ToolStripItem[0];
        }

        public void UpdateDynamicMenuStatus()
        {
        }

        public void UpdateDynamicToolBarStatus()
        {
        }

        public void PostLoad()
        {
        }

        #endregion

        /// <summary>
        /// The active pane of page (of the active page when null), made when there is none.
        /// </summary>
        private DPane ActivePane(DPage page)
        {
            page = page ?? Ocx.Layout.ActivePage ?? Ocx.Layout.Pages.AddPage();
            return page.Panes.ActivePane ?? page.Panes.AddPane();
        }

        private void Layout_Changed(object origin, LayoutEventSourceType source, LayoutEventChangedType changed, object param1, object param2, EventChangedMask mask)
        {
            DTrace active = Ocx.Layout.ActiveTrace;
            if (!ReferenceEquals(active, m_ActiveTrace))
            {
                m_ActiveTrace = active;
                ActiveTraceChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
