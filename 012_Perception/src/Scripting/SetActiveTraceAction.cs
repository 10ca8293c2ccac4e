/*
 * Remembers a trace on a time display and reactivates it when a script runs. TraceInfo holds the
 * display, page, pane and trace names, with NOT_SELECTED marking a page or pane left open. It
 * walks display, layout, page, pane and trace by exact name. SetActiveTraceAction keeps one
 * TraceInfo and serializes its four names. In RunAction it chooses a search scope from which names
 * are set: the whole display, one page, or the exact path. A found trace is activated by
 * activating its page, then its pane, then the trace itself, and any failure becomes one
 * trace-not-found error.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using AxTimeDisplayLib;
using Perception.Components;
using Perception.Interfaces;
using Perception.UserKeys;
using TimeView;
using Win32 = Perception.Win32;
using Ole = Perception.ManagedExport;
using Perception.DXperience;

namespace Perception.Scripting {
	internal class TraceInfo {
		/// <summary>
		/// Sentinel compared with == in RunAction to choose the search scope. A new TraceInfo
		/// starts with page and pane set to it, while the display and trace names are empty.
		/// </summary>
		internal const string NOT_SELECTED = @"x-x Not Selected x-x";

		#region fields
		private string m_DisplayName;
		private string m_PageName;
		private string m_PaneName;
		private string m_TraceName;
		#endregion
        public TraceInfo() {
			m_DisplayName = string.Empty;
			m_TraceName = string.Empty;
			m_PageName = NOT_SELECTED;
			m_PaneName = NOT_SELECTED;
		}
        public TraceInfo(string displayName, string pageName, string paneName, string traceName) {
            m_DisplayName = displayName;
            m_PageName = pageName;
            m_PaneName = paneName;
            m_TraceName = traceName;
        }
        /// <summary>
        /// Copies all four names into a separate object, so a dialog can edit the copy without
        /// touching the original.
        /// </summary>
        public TraceInfo(TraceInfo from) {
            m_DisplayName = from.m_DisplayName;
            m_PageName = from.m_PageName;
            m_PaneName = from.m_PaneName;
            m_TraceName = from.m_TraceName;
        }

        public string DisplayName {
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }
        public string PageName {
            get { return m_PageName; }
            set { m_PageName = value; }
        }
        public string PaneName {
            get { return m_PaneName; }
            set { m_PaneName = value; }
        }
        public string TraceName {
            get { return m_TraceName; }
            set { m_TraceName = value; }
        }

        #region Filtering
        /// <summary>
        /// Returns null when no display has the stored user name.
        /// </summary>
        public TimeView.DLayout GetLayout() {

            Perception.Components.Display display = Perception.UserKeys.DisplayHelper.GetDisplayByUserName(m_DisplayName);
            if (display != null) {
                return display.TimeDisplay.CtlLayout;
            }

            return null;

        }
        /// <summary>
        /// Returns the first page whose Name equals the stored page name under ordinal comparison.
        /// Returns null if the layout, page collection or matching page is missing.
        /// </summary>
        public TimeView.DPage GetPage() {
            TimeView.DLayout layout = GetLayout();
            if (layout == null) {
                return null;
            }

            TimeView.IDPages pages = layout.Pages;
            if (pages == null) {
                return null;
            }

            foreach (TimeView.DPage page in pages) {
                if (m_PageName.Equals(page.Name)) {
                    return page;
                }
            }

            return null;
        }
        /// <summary>
        /// Resolves the page first, then matches pane names the same way, so a wrong page name
        /// makes every pane lookup fail.
        /// </summary>
        public TimeView.DPane GetPane() {
            TimeView.DPage page = GetPage();
            if (page == null) {
                return null;
            }

            TimeView.IDPanes panes = page.Panes;
            if (panes == null) {
                return null;
            }

            foreach (TimeView.DPane pane in panes) {
                if (m_PaneName.Equals(pane.Name)) {
                    return pane;
                }
            }

            return null;
        }
        /// <summary>
        /// Matches the trace's own Name exactly. The searches in SetActiveTraceAction instead match
        /// the end of the trace's data source name.
        /// </summary>
        public TimeView.DTrace GetTrace() {
            TimeView.DPane pane = GetPane();
            if (pane == null) {
                return null;
            }

            TimeView.IDTraces traces = pane.Traces;
            if (traces == null) {
                return null;
            }

            foreach (TimeView.DTrace trace in traces) {
                if (m_TraceName.Equals(trace.Name)) {
                    return trace;
                }
            }

            return null;
        }
        #endregion
    }
	[Serializable]
	public class SetActiveTraceAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable {

		#region Serialization Constants
		private const string DISPLAY_NAME_KEY = "DisplayName";
		private const string PAGE_NAME_KEY = "PageName";
		private const string PANE_NAME_KEY = "PaneName";
		private const string TRACE_NAME_KEY = "TraceName";
		#endregion

        /// <summary>
        /// Set by both constructors. Configure replaces it with the dialog's object when the user
        /// confirms.
        /// </summary>
        private TraceInfo m_LoadedTraceInfo = null;

		#region Construction
		public SetActiveTraceAction() {
			m_LoadedTraceInfo = new TraceInfo();
		}

        /// <summary>
        /// Missing keys default to empty strings rather than NOT_SELECTED. RunAction therefore
        /// treats such data as naming an empty page and an empty pane, and takes the exact-path
        /// branch.
        /// </summary>
        public SetActiveTraceAction(SerializationInfo info, StreamingContext context) {
            m_LoadedTraceInfo = new TraceInfo(Tools.GetValue<string>(info, DISPLAY_NAME_KEY, string.Empty),
                                              Tools.GetValue<string>(info, PAGE_NAME_KEY, string.Empty),
                                              Tools.GetValue<string>(info, PANE_NAME_KEY, string.Empty),
                                              Tools.GetValue<string>(info, TRACE_NAME_KEY, string.Empty));
        }
		#endregion
		#region Helpers
		private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult) {
			if (context != null) {
				actionResult = context.NotifyUser(this, message, actionResult);
			} else {
				Win32.percLib32.PERC_ASSERT(false, message, Win32.percLib32.PercSeverity.Warning);
			}
			return actionResult;
		}
        /// <summary>
        /// Spaces become underscores before matching; for example, "Main Pressure" is looked for as
        /// "Main_Pressure" at the end of each trace's data source name. The search covers every
        /// page of the display.
        /// </summary>
        private bool SelectTrace(Perception.Components.Display display, string traceName) {
            if (display == null) {
                return false;
            }
            if (string.IsNullOrEmpty(traceName)) {
                return false;
            }
            traceName = traceName.Replace(' ', '_');
            TimeView.DTrace displayTrace = GetDisplayTraceByName(display, traceName);
            if (displayTrace == null) {
                return false;
            }
            return SetActiveTrace(displayTrace);
        }
        /// <summary>
        /// The page is found by string.Compare equality, and only that page's panes are searched.
        /// The same space-to-underscore replacement and suffix match apply as in SelectTrace.
        /// </summary>
        private bool SelectTraceOnPage(Perception.Components.Display display, string pageName, string traceName) {
            if (display == null) {
                return false;
            }
            if (string.IsNullOrEmpty(traceName)) {
                return false;
            }
            TimeView.DPage displayPage = GetDisplayPageByName(display, pageName);
            if (displayPage == null) {
                return false;
            }
            traceName = traceName.Replace(' ', '_');
            TimeView.DTrace displayTrace = GetDisplayTraceByName(displayPage, traceName);
            if (displayTrace == null) {
                return false;
            }
            return SetActiveTrace(displayTrace);
        }
		/// <summary>
		/// Returns null when any level from display to page collection is missing, skipping null
		/// pages while scanning.
		/// </summary>
		private TimeView.DPage GetDisplayPageByName(Perception.Components.Display display, string pageName) {
            if (display == null) {
                return null;
            }
			AxTimeDisplay timeDisplay = display.TimeDisplay;
			if (timeDisplay == null) {
				return null;
			}
			TimeView.DLayout layout = timeDisplay.CtlLayout;
			if (layout == null) {
				return null;
			}
			TimeView.DPages pages = layout.Pages;
			if (pages == null) {
				return null;
			}
			foreach (TimeView.DPage page in pages) {
				if(page == null) {
					continue;
				}
				if (string.Compare(page.Name, pageName) == 0) {
					return page;
				}
			}
			return null;
		}
		/// <summary>
		/// Searches the active page first, then every page in order, which visits the active page a
		/// second time. With several matching traces, the one on the active page wins.
		/// </summary>
		private TimeView.DTrace GetDisplayTraceByName(Perception.Components.Display display, string traceName) {
            if (display == null) {
                return null;
            }
			AxTimeDisplay timeDisplay = display.TimeDisplay;
            if (timeDisplay == null) {
				return null;
			}
			TimeView.DLayout layout = timeDisplay.CtlLayout;
			if (layout == null) {
				return null;
			}
			TimeView.DPages pages = layout.Pages;
			if (pages == null) {
				return null;
			}
			TimeView.DTrace traceResult = GetDisplayTraceByName(pages.ActivePage, traceName);
			if (traceResult != null) {
				return traceResult;
			}
			foreach (TimeView.DPage page in pages) {
				traceResult = GetDisplayTraceByName(page, traceName);
				if (traceResult != null) {
					return traceResult;
				}
			}
			return null;
		}
		/// <summary>
		/// Uses the same pattern one level down: the active pane first, then every pane in order.
		/// </summary>
		private TimeView.DTrace GetDisplayTraceByName(TimeView.DPage page, string traceName) {
			if (page == null) {
				return null;
			}
			TimeView.DPanes panes = page.Panes;
			if (panes == null) {
				return null;
			}
			TimeView.DTrace traceResult = GetDisplayTraceByName(panes.ActivePane, traceName);
			if (traceResult != null) {
				return traceResult;
			}
            foreach (DPane pane in panes) {
                traceResult = GetDisplayTraceByName(pane, traceName);
                if (traceResult != null) {
                    return traceResult;
                }
            }
            return null;
		}
		/// <summary>
		/// A trace matches when its data source name ends with traceName under invariant-culture
		/// comparison. For example, "Temp_1" matches "Engine.Temp_1" and also "XTemp_1"; the first
		/// trace in collection order wins. Null traces, missing properties and empty source names
		/// are skipped.
		/// </summary>
		private TimeView.DTrace GetDisplayTraceByName(TimeView.DPane pane, string traceName) {
			if (pane == null) {
				return null;
			}
			TimeView.DTraces traces = pane.Traces;
			if (traces == null) {
				return null;
			}
			foreach (TimeView.DTrace trace in traces) {
				if (trace == null) {
					continue;
				}
				TimeView.DTraceProp traceProp = trace.TraceProp;
				if (traceProp == null) {
					continue;
				}
				string traceSource = traceProp.DataSourceName;
				if (string.IsNullOrEmpty(traceSource)) {
					continue;
				}
				if (traceSource.EndsWith(traceName, StringComparison.InvariantCulture)) {
					return trace;
				}
				
			}
			return null;
		}

		/// <summary>
		/// Uses the stored full path through TraceInfo, with exact trace-name matching and no space
		/// replacement.
		/// </summary>
		private bool ActivateTrace() {
			return SetActiveTrace( m_LoadedTraceInfo.GetTrace() );
		}

		/// <summary>
		/// Returns false when the trace is null or is not attached to a pane and page. Otherwise it
		/// returns true after activating from the top down, without checking what the Activate
		/// calls did.
		/// </summary>
		private static bool SetActiveTrace(TimeView.DTrace trace) {
			if (trace == null) {
				return false;
			}
			DPane pane = trace.Pane;
			if (pane == null) {
				return false;
			}
			DPage page = pane.Page;
			if(page == null) {
				return false;
			}

			//This needs to be done in order to do the activation.
			page.Activate();
			pane.Activate();
			trace.Activate();

			return true;
		}
      #endregion
      #region IScriptAction implementation
		/// <summary>
		/// The page is checked first. If it is NOT_SELECTED, the whole display is searched by trace
		/// name even when a pane name is stored. If the page is set but the pane is NOT_SELECTED,
		/// only that page is searched. If both are set, the exact path is used. An unknown display
		/// and every failed search end in the same error below.
		/// </summary>
		ScriptActionResult IScriptAction.RunAction(IScriptContext context) {
			if (m_LoadedTraceInfo != null) {
                Perception.Components.Display display = Perception.UserKeys.DisplayHelper.GetDisplayByUserName(m_LoadedTraceInfo.DisplayName);
                if (display != null) {
                    if (m_LoadedTraceInfo.PageName == TraceInfo.NOT_SELECTED) {
                        if (SelectTrace(display, m_LoadedTraceInfo.TraceName)) {
                            return ScriptActionResult.Success;
                        }
                    }
                    else if (m_LoadedTraceInfo.PaneName == TraceInfo.NOT_SELECTED) {
                        if (SelectTraceOnPage(display, m_LoadedTraceInfo.PageName, m_LoadedTraceInfo.TraceName)) {
                            return ScriptActionResult.Success;
                        }
                    }
                    else {
                        if (ActivateTrace()) {
                            return ScriptActionResult.Success;
                        }
                    }
                }
            }
			return HandleError(context, Perception.Properties.Resources.IDS_ACTION_SETTRACE_ERROR_TRACENOTFOUND, ScriptActionResult.Error);
		}
		#endregion
		#region ISerialization Implementation
        /// <summary>
        /// Writes empty strings when no TraceInfo is held. NOT_SELECTED is written literally, so a
        /// page or pane left open still reads back as open through the deserializing constructor.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue(DISPLAY_NAME_KEY, m_LoadedTraceInfo != null ? m_LoadedTraceInfo.DisplayName : string.Empty);
            info.AddValue(PAGE_NAME_KEY, m_LoadedTraceInfo != null ? m_LoadedTraceInfo.PageName : string.Empty);
            info.AddValue(PANE_NAME_KEY, m_LoadedTraceInfo != null ? m_LoadedTraceInfo.PaneName : string.Empty);
            info.AddValue(TRACE_NAME_KEY, m_LoadedTraceInfo != null ? m_LoadedTraceInfo.TraceName : string.Empty);
        }
        #endregion
        #region IScriptActionInfo implementation
		Image IScriptActionInfo.Image {
			get { return Perception.Properties.Resources.userkey_setactivetrace_icon_32x32; }
		}
		string IScriptActionInfo.Text {
			get { return Perception.Properties.Resources.IDS_ACTION_SETTRACE_NAME; }
		}
		/// <summary>
		/// Only the trace name decides this: an empty trace name means not configured, whatever
		/// display, page or pane is stored.
		/// </summary>
		string IScriptActionInfo.HelpText {
			get {
                string traceName = m_LoadedTraceInfo.TraceName;

                if (string.IsNullOrEmpty(traceName)) {
                    return Perception.Properties.Resources.IDS_ACTION_SETTRACE_HELP_NOTCONFIGURED;
                }

                return string.Format(Perception.Properties.Resources.IDS_ACTION_SETTRACE_HELP, traceName);
            }
		}
		string IScriptActionInfo.Category {
			get { return Perception.Properties.Resources.IDS_ACTION_SETTRACE_CATEGORY; }
		}
        #endregion

		#region IConfigurable implementation
		/// <summary>
		/// The dialog receives every IDisplay component and a copy of the current info, so
		/// cancelling leaves m_LoadedTraceInfo untouched. On OK, the dialog's SelectedTrace is
		/// taken as is.
		/// </summary>
		DialogResult IConfigurable.Configure(IWin32Window owner) {
			using (SetActiveTracePropertiesForm dlg = new SetActiveTracePropertiesForm()) {
                dlg.SetTraces(ComponentManager.Instance.GetAllOfType<IDisplay>());
                dlg.SelectedTrace = new TraceInfo(m_LoadedTraceInfo);

                DialogResult result = dlg.ShowDialog(owner);
                if (result == DialogResult.OK) {
                    m_LoadedTraceInfo = dlg.SelectedTrace;
                }

                return result;
			}
		}
		#endregion
	}
}
