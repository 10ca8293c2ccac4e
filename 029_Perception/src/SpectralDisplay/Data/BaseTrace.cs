/*
 * Base for traces shown on a spectral display page. Each trace belongs to one BasePage, may be
 * linked to a time-view DTrace whose name, data source and color it copies, and reports its own
 * processing progress to the page. Serialization stores the page, the color as a string, the pool
 * entry and the linked trace's name. On reload the pool entry and link are only kept as strings;
 * they are resolved the first time PoolEntry or LinkedTrace is read, and retried on later reads
 * until they succeed. Subclasses supply data access, frame handling and visibility through the
 * abstract members.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows.Media;
using System.Linq;
using Perception.Controls.Generic;
using Perception.SpectralDisplay.Data.Properties;
using Perception.Win32;
using Perception.Common;
using Perception.Core.Binding;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.DataSrc.Core;
using Perception.FFT;
using Perception.Interfaces;
using Perception.SpectralDisplay.Data.Model;
using Microsoft.Win32;
using Perception.Win32.Extensions;
using TimeView;
using Perception.Interfaces.DisplayLink;
using Color = System.Windows.Media.Color;

namespace Perception.SpectralDisplay.Data
{
    internal abstract class BaseTrace : PropertyChanged, IWPFBaseTrace, ISerializable
    {
        private Color m_clrTraceColor = Colors.Transparent;
        private bool m_bAvailable = true;
        private DTrace m_LinkedTrace;
        private string m_strPoolEntry = string.Empty;
        /// <summary>
        /// Starts at 1, meaning complete, until a subclass reports progress.
        /// </summary>
        private double m_dProcessProgress = 1;

        /// <summary>
        /// Names restored by deserialization that are still waiting to be resolved; an empty string
        /// means nothing is pending.
        /// </summary>
        private string m_strReloadedLinkedTrace = string.Empty;
        private string m_strReloadedPoolEntry = string.Empty;

        /// <summary>
        /// Static, so a single lock is shared by all trace instances.
        /// </summary>
        private static readonly object m_progressLock = new object();

        //Serialization
        private readonly BasePage m_Page;

        #region "Constructors/Serialization"

        public BaseTrace(BasePage Page)
        {
            m_Page = Page;
        }

        private const string c_Page = nameof(Page);
        private const string c_TraceColor = "TraceColor";
        private const string c_PoolEntry = nameof(PoolEntry);
        private const string c_LinkedTrace = nameof(LinkedTrace);

        protected BaseTrace(SerializationInfo info, StreamingContext context)
        {
            // m_Page is still null at this point, so a missing page entry yields null. A missing
            // color falls back to Transparent, which PrimaryColor treats as unset.
            m_Page = Tools.GetValue<BasePage>(info, c_Page, m_Page);
            m_clrTraceColor = Converters.ColorFromString(Tools.GetValue<string>(info, c_TraceColor, m_clrTraceColor.ToString()));
            m_strReloadedPoolEntry = Tools.GetValue<string>(info, c_PoolEntry, string.Empty);
            m_strReloadedLinkedTrace = Tools.GetValue<string>(info, c_LinkedTrace, string.Empty);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_Page, m_Page);
            info.AddValue(c_TraceColor, m_clrTraceColor.ToString());
            // Reading PoolEntry and LinkedTrace here first tries to resolve any pending reloaded
            // names. The link name is written only when a trace is linked.
            info.AddValue(c_PoolEntry, PoolEntry);
            if (LinkedTrace != null) { info.AddValue(c_LinkedTrace, LinkedTrace.Name); }
        }

        #endregion

        #region "Internal Methods"

        internal abstract void InitializeInternal();
        private void Initialize() { InitializeInternal(); }

        internal abstract void SetPoolEntryInternal(string value);

        private void SetPoolEntry(string value)
        {
            // The field is set before the subclass hook runs, so SetPoolEntryInternal already sees
            // the new value. If the hook throws, the field stays set.
            m_strPoolEntry = value;
            SetPoolEntryInternal(value);
        }

        internal abstract void SetFrameSize(int value);
        internal abstract void StopProcessing();

        internal void CleanLayout(bool bRemoveLink)
        {
            // When the flag is false the link is kept; DisposeInternal passes true.
            if (bRemoveLink) { LinkedTrace = null; }
        }

        internal void UnSync()
        {
            LinkedTrace = null;
        }

        /// <summary>
        /// The link is made even when the trace has no properties or no data source name. The pool
        /// entry, name and color are copied only when both are present.
        /// </summary>
        internal virtual void SyncWithTrace(DTrace trace)
        {
            if (null == trace) { return; }
            LinkedTrace = trace;

            var prop = trace.TraceProp;
            if (null == prop) { return; }

            if (string.IsNullOrEmpty(prop.DataSourceName)) { return; }
            PoolEntry = prop.DataSourceName;
            Name = prop.Name;
            // PrimaryColor holds an OLE color value. ColorTranslator decodes it into a
            // System.Drawing color, whose channels are copied into the WPF Color used here.
            var c = ColorTranslator.FromOle((int)prop.PrimaryColor);
            PrimaryColor = Color.FromArgb(c.A, c.R, c.G, c.B);

        }

        internal BasePage Page
        {
            get { return m_Page; }
        }

        internal virtual BaseLayoutDataModel BaseLayout
        {
            get
            {
                if (null == Parent) { return null; }
                // Null when the page has no parent or when that parent is not a
                // BaseLayoutDataModel.
                return Parent.Parent as BaseLayoutDataModel;
            }
        }

        #endregion

        #region "Internal Properties"

        internal double ProcessProgress
        {
            get
            {
                lock (m_progressLock)
                {
                    return m_dProcessProgress;

                }
            }
            set
            {
                lock (m_progressLock)
                {
                    // Clamped to 0 to 1, and any non-zero value can only raise progress. With 0.6
                    // stored, setting 0.4 keeps 0.6 and setting 1.3 stores 1, while 0 resets
                    // progress to 0 so a new run can start over.
                    var dProgress = Math.Min(1.0, Math.Max(value, 0.0));
                    DiagnosticsLogger.Assert(dProgress >= 0.0 && dProgress <= 1.0, "ProcessProgress should be between 0 and 1");

                    if (0.0 != dProgress)
                    {
                        dProgress = Math.Max(dProgress, m_dProcessProgress);
                    }

                    m_dProcessProgress = dProgress;
                }

                // Notification happens after the lock is released, so listeners never run while
                // holding it.
                if (null != Page) { Page.TraceProgressChanged(); }
                NotifyPropertyChanged(nameof(ProcessProgress));
            }
        }

        #endregion

        #region "Public Properties"

        public abstract string Name { get; set; }

        public int SortOrder { get; set; }

        public virtual Color PrimaryColor
        {
            get
            {
                // Transparent stands for no color chosen. In that case the linked trace's color is
                // copied and cached in the field without a change notification, and once cached it
                // is not read from the link again.
                if (m_clrTraceColor.Equals(Colors.Transparent) && (m_LinkedTrace != null))
                {
                    var prop = m_LinkedTrace.TraceProp;

                    if (null != prop)
                    {
                        var c = ColorTranslator.FromOle((int)prop.PrimaryColor);
                        m_clrTraceColor = Color.FromArgb(c.A, c.R, c.G, c.B);
                        return m_clrTraceColor;
                    }
                }
                return m_clrTraceColor;
            }
            set
            {
                if (m_clrTraceColor == value) { return; }
                m_clrTraceColor = value;
                NotifyPropertyChanged(nameof(PrimaryColor));
            }
        }

        public abstract string DataSourcePath { get; }

        public string PoolEntry
        {
            get
            {
                // A reloaded pool entry is applied once, on the first read. If applying it throws
                // or leaves the entry empty, the saved name is put back so the next read tries
                // again.
                if (!string.IsNullOrEmpty(m_strReloadedPoolEntry))
                {
                    var value = m_strReloadedPoolEntry;
                    m_strReloadedPoolEntry = string.Empty;
                    try
                    {
                        SetPoolEntry(value);
                    }
                    catch (Exception ex)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    }

                    if (string.IsNullOrEmpty(m_strPoolEntry)) { m_strReloadedPoolEntry = value; }
                }

                return m_strPoolEntry;
            }
            set
            {
                // The value is applied and announced even when it is unchanged.
                SetPoolEntry(value);
                NotifyPropertyChanged(c_PoolEntry);
            }
        }

        /// <summary>
        /// The backing field is set only by its initializer, so this reads true.
        /// </summary>
        public bool Available { get { return m_bAvailable; } }

        public abstract string Units { get; }
        public abstract double CurrentFrameStartTime { get; }
        public abstract double CurrentFrameEndTime { get; }
        public abstract double SignalStartTime { get; }
        public abstract double SignalEndTime { get; }

        public abstract double SampleRateReview { get; }
        public abstract double SampleRateLive { get; }

        public IWPFBasePage Parent
        {
            get { return Page; }
        }

        public string LayoutID
        {
            get
            {
                var page = Parent;
                // Falls back to an empty string when the page or its layout is missing; SweepID
                // and FrameSize use -1 and 0 in the same way.
                if (page == null) { return string.Empty; }
                var layout = page.Parent;
                if (layout == null) { return string.Empty; }
                return layout.LayoutID;
            }
        }
        public int SweepID
        {
            get
            {
                var page = Parent;
                if (page == null) { return -1; }
                // Unlike LayoutID, a layout of any type other than BaseLayoutDataModel also yields
                // -1.
                var layout = page.Parent as BaseLayoutDataModel;
                if (layout == null) { return -1; }
                return layout.SweepID;
            }
        }

        void IWPFBaseTrace.SetComponentVisible(bool visible) { SetComponentVisible(visible); }

        public abstract void OnDataInvalidated();
        internal abstract void SetComponentVisible(bool visible);

        public int FrameSize
        {
            get
            {
                var page = Parent;
                if (page == null) { return 0; }
                var layout = page.Parent;
                if (layout == null) { return 0; }
                return layout.FrameSize;
            }
        }

        public DTrace LinkedTrace
        {
            get
            {
                // Resolution searches each pane of the page's linked time-view page for a trace
                // with the saved name and takes the first match. A failed lookup is logged and
                // leaves no link, and the name stays pending so a later read retries.
                if (!string.IsNullOrEmpty(m_strReloadedLinkedTrace))
                {
                    try
                    {
                        var TVPage = Page.LinkedPage;
                        if (null != TVPage)
                        {
                            foreach (DPane pane in TVPage.Panes)
                            {
                                var trace = pane.Traces[m_strReloadedLinkedTrace];
                                if (null != trace)
                                {
                                    m_LinkedTrace = trace;
                                    NotifyPropertyChanged(c_LinkedTrace);
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                        m_LinkedTrace = null;

                    }

                    if (null != m_LinkedTrace) { m_strReloadedLinkedTrace = string.Empty; }
                }

                return m_LinkedTrace;
            }
            protected internal set
            {
                // Any pending reloaded name is cleared, so an explicit assignment, including null,
                // is not replaced by later resolution.
                m_LinkedTrace = value;
                m_strReloadedLinkedTrace = string.Empty;
                NotifyPropertyChanged(c_LinkedTrace);

            }
        }

        public bool OngoingRecording
        {
            get
            {
                var layout = BaseLayout;

                // Tests only the Recording bit, so other live-state bits set at the same time do
                // not affect the result. No layout means not recording.
                return (null != layout) && ((layout.LiveState & SpectralDisplayLiveState.Recording) == SpectralDisplayLiveState.Recording);
            }
        }

        public bool AveragingEnabledInLive
        {
            get { return false; }
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Drops the link on dispose, which also raises a LinkedTrace change notification.
                CleanLayout(true);
            }

            base.DisposeInternal(disposing);
        }
        #endregion



    }
}
