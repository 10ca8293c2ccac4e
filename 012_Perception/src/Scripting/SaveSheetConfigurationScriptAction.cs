/*
 * Saves one sheet's configuration to a file path the user chooses. Configure sets the sheet and
 * path through SaveSheetConfigurationPropertiesForm. GetObjectData writes the sheet's control
 * name, its user name and the path. On load the names are kept until OnDeserialization resolves
 * them to a live sheet through the sheet manager. Both constructors subscribe to the sheet
 * manager's ItemRemoved event, which clears the held sheet when that sheet is removed, and Dispose
 * drops the subscription. RunAction creates the target folder if it is missing and then asks the
 * sheet to save.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using Perception.Interfaces;
using Perception.Properties;
using Perception.Sheets;
using Perception.Win32;

namespace Perception.Scripting
{
	[SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
	public class SaveSheetConfigurationScriptAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable, IDeserializationCallback, IDisposable
	{
		/// <summary>
		/// Keys for the serialized values; renaming them stops previously saved actions from
		/// reading back their settings.
		/// </summary>
		private const string FieldSheetName = "SheetName";
		private const string FieldSheetUserName = "SheetUserName";
		private const string FieldConfigFile = "ConfigFile";

		public SaveSheetConfigurationScriptAction()
		{
			Sheet = null;
			ConfigFile = string.Empty;

			HookSheetManager();
		}

		public SaveSheetConfigurationScriptAction(SerializationInfo info, StreamingContext context)
		{
			m_LoadedSheetName = Tools.GetValue<string>(info, FieldSheetName, string.Empty);
			// The control name read just above is passed as the default here, so data without a
			// user name falls back to it; these two reads must stay in this order.
			m_LoadedSheetUserName = Tools.GetValue<string>(info, FieldSheetUserName, m_LoadedSheetName);
			ConfigFile = Tools.GetValue<string>(info, FieldConfigFile, string.Empty);
			HookSheetManager();
		}

		private ISaveLoadSheet m_Sheet = null;

		/// <summary>
		/// When no sheet is held, the getter picks the first save/load sheet in the sheet manager
		/// and caches it. RunAction, GetObjectData and HelpText read the field directly and so skip
		/// this fallback.
		/// </summary>
		private ISaveLoadSheet Sheet
		{
			get
			{
				if (m_Sheet == null)
					m_Sheet = GetFirstSaveLoadSheet();

				return m_Sheet;
			}
			set { m_Sheet = value; }
		}

		private string ConfigFile { get; set; }

		private ISaveLoadSheet GetFirstSaveLoadSheet()
		{
			foreach (ISheet sheet in SheetManager.Instance)
			{
				if (sheet is ISaveLoadSheet)
					return sheet as ISaveLoadSheet;
			}
			return null;
		}

		private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
		{
			if (context != null)
				actionResult = context.NotifyUser(this, message, actionResult);
			else
				percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_ERROR);
			return actionResult;
		}

		#region IScriptAction Members

		private void UnhookSheetManager()
		{
			SheetManager.Instance.ItemRemoved -= Instance_ItemRemoved;
		}

		private void HookSheetManager()
		{
			SheetManager.Instance.ItemRemoved += Instance_ItemRemoved;
		}

		/// <summary>
		/// Drops the reference only when the removed sheet is the one held. RunAction then reports
		/// an error until a sheet is set again, while the next read of Sheet picks the first
		/// remaining save/load sheet.
		/// </summary>
		void Instance_ItemRemoved(object sender, GenericEventArgs<ISheet> e)
		{
			if (m_Sheet == e.Data)
			{
				Sheet = null;
			}
		}

		ScriptActionResult IScriptAction.RunAction(IScriptContext context)
		{
			// Reads the field rather than Sheet, so an action that was never given a sheet fails
			// instead of saving the first sheet found.
			ISaveLoadSheet sheet = m_Sheet;
			if (sheet == null)
				return HandleError(context, Resources.IDS_ACTION_SAVESHEETCONFIG_ERROR, ScriptActionResult.Error);

			string saveFile = this.ConfigFile;
			if(string.IsNullOrEmpty(saveFile))
				return HandleError(context, Resources.IDS_ACTION_SAVESHEETCONFIG_ERROR_NOCONFIG, ScriptActionResult.Error);

			// The folder is created first when it is missing; for example, for C:\Cfg\a.xml the
			// folder C:\Cfg is created if absent. A bare file name gives an empty folder name, so
			// CreateDirectory throws and the action reports the folder error.
			string dirName = Path.GetDirectoryName(saveFile);
			if(!Directory.Exists(dirName))
			{
				try
				{
					Directory.CreateDirectory(dirName);
				}
				catch (Exception ex)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
					return HandleError(context, string.Format(Resources.IDS_ACTION_SAVESHEETCONFIG_ERROR_CREATINGDIR, dirName), ScriptActionResult.Error);
				}
			}

			if (!sheet.Save(saveFile))
				return HandleError(context, string.Format(Resources.IDS_ACTION_SAVESHEETCONFIG_ERROR_LOADINGCONFIG, saveFile), ScriptActionResult.Error);

			return ScriptActionResult.Success;
		}

		#endregion

		#region ISerializable Members

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The control name is written only when the sheet is also a Control. When no sheet is
			// held, both names are written as empty strings.
			ISheet sheet = m_Sheet;
			Control ctrl = m_Sheet as Control;
			string sheetName = ctrl == null ? string.Empty : ctrl.Name;
			string sheetUserName = sheet == null ? string.Empty : sheet.UserName;
			info.AddValue(FieldSheetName, sheetName);
			info.AddValue(FieldSheetUserName, sheetUserName);
			info.AddValue(FieldConfigFile, ConfigFile);
		}

		#endregion

		#region IScriptActionInfo Members

		Image IScriptActionInfo.Image
		{
			get { return Resources.userkey_save_icon_32x32; }
		}

		string IScriptActionInfo.Text
		{
			get { return Resources.IDS_ACTION_SAVESHEETCONFIG_NAME; }
		}

		string IScriptActionInfo.HelpText
		{
			get 
			{
				ISaveLoadSheet sheet = m_Sheet;
				if (sheet == null)
					return Resources.IDS_ACTION_SAVESHEETCONFIG_HELP_NOTCONFIGURED;

				string saveFile = this.ConfigFile;
				if(string.IsNullOrEmpty(saveFile))
					return Resources.IDS_ACTION_SAVESHEETCONFIG_HELP_NOTCONFIGURED;

				return string.Format(Resources.IDS_ACTION_SAVESHEETCONFIG_HELP, sheet.UserName, saveFile);
			}
		}

		string IScriptActionInfo.Category
		{
			get { return Resources.IDS_ACTION_SAVESHEETCONFIG_CATEGORY; }
		}

		#endregion

		#region IConfiguration Members

		DialogResult IConfigurable.Configure(IWin32Window owner)
		{
			using (SaveSheetConfigurationPropertiesForm frm = new SaveSheetConfigurationPropertiesForm(Resources.IDS_ACTION_SAVESHEETCONFIG_NAME))
			{
				// Maps each save/load sheet to the wrapper shown in the list, so the current sheet
				// can be preselected by looking up its wrapper. A sheet listed twice by the
				// manager would make Add throw.
				Dictionary<ISaveLoadSheet, NamedObject<ISaveLoadSheet>> d = new Dictionary<ISaveLoadSheet, NamedObject<ISaveLoadSheet>>();
				foreach (ISheet sheet in SheetManager.Instance)
				{
					ISaveLoadSheet isSheet = sheet as ISaveLoadSheet;
					if (isSheet != null)
					{
						d.Add(isSheet, new NamedObject<ISaveLoadSheet>(isSheet.UserName, isSheet));
					}
				}
				List<object> sheets = new List<object>();
				foreach(NamedObject<ISaveLoadSheet> item in d.Values)
				{
					sheets.Add(item);
				}
				frm.SetSaveLoadSheets(sheets);
				// Reading Sheet applies the first-sheet fallback, so an action with no sheet set
				// opens with the first save/load sheet preselected.
				ISaveLoadSheet loadSheet = Sheet;
				if (loadSheet != null && d.ContainsKey(loadSheet))
				{
					frm.SelectedObject = d[Sheet];
				}
				else
				{
					frm.SelectedObject = null;
				}
				frm.SelectedConfigFile = ConfigFile;
				DialogResult result = frm.ShowDialog(owner);
				// Only OK commits: the chosen sheet, or none, and the typed path replace the held
				// ones. Cancel leaves both unchanged.
				if (result == System.Windows.Forms.DialogResult.OK)
				{
					NamedObject<ISaveLoadSheet> selected = frm.SelectedObject as NamedObject<ISaveLoadSheet>;
					if(selected != null)
					{
						Sheet = selected.Data;
					}
					else
					{
						Sheet = null;
					}

					ConfigFile = frm.SelectedConfigFile;
				}
				return result;
			}
		}

		#endregion

		#region IDeserializationCallback Members

		void IDeserializationCallback.OnDeserialization(object sender)
		{
			// Runs after the whole object graph has been read and resolves the stored names to a
			// live sheet. The names are then cleared because the reference now holds the result.
			Sheet = SheetManager.Instance.GetSheetByName(m_LoadedSheetUserName, m_LoadedSheetName) as ISaveLoadSheet;
			m_LoadedSheetName = string.Empty;
			m_LoadedSheetUserName = string.Empty;
		}

		#endregion

		#region IDisposable Members

		void IDisposable.Dispose()
		{
			UnhookSheetManager();
		}

		#endregion

		private string m_LoadedSheetName = String.Empty;
		private string m_LoadedSheetUserName = String.Empty;
	}
}
