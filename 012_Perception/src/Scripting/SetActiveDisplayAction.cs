/*
 * Makes one chosen display the active display of the component manager. The action holds the
 * display object and also remembers its last known user name, kept current through the display's
 * UserNameChanged event. That name lets the action find a display again after it was removed and
 * another with the same name exists, or after loading. Serialization stores only the name,
 * OnDeserialization resolves it, and Configure lets the user pick from all displays by name. The
 * manager's removal event clears the held display, and disposal unhooks both the manager and the
 * display.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Drawing;
using System.Security.Permissions;

using System.Windows.Forms;

using Perception.Interfaces;
using Perception.Properties;
using Perception.Components;
using Perception.Sheets;
using Perception.Win32;

namespace Perception.Scripting
{
	[SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
	public class SetActiveDisplayAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable, IDeserializationCallback, IDisposable
	{
		private IDisplay m_SelectedDisplay = null;
		private string m_LoadedDisplayName = string.Empty;
		/// <summary>
		/// These two flags make Dispose run its cleanup once and ignore any call made while it is
		/// already running.
		/// </summary>
		private bool m_bDisposed;
		private bool m_bDisposing;

		public SetActiveDisplayAction()
		{
			Display = null;
			HookComponentManager();
		}

		private delegate void SetActiveDisplayDelegate(IDisplay display);

		public SetActiveDisplayAction(SerializationInfo info, StreamingContext context)
		{
			m_LoadedDisplayName = Tools.GetValue<string>(info, DISPLAY_NAME_KEY, string.Empty);
			HookComponentManager();
		}

		/// <summary>
		/// When no display is held, the getter falls back to the manager's current active display
		/// and hooks it. RunAction and HelpText read the field instead and so skip this fallback.
		/// </summary>
		private IDisplay Display
		{
			get
			{
				if (m_SelectedDisplay == null)
					SetDisplayInternal(ComponentManager.Instance.ActiveDisplay);

				return m_SelectedDisplay;
			}
			set
			{
				SetDisplayInternal(value);
			}
		}

		/// <summary>
		/// Every change moves the UserNameChanged subscription from the old display to the new one,
		/// so at most one display is hooked. Setting null keeps the last name, which RunAction uses
		/// to look the display up again.
		/// </summary>
		private void SetDisplayInternal(IDisplay newDisp)
		{
			UnhookDisplay(m_SelectedDisplay);
			m_SelectedDisplay = newDisp;
			if (m_SelectedDisplay != null)
			{
				m_strLastValidDisplayName = m_SelectedDisplay.UserName;
				HookDisplay(m_SelectedDisplay);
			}
		}

		private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
		{
			if(context != null)
				actionResult = context.NotifyUser(this, message, actionResult);
			else
				percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_ERROR);
			return actionResult;
		}

		private const string DISPLAY_NAME_KEY = "DisplayName";

		private void UnhookComponentManager()
		{
			ComponentManager.Instance.ItemRemoved -= Instance_ItemRemoved;
		}

		private void HookComponentManager()
		{
			ComponentManager.Instance.ItemRemoved += Instance_ItemRemoved;
		}

		private void HookDisplay(IDisplay SelectedDisplay)
		{
			if (SelectedDisplay == null)
				return;
			SelectedDisplay.UserNameChanged += new EventHandler(SelectedDisplay_UserNameChanged);
		}

		private void UnhookDisplay(IDisplay SelectedDisplay)
		{
			if (SelectedDisplay == null)
				return;
			SelectedDisplay.UserNameChanged -= new EventHandler(SelectedDisplay_UserNameChanged);
		}

		private string m_strLastValidDisplayName = string.Empty;

		private void SelectedDisplay_UserNameChanged(object sender, EventArgs e)
		{
			if (m_SelectedDisplay != null)
			{
				m_strLastValidDisplayName = m_SelectedDisplay.UserName;
			}
		}

		/// <summary>
		/// Releases and unhooks the removed display but keeps the remembered name, so a display
		/// added later under that name is found on the next run.
		/// </summary>
		private void Instance_ItemRemoved(object sender, GenericEventArgs<ISheetComponent> e)
		{
			if (m_SelectedDisplay == e.Data)
			{
				Display = null;
			}
		}

		#region IScriptAction Members

		ScriptActionResult IScriptAction.RunAction(IScriptContext context)
		{
			// For example, display "Plot 1" is removed and a new display named "Plot 1" is added.
			// The field is null, so the lookup by the remembered name finds the new display and
			// stores it, and later runs use it directly.
			IDisplay display = m_SelectedDisplay;
			if (display == null)
			{
				if (!string.IsNullOrEmpty(m_strLastValidDisplayName))
					display = Display = GetDisplayByName(m_strLastValidDisplayName);
				if (display == null)
					return HandleError(context, Resources.IDS_ACTION_SETACTIVEDISPLAY_ERROR_DISPLAYNOTFOUND, ScriptActionResult.Error);
			}
			// Display is non-null here, because either the field was already set or the lookup
			// just stored a match.
			SetActiveDisplay(Display);
			return ScriptActionResult.Success;
		}

		#endregion

		#region ISerializable Members

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Falls back to the remembered name when no display is held or its name is empty, so a
			// removed display still saves its name.
			IDisplay display = m_SelectedDisplay;
			string displayName = display == null ? string.Empty : display.UserName;
			if (string.IsNullOrEmpty(displayName))
				displayName = m_strLastValidDisplayName;
			info.AddValue(DISPLAY_NAME_KEY, displayName);
		}

		#endregion

		#region IScriptActionInfo Members

		Image IScriptActionInfo.Image
		{
			get { return Resources.userkey_setactive_icon_32x32; }
		}

		string IScriptActionInfo.Text
		{
			get { return Resources.IDS_ACTION_SETACTIVEDISPLAY_NAME; }
		}

		string IScriptActionInfo.HelpText
		{
			get 
			{
				IDisplay display = m_SelectedDisplay;
				if(display == null)
					return Resources.IDS_ACTION_SETACTIVEDISPLAY_HELP_NOTCONFIGURED;

				return string.Format(Resources.IDS_ACTION_SETACTIVEDISPLAY_HELP, display.UserName);
			}
		}

		string IScriptActionInfo.Category
		{
			get { return Resources.IDS_ACTION_SETACTIVEDISPLAY_CATEGORY; }
		}

		#endregion

		#region IConfigurable Members

		DialogResult IConfigurable.Configure(IWin32Window owner)
		{
			using (SetActiveDisplayPropertiesForm frm = new SetActiveDisplayPropertiesForm())
			{
				List<string> displayNames = new List<string>();
				foreach (IDisplay display in ComponentManager.Instance.GetAllOfType<IDisplay>())
				{
					if (display != null)
						displayNames.Add(display.UserName);
				}
				frm.SetDisplays(displayNames);
				// Reading Display preselects the held display or, when none is held, the manager's
				// active display. The read also stores and hooks that display.
				IDisplay display1 = Display;
				if(Display == null)
					display1 = ComponentManager.Instance.ActiveDisplay;
				frm.SelectedDisplay = display1 == null ? string.Empty : display1.UserName;
				DialogResult result = frm.ShowDialog(owner);
				if (result == System.Windows.Forms.DialogResult.OK)
				{
					string strDisplayName = frm.SelectedDisplay;
					// A name that matches no display leaves no display held.
					Display = GetDisplayByName(strDisplayName);
				}
				return result;
			}
		}

		#endregion

		#region IDeserializationCallback Members

		public void OnDeserialization(object sender)
		{
			if (!string.IsNullOrEmpty(m_LoadedDisplayName))
			{
				m_strLastValidDisplayName = m_LoadedDisplayName;
				Display = GetDisplayByName(m_LoadedDisplayName);
				m_LoadedDisplayName = string.Empty;
			}
		}
		/// <summary>
		/// Returns the first display whose user name matches exactly, using a case-sensitive,
		/// culture-sensitive comparison, or null when none matches.
		/// </summary>
		private IDisplay GetDisplayByName(string displayName)
		{
			foreach (IDisplay display in ComponentManager.Instance.GetAllOfType<IDisplay>())
			{
				if (display != null)
				{
					if (string.Compare(display.UserName, displayName) == 0)
						return display;
				}
			}
			return null;
		}

		#endregion

		/// <summary>
		/// The finalizer runs the same cleanup as Dispose.
		/// </summary>
		~SetActiveDisplayAction()
		{
			Dispose(false);
		}

		private void SetActiveDisplay(IDisplay display)
		{
			// Called off the workbook's UI thread, the method queues itself onto that thread with
			// BeginInvoke and returns at once. The active display is therefore set on the UI
			// thread, and RunAction reports success without waiting for it.
			Workbook wb = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
			if (wb.InvokeRequired)
				wb.BeginInvoke(new SetActiveDisplayDelegate(SetActiveDisplay), display);
			else
				ComponentManager.Instance.ActiveDisplay = display;
		}

		#region IDisposable Members

		void IDisposable.Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Setting Display to null also unhooks the held display's UserNameChanged event, so the
		/// display keeps no reference back to the action.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if ((m_bDisposed) || (m_bDisposing)) return;
			m_bDisposing = true;
			UnhookComponentManager();
			Display = null;
			m_bDisposed = true;
			m_bDisposing = false;
		}

		#endregion
	}
}
