/*
 * Lets the user choose a display, page, pane and trace for a TraceInfo through four drop-down
 * lists that depend on each other from top to bottom. SetTraces fills the display list, and
 * setting SelectedTrace stores the TraceInfo and rebuilds the page list, which rebuilds the pane
 * list, which rebuilds the trace list. Each committed user change writes into the shared
 * m_TraceInfo before the lower lists are rebuilt, because the rebuild methods read their content
 * through that same object. The page and pane values use the marker "x-x Not Selected x-x" inside
 * the TraceInfo and this localized text in the lists, and the SelectedTrace accessors translate
 * between the two.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Perception.Components;
using Perception.DXperience;
using Perception.Properties;
using TimeDisplayLib;
using TimeView;

namespace Perception.Scripting
{
    internal partial class SetActiveTracePropertiesForm : PerceptionForm
    {
        /// <summary>
        /// Localized text shown as the first entry of the page and pane lists; the getter of
        /// SelectedTrace turns it back into the fixed marker.
        /// </summary>
        private string m_strNot_Selected = Resources.IDS_ACTION_SETTRACE_NOT_SELECTED;

        private ReadOnlyCollection<IDisplay> m_displays;
        private
        TraceInfo m_TraceInfo;

        public SetActiveTracePropertiesForm()
        {
            this.InitializeComponent();
            this.Text = string.Format( Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, Resources.IDS_ACTION_SETTRACE_NAME );
        }

        /// <summary>
        /// Call this before setting SelectedTrace, since the setter can only select a display name
        /// that is already in the list.
        /// </summary>
        internal void SetTraces(ReadOnlyCollection<IDisplay> displays) 
        {
            this.m_displays = displays;
            fillDisplayBox();
        }

        internal TraceInfo SelectedTrace
        {
            set
            {
                this.m_TraceInfo = value;               
                // The lists are rebuilt before the stored names are selected, and assigning
                // SelectedItem from code does not raise SelectionChangeCommitted, so the handlers
                // below do not run here.
                UpdatePagesBox();
                if ( this.m_TraceInfo != null )
                {
                    cmbDisplayName.SelectedItem = m_TraceInfo.DisplayName;                    
                    if( this.m_TraceInfo.PageName == "x-x Not Selected x-x" )
                    {
                        cmbPageName.SelectedItem = m_strNot_Selected;
                    }
                    else
                    {
                        cmbPageName.SelectedItem = m_TraceInfo.PageName;
                    }
                    if( this.m_TraceInfo.PaneName == "x-x Not Selected x-x" )
                    {
                        cmbPaneName.SelectedItem = this.m_strNot_Selected;
                    }
                    else
                    {
                        cmbPaneName.SelectedItem = m_TraceInfo.PaneName;
                    }
                    cmbTraceName.SelectedItem = this.m_TraceInfo.TraceName;
                }
            }
            get
            {
                // Only page and pane are copied back here; display and trace names were already
                // written by the selection handlers, and the same TraceInfo instance is returned.
                if( cmbPageName.Text == this.m_strNot_Selected )
                {
                    this.m_TraceInfo.PageName = "x-x Not Selected x-x";
                }
                else
                {
                    this.m_TraceInfo.PageName = cmbPageName.Text;
                }
                if( cmbPaneName.Text == this.m_strNot_Selected )
                {
                    this.m_TraceInfo.PaneName = "x-x Not Selected x-x";
                }
                else
                {
                    this.m_TraceInfo.PaneName = cmbPaneName.Text;
                }
                return this.m_TraceInfo;
            }
        }

        private void cmbDisplayName_SelectionChangeCommitted( object sender, EventArgs e )
        {
            string sDispSelected = cmbDisplayName.SelectedItem as string;
            // The display name is stored before UpdatePagesBox because that rebuild reads pages
            // via m_TraceInfo.GetLayout(); the trace name is then read from the rebuilt list and
            // becomes empty when nothing is selected there, so a trace that does not exist under
            // the new display is not kept.
            if( !sDispSelected.Equals( m_TraceInfo.DisplayName ) )
            {
                this.m_TraceInfo.DisplayName = sDispSelected;
                UpdatePagesBox();
                this.m_TraceInfo.TraceName = cmbTraceName.SelectedItem as string ?? string.Empty;
            }
        }

        private void cmbPageName_SelectionChangeCommitted( object sender, EventArgs e )
        {
            string sPageSelected = cmbPageName.SelectedItem as string;
            // Same pattern one level down: store the page, rebuild panes and traces, then take the
            // trace name from the new list.
            if( !sPageSelected.Equals( m_TraceInfo.PageName ) )
            {
                this.m_TraceInfo.PageName = sPageSelected;
                UpdatePanesBox();
                this.m_TraceInfo.TraceName = cmbTraceName.SelectedItem as string ?? string.Empty;
            }
        }

        private void cmbPaneName_SelectionChangeCommitted( object sender, EventArgs e )
        {
            string sPaneSelected = cmbPaneName.SelectedItem as string;
            if( !sPaneSelected.Equals( this.m_TraceInfo.PaneName ) )
            {
                this.m_TraceInfo.PaneName = sPaneSelected;
                UpdateTracesBox();
                this.m_TraceInfo.TraceName = cmbTraceName.SelectedItem as string ?? string.Empty;
            }
        }

        private void cmbTraceName_SelectionChangeCommitted( object sender, EventArgs e )
        {
            this.m_TraceInfo.TraceName = cmbTraceName.SelectedItem as string;
        }

        /// <summary>
        /// Only displays whose COM interface is an ITimeDisplay are listed, by their user name.
        /// </summary>
        private void fillDisplayBox()
        {
            cmbDisplayName.Items.Clear();
            foreach( IDisplay disp in m_displays )
            {
                ITimeDisplay timeDisp = ( disp as Display ).ComInterface as ITimeDisplay;
                if( timeDisp != null )
                {
                    cmbDisplayName.Items.Add( timeDisp.UserName );
                }
            }
        }

        private void UpdatePagesBox()
        {
            // The previous page is read before Clear and reapplied after the list is rebuilt; the
            // not-selected entry at index 0 is the default selection.
            String sPaneSelected = ( cmbPageName.SelectedItem != null ) ? cmbPageName.SelectedItem.ToString() : m_strNot_Selected;
            cmbPageName.Items.Clear();
            cmbPageName.Items.Add( m_strNot_Selected );
            cmbPageName.SelectedIndex = 0;
            DLayout layout = m_TraceInfo.GetLayout();
            if( layout != null && layout.Pages != null )
            {
                foreach( DPage page in layout.Pages )
                {
                    cmbPageName.Items.Add( page.Name );
                }
            }

            cmbPageName.SelectedItem = sPaneSelected;
            UpdatePanesBox();
        }

        private void UpdatePanesBox()
        {
            // Same pattern as UpdatePagesBox, with panes read from m_TraceInfo.GetPage().
            string sPageSelected = ( cmbPaneName.SelectedItem != null ) ? cmbPaneName.SelectedItem.ToString() : m_strNot_Selected;
            cmbPaneName.Items.Clear();
            cmbPaneName.Items.Add( m_strNot_Selected );
            cmbPaneName.SelectedIndex = 0;
            DPage page = m_TraceInfo.GetPage();
            if( page != null && page.Panes != null )
            {
                foreach( DPane pane in page.Panes )
                {
                    cmbPaneName.Items.Add( pane.Name );
                }
            }

            cmbPaneName.SelectedItem = sPageSelected;
            UpdateTracesBox();
        }

        private void UpdateTracesBox()
        {
            // Traces come from the narrowest scope that resolves: the pane if GetPane() returns
            // one, otherwise every pane of the page, otherwise every page of the layout; if none
            // resolves, the list stays empty.
            string sTaceSelected = ( cmbTraceName.SelectedItem != null ) ? cmbTraceName.SelectedItem.ToString() : string.Empty;
            cmbTraceName.Items.Clear();
            DPane pane = m_TraceInfo.GetPane();
            if( pane != null )
            {
                FillTracesByPane( pane );
                cmbTraceName.SelectedItem = sTaceSelected;
                return;
            }
            DPage page = m_TraceInfo.GetPage();
            if( page != null )
            {
                FillTracesByPage( page );
                cmbTraceName.SelectedItem = sTaceSelected;
                return;
            }
            DLayout layout = m_TraceInfo.GetLayout();
            if( layout != null )
            {
                FillTracesByLayout( layout );
                cmbTraceName.SelectedItem = sTaceSelected;
                return;
            }
        }

        private void FillTracesByLayout( DLayout layout )
        {
            if( layout != null && layout.Pages != null )
            {
                foreach( DPage page in layout.Pages )
                {
                    FillTracesByPage( page );
                }
            }
        }

        private void FillTracesByPage( DPage page )
        {
            if( page != null && page.Panes != null )
            {
                foreach( DPane pane in page.Panes )
                {
                    FillTracesByPane( pane );
                }
            }
        }

        private void FillTracesByPane( DPane pane )
        {
            if( pane != null && pane.Traces != null )
            {
                foreach( DTrace trace in pane.Traces )
                {
                    // Only traces whose properties have a data source are offered, and the
                    // Contains check lists a name once even when several panes hold a trace of
                    // that name, so two panes each with "Speed" give one entry.
                    if( ( (DTraceProp)trace.TraceProp ).DataSrc != null )
                    {
                        String sTraceName = trace.Name;
                        if( !( cmbTraceName.Items.Contains( sTraceName ) ) )
                        {
                            cmbTraceName.Items.Add( sTraceName );
                        }
                    }
                }
            }
        }
    }
}
