/*
 * A serializable script action that brings a chosen sheet to the front. The sheet is either picked
 * in Configure or restored from a stored control name and user name. GetSheet resolves those names
 * through SheetManager when deserialization completes, and again on demand in RunAction and
 * Configure. Each instance subscribes to the sheet manager's removal event when constructed, so a
 * removed sheet is forgotten, and it unsubscribes in Dispose. RunAction reports an error through
 * the script context when no sheet resolves; otherwise it shows the sheet on the primary
 * workbook's thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using Perception.CSI.Support;
using Perception.Interfaces;
using Perception.Sheets;
using Perception.Win32;
using Perception.ManagedExport;
using Perception.DXperience;

namespace Perception.Scripting {
	[Serializable]
	public class SetActiveSheetScriptAction : IDeserializationCallback, IScriptAction, ISerializable, IScriptActionInfo, IConfigurable, IDisposable {
		#region Serialization Constants
		private const string FieldSheetName = "SheetName";
		private const string FieldSheetUserName = "SheetUserName";
		#endregion

		private ISheet m_Sheet = null;
		/// <summary>
		/// Names read from serialized data are held here until GetSheet resolves them, then
		/// cleared. GetObjectData writes them back while no sheet is held, so a reference that has
		/// not yet resolved survives a re-save.
		/// </summary>
		private string m_LoadedSheetName = string.Empty;
		private string m_LoadedSheetUserName = string.Empty;
		#region Properties
		/// <summary>
		/// Reading through this property caches the manager's active sheet in m_Sheet when none is
		/// held.
		/// </summary>
		private ISheet Sheet {
			get {
				if (m_Sheet == null) {
					m_Sheet = SheetManager.Instance.GetActiveSheet();
				}
				return m_Sheet;
			}
			set { 
				m_Sheet = value;
			}
		}
		#endregion
		#region Construction
		public SetActiveSheetScriptAction() {
			Sheet = null;
			HookSheetManager();
		}
		public SetActiveSheetScriptAction(SerializationInfo info, StreamingContext context) {
			m_LoadedSheetName = Tools.GetValue<string>(info, FieldSheetName, string.Empty);
			// The user name falls back to the control name when the stream lacks it.
			m_LoadedSheetUserName = Tools.GetValue<string>(info, FieldSheetUserName, m_LoadedSheetName);

			// This constructor does not chain to the parameterless one, so it hooks the event
			// itself. Either way, the instance must be disposed to unhook it.
			HookSheetManager();
		}
		#endregion
		#region Helpers
		/// <summary>
		/// With a context, the user's response from NotifyUser replaces the passed result. Without
		/// one, the message is raised as a warning assertion and the passed result is returned
		/// unchanged.
		/// </summary>
		private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult) {
			if (context != null) {
				actionResult = context.NotifyUser(this, message, actionResult);
			}
			else {
				percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.Warning);
			}
			return actionResult;
		}
		#endregion
		#region Methods
		private void UnhookSheetManager() {
         SheetManager.Instance.ItemRemoved -= Instance_ItemRemoved;
		}
		private void HookSheetManager() {
         SheetManager.Instance.ItemRemoved += Instance_ItemRemoved;
		}
		/// <summary>
		/// Sheets are compared by reference. Once the held sheet is removed, the stored names are
		/// already empty (GetSheet cleared them on success, or Configure never set them), so
		/// RunAction reports an error until the action is reconfigured.
		/// </summary>
		private void Instance_ItemRemoved(object sender, GenericEventArgs<ISheet> e) {
			if (m_Sheet == e.Data) {
				Sheet = null;
			}
		}
		#endregion
		#region IScriptAction Implementation
		/// <summary>
		/// Retrying GetSheet here lets a sheet that was missing at load time still be found by its
		/// stored names.
		/// </summary>
		ScriptActionResult IScriptAction.RunAction(IScriptContext context) {
			if(null == m_Sheet)
			{
			  GetSheet();
			}
			ISheet sheetOpened = m_Sheet;
			if (sheetOpened == null) {
				return HandleError(context, Perception.Properties.Resources.IDS_ACTION_SETACTIVESHEET_ERROR, ScriptActionResult.Error);
			}
			ShowActiveSheet(sheetOpened);
			return ScriptActionResult.Success;
		}
		delegate void ShowActiveSheetDelegate(ISheet activeSheet);
		/// <summary>
		/// When called off the primary workbook's thread, the call is re-posted asynchronously with
		/// BeginInvoke. In that case RunAction returns Success before the sheet is actually shown.
		/// </summary>
		private void ShowActiveSheet(ISheet activeSheet) {
			Workbook workbench = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
			if (workbench.InvokeRequired) {
				workbench.BeginInvoke(new ShowActiveSheetDelegate(ShowActiveSheet), activeSheet);
				return;
			}
			SheetManager.Instance.Show(activeSheet);
		}
		#endregion

      #region Serialization
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
          ISheet activeSheet = m_Sheet;
          Control activeControl = m_Sheet as Control;
          // The control name is stored as the lookup key alongside the user name. The still-held
          // loaded names are written when no sheet is resolved.
          string sheetName = (activeControl != null) ? activeControl.Name : m_LoadedSheetName;
          string sheetUserName = (activeSheet != null) ? activeSheet.UserName : m_LoadedSheetUserName;

          info.AddValue(FieldSheetName, sheetName);
          info.AddValue(FieldSheetUserName, sheetUserName);
      }
      #endregion

      #region IScriptActionInfo Implementation
		Image IScriptActionInfo.Image {
			get { return Perception.Properties.Resources.userkey_setactivesheet_icon_32x32; }
		}
		string IScriptActionInfo.Text {
			get { return Perception.Properties.Resources.IDS_ACTION_SETACTIVESHEET_NAME; }
		}
		/// <summary>
		/// Only m_Sheet is read, so a loaded action whose sheet has not resolved yet shows the
		/// not-configured text.
		/// </summary>
		string IScriptActionInfo.HelpText {
			get {
				ISheet activeSheet = m_Sheet;

				if (activeSheet == null) {
					return Perception.Properties.Resources.IDS_ACTION_SETACTIVESHEET_HELP_NOTCONFIGURED;
				}

				return string.Format(Perception.Properties.Resources.IDS_ACTION_SETACTIVESHEET_HELP, activeSheet.UserName);
			}
		}
		string IScriptActionInfo.Category {
			get { return Perception.Properties.Resources.IDS_ACTION_SETACTIVESHEET_CATEGORY; }
		}
		#endregion
		#region IConfigurable Implementation
		DialogResult IConfigurable.Configure(IWin32Window owner) {
			using (SelectSheetPropertiesForm dlg = new SelectSheetPropertiesForm(Perception.Properties.Resources.IDS_ACTION_SETACTIVESHEET_NAME)) {
				List<string> sheetNames = new List<string>();
                // Null entries in the sheet manager are skipped; the dialog lists user names only.
                foreach (ISheet iSheet in SheetManager.Instance) {
                    if ( null != iSheet ) {
                        sheetNames.Add(iSheet.UserName);
                    }
                }
				dlg.SetSheets( sheetNames );
				// The dialog preselects the active sheet when nothing is chosen yet, without
				// storing it.
				if (null == m_Sheet) {
					GetSheet();
				}
				ISheet activeSheet = m_Sheet ?? SheetManager.Instance.GetActiveSheet();
				dlg.SelectedSheet = (activeSheet != null) ? activeSheet.UserName : string.Empty;

				DialogResult result = dlg.ShowDialog(owner);
				if (result == DialogResult.OK) {
					string sheetUserName = dlg.SelectedSheet;
					// The chosen user name is resolved through the manager's indexer. Cancelling
					// leaves the held sheet and the stored names unchanged.
					Sheet = SheetManager.Instance[sheetUserName];
				}
				return result;
			}
		}
		#endregion

		#region IDeserializationCallback implementation
		void IDeserializationCallback.OnDeserialization(object sender) {
			GetSheet();
		}
		#endregion
		/// <summary>
		/// Both stored names are required, and the lookup uses the user name together with the
		/// control name. The names are cleared only on success, so a failed lookup can be retried
		/// later by RunAction or Configure.
		/// </summary>
		private void GetSheet() {
			if (string.IsNullOrEmpty(m_LoadedSheetUserName)) {
				return;
			}
			if (string.IsNullOrEmpty(m_LoadedSheetName)) {
				return;
			}
			m_Sheet = SheetManager.Instance.GetSheetByName(m_LoadedSheetUserName, m_LoadedSheetName);
			if (m_Sheet != null) {
				m_LoadedSheetName = string.Empty;
				m_LoadedSheetUserName = string.Empty;
			}
		}
		#region IDispose Implementation
		void IDisposable.Dispose() {
			UnhookSheetManager();
		}
		#endregion
	}
}
