/*
 * Holds the state of a spectral display that mirrors a linked time display: a page for each of its
 * pages, the active page and trace, the frame size and start time, the live flags, and the
 * colours, font and grid taken from it. Setters store the value, call the matching abstract hook
 * on the derived layout and raise change notifications for the value and for what is derived from
 * it. Changed events of the linked layout go to the page they concern or cause a full resync, and
 * the time reference's Time moves the start time. OnDeserialization completes loading by adding
 * pages, relinking the display by name and calling PostLoadAbstract.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Common;
using Perception.Components;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.EngineCommon;
using Perception.FFT;
using Perception.Interfaces;
using Perception.Interfaces.DisplayLink;
using Perception.Win32;
using TimeDisplayLib;
using TimeView;

namespace Perception.SpectralDisplay.Data.Model
{
    /// <summary>
    /// The layout of a spectral display: one page for each page of the linked time display (or
    /// pages of its own), the active page and trace, the frame (start time, size, sample rate),
    /// the live state and the display properties taken over from the linked display. The derived
    /// layout adds the spectral behaviour through the abstract members, which the base calls when
    /// the matching value changes.
    /// </summary>
    public abstract class BaseLayoutDataModel : PropertyChanged, IWPFBaselayout, ISerializable, IDeserializationCallback
    {
        /// <summary>
        /// The averaging flags the layout compares its spectral setup's averaging with: averaging
        /// switched off.
        /// </summary>
        internal static class SpectralDisplayFrameAveragingType
        {
            public const AverageMethod IS_SET_AVERAGING_OVERLAP = AverageMethod.None;
        }

        /// <summary>
        /// Keys shared by GetObjectData and the serialization constructor; a value round-trips only
        /// while both use the same key.
        /// </summary>
        private const string c_LayoutID = "LayoutID";
        private const string c_LinkedDisplay = "LinkedDisplay";
        private const string c_FrameSize = "FrameSize";
        private const string c_HorizontalDivisions = "HorizontalDivisions";
        private const string c_VerticalDivisions = "VerticalDivisions";
        private const string c_LiveBehaviour = "LiveBehaviour";
        private const string c_GridVisible = "GridVisible";
        private const string c_ShowControlBar = "ShowControlBar";
        private const string c_Pages = "Pages";
        private const string c_ActivePage = "ActivePage";

        /// <summary>
        /// The width of the value annotation of a time display page that the plots take as 1.
        /// </summary>
        private const double c_defaultYAnnoWidth = 105.0;

        /// <summary>
        /// Changed only through AddPage, RemovePage and the Clear in DisposeInternal, so every page
        /// in it has OnPageChanged hooked; callers see it through the read-only wrapper.
        /// </summary>
        private readonly ObservableCollection<IWPFBasePage> m_pages = new ObservableCollection<IWPFBasePage>();
        private readonly ReadOnlyObservableCollection<IWPFBasePage> m_readonlyPages;
        /// <summary>
        /// One shared empty collection returned while there is no active page, so Traces is never
        /// null.
        /// </summary>
        private static readonly ReadOnlyObservableCollection<IWPFBaseTrace> s_noTraces =
            new ReadOnlyObservableCollection<IWPFBaseTrace>(new ObservableCollection<IWPFBaseTrace>());

        private ITimeReference m_timeReference;
        private IWPFBasePage m_activePage;
        private ITimeDisplay m_linkedDisplayObject;

        /// <summary>
        /// The layout of the linked time display; null when not linked.
        /// </summary>
        protected DLayout m_itfLinkedDisplayLayout;

        private string m_layoutID = string.Empty;
        private string m_linkedDisplay = string.Empty;
        private int m_frameSize = 4096;
        /// <summary>
        /// NaN until a start time is set.
        /// </summary>
        private double m_startTime = double.NaN;
        private double m_displayedStartTime = double.NaN;
        private SpectralDisplayLiveBehaviour m_liveBehaviour = SpectralDisplayLiveBehaviour.Live;
        private bool m_ongoingRecording;
        private bool m_trackNewestData;
        private bool m_preventUpdates;
        private bool m_stopProcessing;
        private int m_horizontalDivisions = 10;
        private int m_verticalDivisions = 8;
        private Font m_font;
        private Color m_gridColor = Color.Gray;
        private Color m_backColor = Color.Black;
        private Color m_foreColor = Color.White;
        private bool m_gridVisible = true;
        private bool m_showControlBar = true;
        /// <summary>
        /// Ranges from 0 to 1; 1 means no page is processing.
        /// </summary>
        private double m_layoutProcessProgress = 1.0;
        /// <summary>
        /// NaN until SyncProperties reads a linked page's annotation width.
        /// </summary>
        private double m_yAnnoWidthRatio = double.NaN;
        /// <summary>
        /// Holds the loaded pages between the serialization constructor and OnDeserialization; null
        /// otherwise.
        /// </summary>
        private List<IWPFBasePage> m_reloadedPages;
        /// <summary>
        /// Index of the saved active page; -1 means none.
        /// </summary>
        private int m_reloadedActivePage = -1;

        protected BaseLayoutDataModel(ITimeReference timeReference)
        {
            // The wrapper is a live view of m_pages, so it is created once in each constructor and
            // never replaced.
            m_readonlyPages = new ReadOnlyObservableCollection<IWPFBasePage>(m_pages);
            SetTimeReference(timeReference);
        }

        protected BaseLayoutDataModel(SerializationInfo info, StreamingContext context)
        {
            m_readonlyPages = new ReadOnlyObservableCollection<IWPFBasePage>(m_pages);
            // Values are written straight into the fields, so no setter, abstract hook or
            // notification runs while loading; PostLoadAbstract is where the derived layout
            // applies them.
            m_layoutID = info.GetValue(c_LayoutID, m_layoutID);
            m_linkedDisplay = info.GetValue(c_LinkedDisplay, m_linkedDisplay);
            m_frameSize = info.GetValue(c_FrameSize, m_frameSize);
            m_horizontalDivisions = info.GetValue(c_HorizontalDivisions, m_horizontalDivisions);
            m_verticalDivisions = info.GetValue(c_VerticalDivisions, m_verticalDivisions);
            // Stored as an int, so the enum is cast both ways.
            m_liveBehaviour = (SpectralDisplayLiveBehaviour)info.GetValue(c_LiveBehaviour, (int)m_liveBehaviour);
            m_gridVisible = info.GetValue(c_GridVisible, m_gridVisible);
            m_showControlBar = info.GetValue(c_ShowControlBar, m_showControlBar);
            // The pages are completed by the serializer after this constructor; they are taken
            // over in OnDeserialization.
            m_reloadedPages = info.GetValue(c_Pages, new List<IWPFBasePage>());
            m_reloadedActivePage = info.GetValue(c_ActivePage, m_reloadedActivePage);
        }

        /// <summary>
        /// The start time, live flags, colours and font are not saved; when the display is relinked
        /// on load, the colours and font come back from it.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_LayoutID, m_layoutID);
            info.AddValue(c_LinkedDisplay, m_linkedDisplay);
            info.AddValue(c_FrameSize, m_frameSize);
            info.AddValue(c_HorizontalDivisions, m_horizontalDivisions);
            info.AddValue(c_VerticalDivisions, m_verticalDivisions);
            info.AddValue(c_LiveBehaviour, (int)m_liveBehaviour);
            info.AddValue(c_GridVisible, m_gridVisible);
            info.AddValue(c_ShowControlBar, m_showControlBar);
            info.AddValue(c_Pages, m_pages.ToList());
            // The active page is stored as its index, or -1 when there is none.
            info.AddValue(c_ActivePage, m_pages.IndexOf(m_activePage));
        }

        /// <summary>
        /// Takes over the restored pages, links the display again by its name and lets the
        /// derived layout apply what it restored.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // Null entries are skipped. AddPage makes the first restored page active, and a saved
            // index within range then replaces it: with three pages, index 2 selects the third,
            // while -1 or 5 keeps the first.
            if (m_reloadedPages != null)
            {
                foreach (var page in m_reloadedPages.Where(p => p != null))
                {
                    AddPage(page);
                }
                if (m_reloadedActivePage >= 0 && m_reloadedActivePage < m_pages.Count)
                {
                    ActivePage = m_pages[m_reloadedActivePage];
                }
                // Cleared so that a second call does not add the same pages again.
                m_reloadedPages = null;
            }
            // Linking after the pages exist lets SyncWithDisplay keep those whose LinkedPage
            // matches a page of the display and remove the rest; when no display of that name
            // exists, nothing is linked and the restored pages stay.
            SetLinkedDisplay(GetDisplay(m_linkedDisplay));
            PostLoadAbstract();
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Time reference and linked layout handlers are dropped before the pages go, so no
                // event reaches pages being disposed.
                SetTimeReference(null);
                HookLinkedLayout(null);
                UnhookAbstract();
                foreach (var page in m_pages.ToList())
                {
                    page.UnhookPropertyChanged(OnPageChanged);
                    page.Dispose();
                }
                m_pages.Clear();
            }
            base.DisposeInternal(disposing);
        }

        #region Abstracts

        /// <summary>
        /// Called by SyncWithDisplay for each linked page that has no matching page yet.
        /// </summary>
        public abstract BasePage CreatePage();

        internal abstract bool IsLicensed { get; }

        /// <summary>
        /// Called by the FrameSize setter before it compares, so the stored size is always one this
        /// method returned.
        /// </summary>
        internal abstract int MakeValidFrameSize(int value, bool roundUp = true);

        public abstract double GetPreviousStartTime();

        public abstract void SetFramePrevious();

        public abstract void SetFrameHome(double start);

        /// <summary>
        /// The last step of OnDeserialization, after the pages are added and the display is
        /// relinked.
        /// </summary>
        internal abstract void PostLoadAbstract();

        internal abstract void HookAbstract();

        internal abstract void UnhookAbstract();

        internal abstract void DataInvalidatedAbstract();

        internal abstract void DataSourceValidityChangedAbstract();

        internal abstract void SetActivePageAbstract(BasePage page);

        internal abstract void SetHorDivisionsAbstract(int newValue);

        internal abstract void SetVerDivisionsAbstract(int newValue);

        /// <summary>
        /// Called before m_startTime changes, so inside it StartTime still returns the previous
        /// value.
        /// </summary>
        internal abstract void SetStartTimeAbstract(double dStartTime);

        internal abstract void SetFrameSizeAbstract(int value);

        internal abstract void SetOngoingRecordingAbstract(bool ongoingrecording);

        internal abstract void SetTrackNewestDataAbstract(bool track);

        protected abstract void SetLinkedDisplayAbstract(ITimeDisplay newValue);

        protected abstract void SyncPropertiesAbstract(DLayout itfLinkedDisplayLayout);

        protected abstract void SyncWithDisplayAbstract(DLayout itfLinkedDisplayLayout);

        /// <summary>
        /// Called only when a layout was linked, after every page has been unsynced.
        /// </summary>
        protected abstract void UnSyncAbstract();

        protected abstract void ResetStartTimeAbstract(double dStartTime);

        /// <summary>
        /// Gets the time reference's Time and may change it before it becomes StartTime.
        /// </summary>
        protected abstract void UpdateStartTimeAbstract(ref double dStartTime);

        /// <summary>
        /// Called after a full resync caused by a new layout on the linked display.
        /// </summary>
        protected abstract void ForceResetStartTimeAbstract();

        #endregion

        #region Pages and traces

        public ReadOnlyObservableCollection<IWPFBasePage> Pages => m_readonlyPages;

        public IWPFBasePage ActivePage
        {
            get { return m_activePage; }
            set
            {
                // Pages not in the collection are ignored; null is accepted and leaves no active
                // page.
                if (m_activePage == value || (value != null && !m_pages.Contains(value)))
                {
                    return;
                }
                m_activePage = value;
                SetActivePageAbstract(value as BasePage);
                // Traces, the active trace and the sample rate all follow the active page, so each
                // gets a notification.
                NotifyPropertyChanged(nameof(ActivePage));
                NotifyPropertyChanged(nameof(ActiveTrace));
                NotifyPropertyChanged(nameof(Traces));
                NotifyPropertyChanged(nameof(SampleRate));
            }
        }

        /// <summary>
        /// The traces the active page shows.
        /// </summary>
        public ReadOnlyObservableCollection<IWPFBaseTrace> Traces => m_activePage?.Traces ?? s_noTraces;

        public IWPFBaseTrace ActiveTrace => m_activePage?.ActiveTrace;

        /// <summary>
        /// Adds a page; the first page becomes the active one.
        /// </summary>
        internal void AddPage(IWPFBasePage page)
        {
            // Hooked as it is added, so RemovePage and DisposeInternal can always unhook it.
            m_pages.Add(page);
            page.HookPropertyChanged(OnPageChanged);
            if (m_activePage == null)
            {
                ActivePage = page;
            }
        }

        internal void RemovePage(IWPFBasePage page)
        {
            // A page that is not in the collection is ignored and is not disposed.
            if (!m_pages.Remove(page))
            {
                return;
            }
            page.UnhookPropertyChanged(OnPageChanged);
            // When the active page goes, the first remaining page takes over, or null when none is
            // left.
            if (m_activePage == page)
            {
                ActivePage = m_pages.FirstOrDefault();
            }
            // Disposed only after it is unhooked and no longer active, so no notification comes
            // from it during disposal.
            page.Dispose();
        }

        private void OnPageChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes of inactive pages do not affect the layout's active trace or sample rate.
            if (sender != m_activePage)
            {
                return;
            }
            switch (e.PropertyName)
            {
                case "ActiveTrace":
                    NotifyPropertyChanged(nameof(ActiveTrace));
                    NotifyPropertyChanged(nameof(SampleRate));
                    NotifyPropertyChanged(nameof(SampleRateSource));
                    break;
            }
        }

        /// <summary>
        /// A trace's data changed: the sample rate may have changed and the frame is requested
        /// again.
        /// </summary>
        internal void DataInvalidated()
        {
            DataInvalidatedAbstract();
            NotifyPropertyChanged(nameof(SampleRate));
        }

        /// <summary>
        /// The layout's progress is that of its slowest page, from 0 to 1 (1: idle).
        /// </summary>
        internal void CalcAndFirePageProgressChanged()
        {
            // Starts at 1 and keeps the smallest page progress: pages at 0.4 and 0.9 give 0.4, and
            // no pages give 1.
            double progress = 1.0;
            foreach (var page in m_pages.OfType<BasePage>())
            {
                progress = Math.Min(progress, page.ProcessProgress);
            }
            // Values below 0 are reported as 0.
            m_layoutProcessProgress = Math.Max(0.0, progress);
            NotifyPropertyChanged(nameof(LayoutProcessProgress));
        }

        public double LayoutProcessProgress => m_layoutProcessProgress;

        /// <summary>
        /// Setting it stops the frame processing of every trace.
        /// </summary>
        public bool StopProcessing
        {
            get { return m_stopProcessing; }
            // Setting false only stores the flag; true also stops every available trace of every
            // page, not just the shown ones. The notification is raised even when the value does
            // not change.
            set
            {
                m_stopProcessing = value;
                if (value)
                {
                    foreach (var page in m_pages)
                    {
                        foreach (var trace in page.AvailableTraces.OfType<BaseTrace>())
                        {
                            trace.StopProcessing();
                        }
                    }
                }
                NotifyPropertyChanged(nameof(StopProcessing));
            }
        }

        #endregion

        #region Frame

        public string LayoutID
        {
            get { return m_layoutID; }
            // Null is stored as an empty string.
            set { SetProperty(ref m_layoutID, value ?? string.Empty); }
        }

        /// <summary>
        /// The samples of a frame, made valid by the derived layout.
        /// </summary>
        public int FrameSize
        {
            get { return m_frameSize; }
            set
            {
                // The value is made valid before the comparison, so a request that validates to
                // the current size changes nothing.
                value = MakeValidFrameSize(value);
                if (m_frameSize == value)
                {
                    return;
                }
                m_frameSize = value;
                // Every available trace of every page gets the new size before the derived layout
                // does.
                foreach (var page in m_pages)
                {
                    foreach (var trace in page.AvailableTraces.OfType<BaseTrace>())
                    {
                        trace.SetFrameSize(value);
                    }
                }
                SetFrameSizeAbstract(value);
                NotifyPropertyChanged(nameof(FrameSize));
            }
        }

        /// <summary>
        /// The review sample rate of the active trace; NaN without one.
        /// </summary>
        public double SampleRate => (ActiveTrace as BaseTrace)?.SampleRateReview ?? double.NaN;

        /// <summary>
        /// Null exactly when SampleRate is NaN, meaning no active trace or one that is not a
        /// BaseTrace.
        /// </summary>
        public IWPFBaseTrace SampleRateSource => double.IsNaN(SampleRate) ? null : ActiveTrace;

        public double StartTime
        {
            get { return m_startTime; }
            set
            {
                // double.Equals treats NaN as equal to NaN, so setting NaN while it is already NaN
                // does nothing, unlike ==.
                if (m_startTime.Equals(value))
                {
                    return;
                }
                SetStartTimeAbstract(value);
                m_startTime = value;
                NotifyPropertyChanged(nameof(StartTime));
            }
        }

        /// <summary>
        /// Virtual so a derived layout can override it; the explicit interface member below goes
        /// through this property, so the override applies there too.
        /// </summary>
        internal virtual double DisplayedStartTime
        {
            get { return m_displayedStartTime; }
            set
            {
                if (m_displayedStartTime.Equals(value))
                {
                    return;
                }
                m_displayedStartTime = value;
                NotifyPropertyChanged(nameof(DisplayedStartTime));
            }
        }

        double IWPFBaselayout.DisplayedStartTime
        {
            get { return DisplayedStartTime; }
            set { DisplayedStartTime = value; }
        }

        /// <summary>
        /// Starts again at the beginning of the active page's data.
        /// </summary>
        internal void ResetStartTime()
        {
            // Without an active page the start time becomes NaN.
            double start = ActivePage?.GetSignalStartTime() ?? double.NaN;
            ResetStartTimeAbstract(start);
            StartTime = start;
        }

        /// <summary>
        /// Null when the current reference does not implement ISpectralDisplayTimeReference.
        /// </summary>
        public ISpectralDisplayTimeReference TimeReference => m_timeReference as ISpectralDisplayTimeReference;

        private void SetTimeReference(ITimeReference timeReference)
        {
            // The old reference is unhooked before the field changes, so only the current one
            // drives the start time.
            m_timeReference.UnhookPropertyChanged(OnTimeReferenceChanged);
            m_timeReference = timeReference;
            m_timeReference.HookPropertyChanged(OnTimeReferenceChanged);
        }

        /// <summary>
        /// The frame follows the time reference (the linked display's cursor), as the derived
        /// layout takes it over.
        /// </summary>
        private void OnTimeReferenceChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes of Time move the frame; other properties of the reference are ignored.
            if (e.PropertyName != nameof(ITimeReference.Time))
            {
                return;
            }
            double start = m_timeReference.Time;
            UpdateStartTimeAbstract(ref start);
            StartTime = start;
        }

        #endregion

        #region Live state

        public SpectralDisplayLiveBehaviour LiveBehaviour
        {
            get { return m_liveBehaviour; }
            set
            {
                if (m_liveBehaviour == value)
                {
                    return;
                }
                // LiveState depends on this value, so it is notified as well.
                m_liveBehaviour = value;
                NotifyPropertyChanged(nameof(LiveBehaviour));
                NotifyPropertyChanged(nameof(LiveState));
            }
        }

        /// <summary>
        /// Recording while a recording is written; Live while the display shows its live data
        /// then; Refreshing while its review follows the newest data then.
        /// </summary>
        public SpectralDisplayLiveState LiveState
        {
            get
            {
                var state = SpectralDisplayLiveState.None;
                // Without a recording in progress the state is None whatever the behaviour or
                // tracking. Example: recording with SwitchToLive and no tracking gives Recording
                // and Live; adding TrackNewestData also gives Refreshing.
                if (!m_ongoingRecording)
                {
                    return state;
                }
                state |= SpectralDisplayLiveState.Recording;
                if ((m_liveBehaviour & (SpectralDisplayLiveBehaviour.Live | SpectralDisplayLiveBehaviour.SwitchToLive)) != 0)
                {
                    state |= SpectralDisplayLiveState.Live;
                }
                if ((m_liveBehaviour & SpectralDisplayLiveBehaviour.Refreshing) != 0 || m_trackNewestData)
                {
                    state |= SpectralDisplayLiveState.Refreshing;
                }
                return state;
            }
        }

        public bool OngoingRecording
        {
            get { return m_ongoingRecording; }
            set
            {
                if (m_ongoingRecording == value)
                {
                    return;
                }
                // The derived layout is told before listeners hear of it, so when they read
                // LiveState it is already updated.
                m_ongoingRecording = value;
                SetOngoingRecordingAbstract(value);
                NotifyPropertyChanged(nameof(OngoingRecording));
                NotifyPropertyChanged(nameof(LiveState));
            }
        }

        public bool TrackNewestData
        {
            get { return m_trackNewestData; }
            set
            {
                if (m_trackNewestData == value)
                {
                    return;
                }
                m_trackNewestData = value;
                SetTrackNewestDataAbstract(value);
                NotifyPropertyChanged(nameof(TrackNewestData));
                NotifyPropertyChanged(nameof(LiveState));
            }
        }

        public bool PreventUpdates
        {
            get { return m_preventUpdates; }
            // Only stored and notified here.
            set { SetProperty(ref m_preventUpdates, value); }
        }

        #endregion

        #region Linked display

        /// <summary>
        /// The user name of the linked time display; setting it links the display of that name
        /// among the program's components.
        /// </summary>
        public string LinkedDisplay
        {
            get { return m_linkedDisplay; }
            set
            {
                // Null is stored as an empty name. A name that matches no time display is kept,
                // but nothing is linked.
                value = value ?? string.Empty;
                if (m_linkedDisplay == value)
                {
                    return;
                }
                m_linkedDisplay = value;
                SetLinkedDisplay(GetDisplay(value));
                NotifyPropertyChanged(nameof(LinkedDisplay));
            }
        }

        public ITimeDisplay LinkedDisplayObject => m_linkedDisplayObject;

        internal DLayout LinkedDisplayLayout => m_itfLinkedDisplayLayout;

        /// <summary>
        /// The sweep the linked display shows.
        /// </summary>
        public int SweepID => m_itfLinkedDisplayLayout?.SweepID ?? 0;

        /// <summary>
        /// Links the time display (null: none): one page for each of its pages, synchronised with
        /// it, and its colours and font.
        /// </summary>
        internal void SetLinkedDisplay(ITimeDisplay display)
        {
            // The pages are kept and only unsynced; SyncWithDisplay below decides which of them
            // stay.
            if (m_itfLinkedDisplayLayout != null)
            {
                foreach (var page in m_pages.OfType<BasePage>())
                {
                    page.UnSync();
                }
                UnSyncAbstract();
            }
            m_linkedDisplayObject = display;
            // With a null display the layout is unhooked and SyncWithDisplay returns at once, so
            // the existing pages remain.
            HookLinkedLayout(display?.Layout);
            SyncWithDisplay();
            SetLinkedDisplayAbstract(display);
            NotifyPropertyChanged(nameof(LinkedDisplayObject));
        }

        private void HookLinkedLayout(DLayout layout)
        {
            // The handler is removed from the old layout first, so a layout never holds it twice.
            if (m_itfLinkedDisplayLayout != null)
            {
                m_itfLinkedDisplayLayout.Changed -= OnLinkedLayoutChanged;
            }
            m_itfLinkedDisplayLayout = layout;
            if (m_itfLinkedDisplayLayout != null)
            {
                m_itfLinkedDisplayLayout.Changed += OnLinkedLayoutChanged;
            }
        }

        private void SyncWithDisplay()
        {
            var layout = m_itfLinkedDisplayLayout;
            if (layout == null)
            {
                return;
            }
            // Example: with linked pages A and B, and own pages matching A and an old page C, the
            // page for A is resynced, one for B is created and the page for C is removed.
            var linkedPages = new List<DPage>();
            foreach (DPage linkedPage in layout.Pages)
            {
                linkedPages.Add(linkedPage);
                var page = FindPage(linkedPage);
                if (page == null)
                {
                    page = CreatePage();
                    AddPage(page);
                }
                page.SyncWithPage(linkedPage, true);
            }
            // ToList takes a snapshot because RemovePage changes m_pages while the loop runs.
            foreach (var page in m_pages.OfType<BasePage>().Where(p => !linkedPages.Any(l => EngineHelper.ComObjectsEqual(l, p.LinkedPage))).ToList())
            {
                RemovePage(page);
            }
            // The active page follows the linked display's active page when a match exists;
            // otherwise it stays as it was.
            var active = FindPage(layout.ActivePage);
            if (active != null)
            {
                ActivePage = active;
            }
            SyncProperties();
            SyncWithDisplayAbstract(layout);
        }

        private void SyncProperties()
        {
            var pageProp = m_itfLinkedDisplayLayout?.LayoutProp?.PageProp;
            if (pageProp != null)
            {
                // The linked page stores OLE colour values, which FromOle turns into drawing
                // colours.
                m_backColor = ColorTranslator.FromOle((int)pageProp.BackgroundColor);
                m_foreColor = ColorTranslator.FromOle((int)pageProp.ForegroundColor);
                m_yAnnoWidthRatio = pageProp.YAnnoWidth / c_defaultYAnnoWidth;
                // A font is created only with a face name and a positive size; otherwise the
                // previous font stays.
                if (!string.IsNullOrEmpty(pageProp.FaceName) && pageProp.FontSize > 0)
                {
                    m_font = new Font(pageProp.FaceName, pageProp.FontSize);
                }
            }
            var paneProp = m_itfLinkedDisplayLayout?.LayoutProp?.PaneProp;
            if (paneProp != null)
            {
                m_gridColor = ColorTranslator.FromOle((int)paneProp.GridColor);
                m_gridVisible = paneProp.GridShow;
            }
            SyncPropertiesAbstract(m_itfLinkedDisplayLayout);
            // All display properties are notified on every sync, whether or not they changed.
            NotifyPropertyChanged(nameof(BackColor));
            NotifyPropertyChanged(nameof(ForeColor));
            NotifyPropertyChanged(nameof(GridColor));
            NotifyPropertyChanged(nameof(GridVisible));
            NotifyPropertyChanged(nameof(Font));
        }

        private BasePage FindPage(DPage linkedPage)
        {
            if (linkedPage == null)
            {
                return null;
            }
            // Pages are matched with EngineHelper.ComObjectsEqual rather than by reference.
            return m_pages.OfType<BasePage>().FirstOrDefault(p => EngineHelper.ComObjectsEqual(p.LinkedPage, linkedPage));
        }

        /// <summary>
        /// Hands the linked display's layout events to the page they concern; a new layout, a
        /// page or pane colour resyncs the layout.
        /// </summary>
        private void OnLinkedLayoutChanged(object iDispOrigin, LayoutEventSourceType source, LayoutEventChangedType Changed, object iDispParam1, object iDispParam2, EventChangedMask lParam3)
        {
            // Exceptions are reported through PERC_ASSERT_FAILURE_EXCEPTION and not rethrown to
            // the linked layout.
            try
            {
                switch (source)
                {
                    case LayoutEventSourceType.LES_Layout:
                        // Only a whole new layout matters here; other layout-level changes are
                        // ignored.
                        if (Changed == LayoutEventChangedType.LYT_SETLAYOUT)
                        {
                            SyncWithDisplay();
                            ForceResetStartTimeAbstract();
                        }
                        break;
                    case LayoutEventSourceType.LES_Page:
                        var page = FindPage(iDispParam1 as DPage);
                        // An event for a page with no match, such as a new page, triggers a full
                        // resync.
                        if (page == null)
                        {
                            SyncWithDisplay();
                            break;
                        }
                        page.LinkedPage_Page_Changed(Changed, iDispParam1, iDispParam2, lParam3);
                        // Colour changes on a page also change the layout's colours and font, so
                        // those are read again.
                        if ((lParam3 & EventChangedMask.PAGE_COLOR) == EventChangedMask.PAGE_COLOR)
                        {
                            SyncProperties();
                        }
                        break;
                    case LayoutEventSourceType.LES_Pane:
                        var pane = iDispParam1 as DPane;
                        // Events for panes whose page has no match are dropped, apart from the
                        // grid colour check below.
                        FindPage(pane?.Page)?.LinkedPage_Panes_Changed(pane, Changed, iDispParam1, iDispParam2, lParam3);
                        if ((lParam3 & EventChangedMask.PANE_GRIDCOLOR) == EventChangedMask.PANE_GRIDCOLOR)
                        {
                            SyncProperties();
                        }
                        break;
                    case LayoutEventSourceType.LES_Trace:
                        var trace = iDispParam1 as DTrace;
                        var tracePage = FindPage(trace?.Pane?.Page);
                        if (tracePage == null)
                        {
                            // A deleted trace may have left its pane: every page checks its traces.
                            foreach (var each in m_pages.OfType<BasePage>().ToList())
                            {
                                each.SyncWithPage(each.LinkedPage, false);
                            }
                        }
                        else if (lParam3 != 0)
                        {
                            tracePage.LinkedPage_Trace_Changed(trace, Changed, iDispParam1, iDispParam2, lParam3);
                        }
                        else
                        {
                            tracePage.LinkedPage_Traces_Changed(trace, Changed, iDispParam1, iDispParam2, lParam3);
                        }
                        // Runs after every trace event, matched or not.
                        DataSourceValidityChangedAbstract();
                        break;
                }
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
        }

        private static ITimeDisplay GetDisplay(string userName)
        {
            // Returns null without a name, without a program or component manager, when the
            // component is not an IComComponent, or when its interface is not an ITimeDisplay.
            if (string.IsNullOrEmpty(userName) || ProgramProvider.Program?.ComponentManager == null)
            {
                return null;
            }
            var component = ProgramProvider.Program.ComponentManager[userName] as IComComponent;
            return component?.ComInterface as ITimeDisplay;
        }

        #endregion

        #region Display properties

        public int HorizontalDivisions
        {
            get { return m_horizontalDivisions; }
            set
            {
                // Any value is accepted; the derived layout is told before the notification.
                if (m_horizontalDivisions == value)
                {
                    return;
                }
                m_horizontalDivisions = value;
                SetHorDivisionsAbstract(value);
                NotifyPropertyChanged(nameof(HorizontalDivisions));
            }
        }

        public int VerticalDivisions
        {
            get { return m_verticalDivisions; }
            set
            {
                if (m_verticalDivisions == value)
                {
                    return;
                }
                m_verticalDivisions = value;
                SetVerDivisionsAbstract(value);
                NotifyPropertyChanged(nameof(VerticalDivisions));
            }
        }

        /// <summary>
        /// The linked display's font; null until one is linked or set.
        /// </summary>
        public Font Font
        {
            get { return m_font; }
            set { SetProperty(ref m_font, value); }
        }

        public System.Windows.Media.Color GridColor => ToWpf(m_gridColor);

        public System.Windows.Media.Color BackColor => ToWpf(m_backColor);

        public System.Windows.Media.Color ForeColor => ToWpf(m_foreColor);

        public bool GridVisible
        {
            get { return m_gridVisible; }
            set { SetProperty(ref m_gridVisible, value); }
        }

        public bool ShowControlBar
        {
            get { return m_showControlBar; }
            set { SetProperty(ref m_showControlBar, value); }
        }

        /// <summary>
        /// The linked page's value annotation width against the plots' own; NaN when not linked.
        /// </summary>
        public double YAnnoWidthRatio => m_yAnnoWidthRatio;

        /// <summary>
        /// All four ARGB channels are copied, so alpha survives the conversion to a WPF colour.
        /// </summary>
        private static System.Windows.Media.Color ToWpf(Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        #endregion
    }
}
