/*
 * Stores one display's layout as an XML string and, when run as a script action, loads that layout
 * into whichever display is active at the time. Configure captures the layout through a dialog.
 * GetDisplayAsXMLString replaces the display's own name in the XML with the TEMP_DISPLAY_NAME
 * token, and ExecuteAction puts the active display's name back before loading, so one saved layout
 * can be applied to any display. Holding Ctrl while the action runs captures the active display's
 * layout instead of restoring it. The XML string is the only state, and it is what serialization
 * writes and reads.
 */
using Perception.Common;
using Perception.Components;
using Perception.Interfaces;
using Perception.UserKeys.Properties;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Perception.UserKeys.Scripting
{
	public class DisplayRestoreLayoutScriptAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurableEx, IConfigurable
	{
		/// <summary>
		/// Token written in place of the display name inside the saved XML. ExecuteAction swaps it
		/// back for the active display's name.
		/// </summary>
		private const string TEMP_DISPLAY_NAME = "xxMyDisplayNamexx";

		private const string Field_DisplaySetup = "DisplaySetup";

		/// <summary>
		/// Saved layout XML. Empty means nothing has been captured yet, and a restore then fails
		/// with the no-layout message.
		/// </summary>
		private string _XMLDisplaySetup = "";

		public DisplayRestoreLayoutScriptAction()
		{
			_XMLDisplaySetup = string.Empty;
		}

		/// <summary>
		/// A missing field reads as empty, so such an entry behaves like an action that was never
		/// configured.
		/// </summary>
		internal DisplayRestoreLayoutScriptAction(SerializationInfo info, StreamingContext context)
		{
			_XMLDisplaySetup = Tools.GetValue<string>(info, Field_DisplaySetup, string.Empty);
		}

		/// <summary>
		/// A failed ExecuteAction hands its message to HandleError, and the returned result may
		/// differ from Error if the context's NotifyUser changes it.
		/// </summary>
		ScriptActionResult IScriptAction.RunAction(IScriptContext context)
		{
			string cError = "";
			if (!ExecuteAction(context.OwnerWindow, out cError))
			{
				return HandleError(context, cError, ScriptActionResult.Error);
			}
			return ScriptActionResult.Success;
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(Field_DisplaySetup, _XMLDisplaySetup);
		}

		Image IScriptActionInfo.Image
		{
			get
			{
				return Resources.RestoreDisplayLayout_32x32;
			}
		}

		string IScriptActionInfo.Text
		{
			get
			{
				return Resources.IDS_ACTION_DISPLAY_RESTORE_TEXT;
			}
		}

		string IScriptActionInfo.HelpText
		{
			get
			{
				return Resources.IDS_ACTION_DISPLAY_RESTORE_HELPTEXT;
			}
		}

		string IScriptActionInfo.Category
		{
			get
			{
				return Resources.IDS_ACTION_DISPLAY_CATEGORY;
			}
		}

		DialogResult IConfigurableEx.Configure(IWin32Window owner, IConfigurableContext context)
		{
			return Configure(owner, context);
		}

		DialogResult IConfigurable.Configure(IWin32Window owner)
		{
			return Configure(owner, null);
		}

		/// <summary>
		/// Both Configure entry points end here, and context is not used.
		/// </summary>
		private DialogResult Configure(IWin32Window owner, IConfigurableContext context)
		{
			string textDescription = ((IScriptActionInfo)this).Text;
			using (DisplayRestoreLayoutScriptActionDialog displayRestoreLayoutScriptActionDialog = new DisplayRestoreLayoutScriptActionDialog(textDescription))
			{
				// Null entries are skipped, so the dialog lists only real display names.
				System.Collections.ObjectModel.ReadOnlyCollection<IDisplay> allDisplays = GetAllDisplays();
				List<string> list = new List<string>();
				foreach (IDisplay item in allDisplays)
				{
					if (item != null)
					{
						list.Add(item.UserName);
					}
				}
				displayRestoreLayoutScriptActionDialog.SetDisplays(list);
				displayRestoreLayoutScriptActionDialog.CurrentDisplay = DisplayHelper.GetActiveDisplay();
				DialogResult dialogResult = displayRestoreLayoutScriptActionDialog.ShowDialog(owner);
				if (dialogResult == DialogResult.OK)
				{
					// Returning Cancel on either failure keeps the previous layout.
					if (displayRestoreLayoutScriptActionDialog.CurrentDisplay == null)
					{
						PerceptionMessageBox.Show(owner, Resources.IDS_ACTION_DISPLAY_RESTORE_NO_DISPLAY, textDescription, MessageBoxButtons.OK, MessageBoxIcon.Hand);
						return DialogResult.Cancel;
					}
					// The layout is taken from the dialog's CurrentDisplay, which is set above to
					// the active display.
					string displayAsXMLString = GetDisplayAsXMLString(displayRestoreLayoutScriptActionDialog.CurrentDisplay);
					if (string.IsNullOrEmpty(displayAsXMLString))
					{
						PerceptionMessageBox.Show(owner, Resources.IDS_ACTION_DISPLAY_RESTORE_NO_LAYOUT, textDescription, MessageBoxButtons.OK, MessageBoxIcon.Hand);
						return DialogResult.Cancel;
					}
					_XMLDisplaySetup = displayAsXMLString;
				}
				return dialogResult;
			}
		}

		/// <summary>
		/// Without a context nothing can be shown to the user, so the message goes to an assertion
		/// and actionResult comes back unchanged.
		/// </summary>
		private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
		{
			if (context != null)
			{
				actionResult = context.NotifyUser(this, message, actionResult);
			}
			else
			{
				percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_ERROR);
			}
			return actionResult;
		}

		private bool ExecuteAction(IWin32Window owner, out string cError)
		{
			Display activeDisplay = DisplayHelper.GetActiveDisplay();
			if (activeDisplay == null)
			{
				cError = Resources.IDS_ACTION_DISPLAY_RESTORE_NO_DISPLAY_AVAILABLE;
				return false;
			}
			// GetKeyState sets its high bit (0x8000) while the key is down, so a Ctrl-held run
			// captures instead of restoring. It returns true even when no layout could be
			// captured.
			if (Convert.ToBoolean((uint)User32.GetKeyState(VK.CONTROL) & 0x8000u))
			{
				string displayAsXMLString = GetDisplayAsXMLString(activeDisplay);
				if (!string.IsNullOrEmpty(displayAsXMLString))
				{
					_XMLDisplaySetup = displayAsXMLString;
					// The confirmation message appears only when there is an owner window.
					if (owner != null)
					{
						string text = string.Format(Resources.IDS_ACTION_DISPLAY_RESTORE_NEW_LAYOUT, activeDisplay.UserName);
						PerceptionMessageBox.Show(owner, text, ((IScriptActionInfo)this).Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
				cError = "";
				return true;
			}
			if (string.IsNullOrEmpty(_XMLDisplaySetup))
			{
				cError = Resources.IDS_ACTION_DISPLAY_RESTORE_NO_LAYOUT_AVAILABLE;
				return false;
			}
			try
			{
				// String.Replace swaps every occurrence. A layout saved from display "Main" holds
				// the TEMP_DISPLAY_NAME token, and run on display "Review" that token becomes
				// <Name>Review</Name> before loading.
				string oldValue = $"<Name>{activeDisplay.UserName}</Name>";
				string oldValue2 = $"<Name>{TEMP_DISPLAY_NAME}</Name>";
				string xMLString = _XMLDisplaySetup.Replace(oldValue2, oldValue);
				// Any exception from loading is caught and ignored, and the action still reports
				// success.
				PersistencyHelperFunctions.LoadDisplayCmpFromXMLString(activeDisplay, xMLString);
			}
			catch
			{
			}
			cError = string.Empty;
			return true;
		}

		/// <summary>
		/// Returns an empty collection when there is no program or component manager. It also
		/// returns an empty collection when the lookup throws, after the failure goes to the
		/// assertion helper.
		/// </summary>
		private System.Collections.ObjectModel.ReadOnlyCollection<IDisplay> GetAllDisplays()
		{
			System.Collections.ObjectModel.ReadOnlyCollection<IDisplay> result = new System.Collections.ObjectModel.ReadOnlyCollection<IDisplay>(new List<IDisplay>());
			if (ProgramProvider.Program != null && ProgramProvider.Program.ComponentManager != null)
			{
				try
				{
					result = ((IManager<ISheetComponent>)ProgramProvider.Program.ComponentManager).GetAllOfType<IDisplay>();
				}
				catch (Exception ex)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				}
			}
			return result;
		}

		/// <summary>
		/// Every &lt;Name&gt; element equal to the display's user name is replaced, so the stored
		/// XML is no longer tied to one display.
		/// </summary>
		private string GetDisplayAsXMLString(Display aDisplay)
		{
			PersistencyHelperFunctions.SaveDisplayCmpToXMLString(aDisplay, out var cString);
			string oldValue = $"<Name>{aDisplay.UserName}</Name>";
			string newValue = $"<Name>{TEMP_DISPLAY_NAME}</Name>";
			return cString.Replace(oldValue, newValue);
		}
	}
}
