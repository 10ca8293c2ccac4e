/*
 * A WinForms user control that turns button clicks into cursor navigation commands on the
 * CursorNavigation object held by the shared UserKeyManager singleton. Most handlers first set
 * that object's NavigationAction and then execute a left or right search key, so the action and
 * the direction together pick the move. When the key reports failure, the result is turned into
 * text and shown in a message box. All navigation buttons are enabled or disabled together from
 * the embedded active-trace control, both when the handle is created and whenever that control
 * raises its change event. Properties and XML load/save forward to the manager, and CleanUp,
 * called from Dispose, drops the manager reference and the event subscription.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Perception.WavCalc;
using Perception.Common;
using Perception.XmlTools;
using Perception.UserKeys.Commands;

namespace Perception.UserKeys
{
	/// <summary>
	/// Summary description for CursorNavigationControl.
	/// </summary>
	public partial class CursorNavigationControl : UserControl
	{
		/// <summary>
		/// Set once by CleanUp so that a second Dispose call does no further work.
		/// </summary>
		private bool m_bDisposed;
		/// <summary>
		/// Reference to the process-wide manager; every property, handler and XML call goes through
		/// it, and CleanUp sets it to null.
		/// </summary>
		private UserKeyManager m_UserkeyManager = null;


		#region Constructors
		/// <summary>
		/// The manager is fetched before InitializeComponent, so it is present before any
		/// designer-created control exists. The subscription follows InitializeComponent because
		/// activeTraceControl is only created there.
		/// </summary>
		public CursorNavigationControl()
		{
			m_UserkeyManager = UserKeyManager.Instance;
			InitializeComponent();
			activeTraceControl.ActiveTraceChanged += new Usercontrols.ActiveTraceControl.ActiveTraceChangedDelegate(activeTraceControl_ActiveTraceChanged);
		}

		/// <summary>
		/// The flag from the active-trace control is passed straight through, so all buttons follow
		/// whether a valid trace is active.
		/// </summary>
		private void activeTraceControl_ActiveTraceChanged(bool valid)
		{
			EnableButtons(valid);
		}

		/// <summary>
		/// Runs after base.OnHandleCreated so the handle exists before EnableButtons checks
		/// InvokeRequired. The initial button state comes from the bool returned by SetActiveTrace.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			EnableButtons(activeTraceControl.SetActiveTrace());
		}



		#endregion Constructors



		/// <summary>
		/// Reports design time if either the inherited flag or the LicenseManager usage mode says
		/// so. The inherited DesignMode alone is false in a constructor and in controls nested
		/// inside another designed control.
		/// </summary>
		protected bool DesignMode
		{
			get
			{
				if (base.DesignMode)
					return true;
				if (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
					return true;

				return false;
			}
		}


		/// <summary>
		/// LevelCrossingType 
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public CrossingType LevelCrossingType
		{
			// No local field backs this property; the value lives on the manager's
			// CursorNavigation, so every view of that manager sees the same setting.
			get { return m_UserkeyManager.CursorNavigation.LevelCrossingType; }
			set { m_UserkeyManager.CursorNavigation.LevelCrossingType = value; }
		}


		/// <summary>
		/// Level to cross
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string LevelCrossingLevel
		{
			// The level is kept as a string and passed through unparsed, like StepSize and
			// Xposition below.
			get { return m_UserkeyManager.CursorNavigation.LevelCrossingLevel; }
			set { m_UserkeyManager.CursorNavigation.LevelCrossingLevel = value; }
		}

		/// <summary>
		/// Step Size
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string StepSize
		{
			get { return m_UserkeyManager.CursorNavigation.StepSize; }
			set { m_UserkeyManager.CursorNavigation.StepSize = value; }
		}

		/// <summary>
		/// X position
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string Xposition
		{
			// Also used to seed the X-position dialog in btnGotoXPosition_Click.
			get { return m_UserkeyManager.CursorNavigation.Xposition; }
			set { m_UserkeyManager.CursorNavigation.Xposition = value; }
		}


       /// <summary>
       /// May be called from any thread, since the active-trace event can fire off the UI thread.
       /// </summary>
       private void EnableButtons(bool bEnabled)
        {
            // Off the UI thread, the call is queued with BeginInvoke so the caller does not block.
            // The method then runs again on the UI thread with the same flag and returns here.
            if (InvokeRequired)
            {
                this.BeginInvoke((System.Action<bool>)EnableButtons, bEnabled);
                return;
            }

            // Sets all twenty navigation buttons to the same state. A new button added to the
            // designer has to be listed here as well, or it stays enabled when no trace is valid.
            btnGotoLocalMaxBackwards.Enabled = bEnabled;
			btnGotoLocalMaxForwards.Enabled = bEnabled;
			btnGotoLocalMinBackwards.Enabled = bEnabled;
			btnGotoLocalMinForwards.Enabled = bEnabled;
			btnSearchPrevLevelCrossing.Enabled = bEnabled;
			btnSearchNextLevelCrossing.Enabled = bEnabled;
			btnStepBack.Enabled = bEnabled;
			btnStepForward.Enabled = bEnabled;
			btnPrevTrigger.Enabled = bEnabled;
			btnNextTrigger.Enabled = bEnabled;
			btnPreviousMarker.Enabled = bEnabled;
			btnNextMarker.Enabled = bEnabled;
			btnNextVoiceMark.Enabled = bEnabled;
			btnPrevVoiceMark.Enabled = bEnabled;
			btnGotoMax.Enabled = bEnabled;
			btnGotoXPosition.Enabled = bEnabled;
			btnGotoMin.Enabled = bEnabled;
			btnSetInactiveCursor.Enabled = bEnabled;
			btnSwapCursors.Enabled = bEnabled;
			btnSlopeBetweenCursors.Enabled = bEnabled;
		}


		/// <summary>
		/// Casts with "as", so the handlers depend on the manager holding a CursorNavigation
		/// instance here.
		/// </summary>
		private CursorNavigation CursorNavigation
		{
			get { return m_UserkeyManager.CursorNavigation as CursorNavigation; }
		}


		/// <summary>
		/// NavigationAction is stored on the shared object and read by ExecuteNavigationKey, so it
		/// must be set first. For example, FindLocalMax plus SearchLeft looks for the previous
		/// local maximum, and FindLocalMax plus SearchRight in the next handler looks for the next
		/// one.
		/// </summary>
		private void btnGotoLocalMaxBackwards_Click(object sender, System.EventArgs e)
		{
			this.CursorNavigation.NavigationAction = navigationSearchAction.FindLocalMax;

			NavigationKeyActionResultType Result;
			if (!this.CursorNavigation.ExecuteNavigationKey(navigationKey.SearchLeft, out Result))
			{
				// Converts the failure result to readable text, using the same information-box
				// pattern as the other search handlers.
				string sMessage = NavigationKeyActionInfo.ActionResult2String(Result);
				PerceptionMessageBox.Show(this,sMessage,Properties.Resources.TITLE_NAVIGATION_KEY_ACTION,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		private void btnGotoLocalMaxForwards_Click(object sender, System.EventArgs e)
		{
			this.CursorNavigation.NavigationAction = navigationSearchAction.FindLocalMax;

			NavigationKeyActionResultType Result;
			if (!this.CursorNavigation.ExecuteNavigationKey(navigationKey.SearchRight, out Result))
			{
				string sMessage = NavigationKeyActionInfo.ActionResult2String(Result);
				PerceptionMessageBox.Show(this,sMessage,Properties.Resources.TITLE_NAVIGATION_KEY_ACTION,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		private void btnGotoLocalMinBackwards_Click(object sender, System.EventArgs e)
		{
			this.CursorNavigation.NavigationAction = navigationSearchAction.FindLocalMin;

			NavigationKeyActionResultType Result;
			if (!this.CursorNavigation.ExecuteNavigationKey(navigationKey.SearchLeft, out Result))
			{
				string sMessage = NavigationKeyActionInfo.ActionResult2String(Result);
				PerceptionMessageBox.Show(this,sMessage,Properties.Resources.TITLE_NAVIGATION_KEY_ACTION,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		private void btnGotoLocalMinForwards_Click(object sender, System.EventArgs e)
		{
			this.CursorNavigation.NavigationAction = navigationSearchAction.FindLocalMin;

			NavigationKeyActionResultType Result;
			if (!this.CursorNavigation.ExecuteNavigationKey(navigationKey.SearchRight, out Result))
			{
				string sMessage = NavigationKeyActionInfo.ActionResult2String(Result);
				PerceptionMessageBox.Show(this,sMessage,Properties.Resources.TITLE_NAVIGATION_KEY_ACTION,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// A level-crossing search uses the LevelCrossingType and LevelCrossingLevel values already
		/// stored on the CursorNavigation object.
		/// </summary>
		private void btnSearchPrevLevelCrossing_Click(object sender, System.EventArgs e)
		{
			this.CursorNavigation.NavigationAction = navigationSearchAction.FindLevelCrossing;

			NavigationKeyActionResultType Result;
			if (!this.CursorNavigation.ExecuteNavigationKey(navigationKey.SearchLeft, out Result))
			{
				string sMessage = NavigationKeyActionInfo.ActionResult2String(Result);
				PerceptionMessageBox.Show(this,sMessage,Properties.Resources.TITLE_NAVIGATION_KEY_ACTION,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		private void btnSearchNextLevelCrossing_Click(object sender, System.EventArgs e)
		{
			this.CursorNavigation.NavigationAction = navigationSearchAction.FindLevelCrossing;

			NavigationKeyActionResultType Result;
			if (!this.CursorNavigation.ExecuteNavigationKey(navigationKey.SearchRight, out Result))
			{
				string sMessage = NavigationKeyActionInfo.ActionResult2String(Result);
				PerceptionMessageBox.Show(this,sMessage,Properties.Resources.TITLE_NAVIGATION_KEY_ACTION,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// A step uses the stored StepSize. The result is not checked in this handler, so a failed
		/// step back shows no message.
		/// </summary>
		private void btnStepBack_Click(object sender, System.EventArgs e)
		{
			this.CursorNavigation.NavigationAction = navigationSearchAction.Step;

			NavigationKeyActionResultType Result;
			this.CursorNavigation.ExecuteNavigationKey(navigationKey.SearchLeft, out Result);
		}

		private void btnStepForward_Click(object sender, System.EventArgs e)
		{
			this.CursorNavigation.NavigationAction = navigationSearchAction.Step;

			NavigationKeyActionResultType Result;
			if (!this.CursorNavigation.ExecuteNavigationKey(navigationKey.SearchRight, out Result))
			{
				string sMessage = NavigationKeyActionInfo.ActionResult2String(Result);
				PerceptionMessageBox.Show(this,sMessage,Properties.Resources.TITLE_NAVIGATION_KEY_ACTION,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		private void btnPrevTrigger_Click(object sender, System.EventArgs e)
		{
			this.CursorNavigation.NavigationAction = navigationSearchAction.Trigger;

			NavigationKeyActionResultType Result;
			if (!this.CursorNavigation.ExecuteNavigationKey(navigationKey.SearchLeft, out Result))
			{
				string sMessage = NavigationKeyActionInfo.ActionResult2String(Result);
				PerceptionMessageBox.Show(this,sMessage,Properties.Resources.TITLE_NAVIGATION_KEY_ACTION,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		private void btnNextTrigger_Click(object sender, System.EventArgs e)
		{
			this.CursorNavigation.NavigationAction = navigationSearchAction.Trigger;

			NavigationKeyActionResultType Result;
			if (!this.CursorNavigation.ExecuteNavigationKey(navigationKey.SearchRight, out Result))
			{
				string sMessage = NavigationKeyActionInfo.ActionResult2String(Result);
				PerceptionMessageBox.Show(this,sMessage,Properties.Resources.TITLE_NAVIGATION_KEY_ACTION,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// No NavigationAction is set here, because GotoAbsoluteMaximum names its target by itself
		/// and any action left over from an earlier search does not apply.
		/// </summary>
		private void btnGotoMax_Click(object sender, System.EventArgs e)
		{
			NavigationKeyActionResultType Result;
			if (!this.CursorNavigation.ExecuteNavigationKey(navigationKey.GotoAbsoluteMaximum, out Result))
			{
				string sMessage = NavigationKeyActionInfo.ActionResult2String(Result);
				PerceptionMessageBox.Show(this,sMessage,Properties.Resources.TITLE_NAVIGATION_KEY_ACTION,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		private void btnGotoMin_Click(object sender, System.EventArgs e)
		{
			NavigationKeyActionResultType Result;
			if (!this.CursorNavigation.ExecuteNavigationKey(navigationKey.GotoAbsoluteMinimum, out Result))
			{
				string sMessage = NavigationKeyActionInfo.ActionResult2String(Result);
				PerceptionMessageBox.Show(this,sMessage,Properties.Resources.TITLE_NAVIGATION_KEY_ACTION,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		private void btnPreviousMarker_Click(object sender, System.EventArgs e)
		{
			this.CursorNavigation.NavigationAction = navigationSearchAction.Marker;

			NavigationKeyActionResultType Result;
			if (!this.CursorNavigation.ExecuteNavigationKey(navigationKey.SearchLeft, out Result))
			{
				string sMessage = NavigationKeyActionInfo.ActionResult2String(Result);
				PerceptionMessageBox.Show(this,sMessage,Properties.Resources.TITLE_NAVIGATION_KEY_ACTION,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		private void btnNextMarker_Click(object sender, System.EventArgs e)
		{
			this.CursorNavigation.NavigationAction = navigationSearchAction.Marker;

			NavigationKeyActionResultType Result;
			if (!this.CursorNavigation.ExecuteNavigationKey(navigationKey.SearchRight, out Result))
			{
				string sMessage = NavigationKeyActionInfo.ActionResult2String(Result);
				PerceptionMessageBox.Show(this,sMessage,Properties.Resources.TITLE_NAVIGATION_KEY_ACTION,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		private void btnPrevVoiceMark_Click(object sender, System.EventArgs e)
		{
			this.CursorNavigation.NavigationAction = navigationSearchAction.VoiceMark;

			NavigationKeyActionResultType Result;
			if (!this.CursorNavigation.ExecuteNavigationKey(navigationKey.SearchLeft, out Result))
			{
				string sMessage = NavigationKeyActionInfo.ActionResult2String(Result);
				PerceptionMessageBox.Show(this,sMessage,Properties.Resources.TITLE_NAVIGATION_KEY_ACTION,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		private void btnNextVoiceMark_Click(object sender, System.EventArgs e)
		{
			this.CursorNavigation.NavigationAction = navigationSearchAction.VoiceMark;

			NavigationKeyActionResultType Result;
			if (!this.CursorNavigation.ExecuteNavigationKey(navigationKey.SearchRight, out Result))
			{
				string sMessage = NavigationKeyActionInfo.ActionResult2String(Result);
				PerceptionMessageBox.Show(this,sMessage,Properties.Resources.TITLE_NAVIGATION_KEY_ACTION,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// The dialog starts from the current X position and centering flag. Only OK writes the new
		/// values back and runs GotoXPosition, so Cancel leaves the navigation state unchanged. The
		/// key's result is not shown.
		/// </summary>
		private void btnGotoXPosition_Click(object sender, System.EventArgs e)
		{
			XValueForm frmXValue = new XValueForm();
			frmXValue.cXValue = m_UserkeyManager.CursorNavigation.Xposition;
			frmXValue.CenterDisplayOnCursor = m_UserkeyManager.CursorNavigation.CenterDisplayOnCursor;
			if (frmXValue.ShowDialog(this) == DialogResult.OK)
			{
				this.CursorNavigation.Xposition = frmXValue.cXValue;
				this.CursorNavigation.CenterDisplayOnCursor = frmXValue.CenterDisplayOnCursor;

				NavigationKeyActionResultType Result;
				this.CursorNavigation.ExecuteNavigationKey(navigationKey.GotoXPosition, out Result);
			}
		}

		/// <summary>
		/// This handler and the next two run keys that need no NavigationAction and do not check
		/// the result.
		/// </summary>
		private void btnSetInactiveCursor_Click(object sender, System.EventArgs e)
		{
			NavigationKeyActionResultType Result;
			this.CursorNavigation.ExecuteNavigationKey(navigationKey.SetInactiveCursor, out Result);
		}

		private void btnSwapCursors_Click(object sender, System.EventArgs e)
		{
			NavigationKeyActionResultType Result;
			this.CursorNavigation.ExecuteNavigationKey(navigationKey.SwapCursors, out Result);
		}

		private void btnSlopeBetweenCursors_Click(object sender, System.EventArgs e)
		{
			NavigationKeyActionResultType Result;
			this.CursorNavigation.ExecuteNavigationKey(navigationKey.SlopeBetweenCursors, out Result);
		}


		#region Save/load to/from xml files

		/// <summary>
		/// Save the control's and manager's data to the xml data file
		/// </summary>
		/// <param name="xmlDoc"></param>
		/// <param name="xmlNode"></param>
		/// <returns></returns>
		public bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
		{
			// Saves the manager's state, not just this control's state. All the values the
			// properties expose are written through this call.
			return m_UserkeyManager.SaveToXml(xmlDoc, xmlNode);
		}

		/// <summary>
		/// Load the manager's data from the xml file
		/// </summary>
		/// <param name="xmlNode"></param>
		/// <returns></returns>
		public bool LoadFromXml(XmlNode xmlNode)
		{
			// Loads into the shared manager, so the new values take effect at once for anything
			// else that uses the manager.
			return m_UserkeyManager.LoadFromXml(xmlNode);
		}


		#endregion

		#region Cleanup
		/// <summary>
		/// Called from Dispose, which can run more than once, so the flag makes repeat calls return
		/// early.
		/// </summary>
		private void CleanUp()
		{
			if (m_bDisposed)
				return;

			try
			{
				// After this, the properties and handlers can no longer reach the manager.
				m_UserkeyManager = null;
				// Removing the handler stops the active-trace control from calling EnableButtons
				// on a disposed control. Any exception here is swallowed so that Dispose can
				// continue.
				activeTraceControl.ActiveTraceChanged -= new Usercontrols.ActiveTraceControl.ActiveTraceChangedDelegate(activeTraceControl_ActiveTraceChanged);
			}
			catch { }

			// Set outside the try, so a failure while unsubscribing still marks the control as
			// cleaned up.
			m_bDisposed = true;
		}

		#endregion

		/// <summary>
		/// Context-menu "properties" item: opens the manager's cursor-navigation settings editor
		/// with this control as owner.
		/// </summary>
		private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			m_UserkeyManager.EditCursorNavigationProperties(this);
		}
	}
}
