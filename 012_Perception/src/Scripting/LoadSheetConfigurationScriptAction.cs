using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Interfaces;
using Perception.Properties;
using Perception.Sheets;
using Perception.Win32;

namespace Perception.Scripting
{
	/// <summary>
	/// <c>LoadSheetConfigurationScriptAction</c> class allows to load a configuration into a sheet.
	/// </summary>
	[Serializable]
	public class LoadSheetConfigurationScriptAction :
		IScriptAction,
		ISerializable,
		IScriptActionInfo,
		IConfigurable,
		IDeserializationCallback,
		IDisposable
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="LoadSheetConfigurationScriptAction"/> class.
		/// </summary>
		public LoadSheetConfigurationScriptAction()
		{
			this.Sheet = null;
			this.ConfigFile = string.Empty;

			this.HookSheetManager();
		}

		#endregion // Constructor

		#region Properties

		/// <summary>
		/// Gets or sets the <see cref="ISaveLoadSheet"/> to be operated on.
		/// </summary>
		private ISaveLoadSheet Sheet
		{
			// When no sheet is set, this returns the first ISaveLoadSheet in the SheetManager and
			// keeps it. Reading Sheet can therefore assign a sheet.
			get
			{
				if (this.m_Sheet == null)
				{
					this.m_Sheet = this.GetFirstSaveLoadSheet();
				}

				return this.m_Sheet;
			}
			set
			{
				this.m_Sheet = value;
			}
		}

		/// <summary>
		/// Gets or sets the file to operate.
		/// </summary>
		private string ConfigFile
		{
			get;
			set;
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Returns null when the manager holds no ISaveLoadSheet.
		/// </summary>
		private ISaveLoadSheet GetFirstSaveLoadSheet()
		{
			foreach (ISheet sheet in SheetManager.Instance)
			{
				ISaveLoadSheet csSheet = sheet as ISaveLoadSheet;
				if (csSheet != null)
				{
					return csSheet;
				}
			}

			return null;
		}

		/// <summary>
		/// Manage errors in the action.
		/// </summary>
		/// <param name="context">The <c>IScriptContext</c> to notify the user.</param>
		/// <param name="message">The message to be reported.</param>
		/// <param name="actionResult">The <c>ScriptActionResult</c> of the action.</param>
		/// <returns></returns>
		private ScriptActionResult HandleError(IScriptContext context, String message, ScriptActionResult actionResult)
		{
			// With a context, the user is notified and the returned result may differ from the one
			// passed in. Without a context, the error is asserted and the given result is
			// returned.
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

		/// <summary>
		/// Unhooks from sheet manager events.
		/// </summary>
		private void UnhookSheetManager()
		{
			SheetManager.Instance.ItemRemoved -= new EventHandler<GenericEventArgs<ISheet>>(Instance_ItemRemoved);
		}

		/// <summary>
		/// Hooks to sheet manager events.
		/// </summary>
		private void HookSheetManager()
		{
			SheetManager.Instance.ItemRemoved += new EventHandler<GenericEventArgs<ISheet>>(Instance_ItemRemoved);
		}

		/// <summary>
		/// Resets the sheet if it was removed.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The arguments.</param>
		private void Instance_ItemRemoved(object sender, GenericEventArgs<ISheet> e)
		{
			// Only the removed instance clears the field. The next read of Sheet then falls back
			// to the first remaining save/load sheet.
			if (this.m_Sheet == e.Data)
			{
				this.Sheet = null;
			}
		}

		#endregion // Methods

		#region Variables

		/// <summary>
		/// Keys of the serialized data. Renaming one stops earlier saved actions from restoring
		/// that value. When SheetUserName is missing, the user name falls back to the sheet name.
		/// </summary>
		private const string FieldSheetName = "SheetName";
		private const string FieldSheetUserName = "SheetUserName";
		private const string FieldConfigFile = "ConfigFile";
		private ISaveLoadSheet m_Sheet;

		/// <summary>
		/// Value indicating the name of the loaded sheet,
		/// used during deserialization.
		/// </summary>
		private string m_LoadedSheetName = string.Empty;
		/// <summary>
		/// Value indicating the user name of the loaded sheet,
		/// used during deserialization.
		/// </summary>
		private string m_LoadedSheetUserName = string.Empty;

		#endregion // Variables

		#region Constructor

		/// <summary>
		/// Creates an instance of the class.
		/// </summary>
		/// <param name="info"><see cref="SerializationInfo"/> containing the data.</param>
		/// <param name="context"><see cref="StreamingContext"/> associated.</param>
		public LoadSheetConfigurationScriptAction(SerializationInfo info, StreamingContext context)
		{
			//Restore ISaveLoadSheet by the name as it was serialized
			this.m_LoadedSheetName = Tools.GetValue<string>(info, FieldSheetName, String.Empty);
			//Restore the sheet user name as it was serialized
			this.m_LoadedSheetUserName = Tools.GetValue<string>(info, FieldSheetUserName, this.m_LoadedSheetName);
			//Restore the name of the configuration file.
			this.ConfigFile = Tools.GetValue<string>(info, FieldConfigFile, String.Empty);
			//Hook system sheet manager.
			HookSheetManager();
		}

		#endregion

		#region IScriptAction

		ScriptActionResult IScriptAction.RunAction(IScriptContext context)
		{
			//First get the sheet.
			ISaveLoadSheet sheet = this.m_Sheet;
			// Reads m_Sheet, not Sheet, so an unconfigured action fails here instead of loading
			// into whichever sheet comes first.
			if (sheet == null)
			{
				return this.HandleError(context, Resources.IDS_ACTION_LOADSHEETCONFIG_ERROR, ScriptActionResult.Error);
			}

			// Retrieve the name of the file to operate on.
			string configFile = this.ConfigFile;
			if (string.IsNullOrEmpty(configFile))
			{
				return this.HandleError(
					context,
					Resources.IDS_ACTION_LOADSHEETCONFIG_ERROR_NOCONFIG,
					ScriptActionResult.Error);
			}
			// Checked before Load so that a missing file and a failed load give different
			// messages.
			if (!File.Exists(configFile))
			{
				return this.HandleError(
					context,
					String.Format(
						Resources.IDS_ACTION_LOADSHEETCONFIG_ERROR_CONFIGNOTEXIST,
						configFile),
					ScriptActionResult.Error);
			}

			if (!sheet.Load(configFile))
			{
				return this.HandleError(
					context,
					String.Format(
						Resources.IDS_ACTION_LOADSHEETCONFIG_ERROR_LOADINGCONFIG,
						configFile),
					ScriptActionResult.Error);
			}

			return ScriptActionResult.Success;
		}

		#endregion // IScriptAction

		#region ISerializable

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The sheet name is written only when the sheet is a Control; otherwise an empty name
			// is saved next to the user name.
			var sheet = this.m_Sheet;
			//Serialize the name for the ISaveLoadSheet.
			string name = this.m_Sheet is Control ? ((Control)this.m_Sheet).Name : string.Empty;
			string userName = sheet == null ? string.Empty : sheet.UserName;

			//Save ISaveLoadSheet info
			info.AddValue(LoadSheetConfigurationScriptAction.FieldSheetName, name);
			info.AddValue(LoadSheetConfigurationScriptAction.FieldSheetUserName, userName);
			info.AddValue(LoadSheetConfigurationScriptAction.FieldConfigFile, this.ConfigFile);
		}

		#endregion // ISerializable

		#region IScriptActionInfo

		Image IScriptActionInfo.Image
		{
			get { return Resources.userkey_openfile_icon_32x32; }
		}

		string IScriptActionInfo.Text
		{
			get { return Resources.IDS_ACTION_LOADSHEETCONFIG_NAME; }
		}

		string IScriptActionInfo.HelpText
		{
			get
			{
				// Uses m_Sheet so that showing help text never triggers the first-sheet lookup.
				var sheet = this.m_Sheet;
				if (sheet == null)
				{
					return Resources.IDS_ACTION_LOADSHEETCONFIG_HELP_NOTCONFIGURED;
				}

				string configFile = this.ConfigFile;
				if (string.IsNullOrEmpty(configFile))
				{
					return Resources.IDS_ACTION_LOADSHEETCONFIG_HELP_NOTCONFIGURED;
				}

				return String.Format(
					Resources.IDS_ACTION_LOADSHEETCONFIG_HELP,
					configFile,
					sheet.UserName);
			}
		}

		string IScriptActionInfo.Category
		{
			get { return Resources.IDS_ACTION_LOADSHEETCONFIG_CATEGORY; }
		}

		#endregion

		#region IConfigurable

		DialogResult IConfigurable.Configure(IWin32Window owner)
		{
			using (LoadSheetConfigurationPropertiesForm dlg = new LoadSheetConfigurationPropertiesForm(Resources.IDS_ACTION_LOADSHEETCONFIG_NAME))
			{
				//Get a list which can recreate the namedObject when needed.
				Dictionary<ISaveLoadSheet, NamedObject<ISaveLoadSheet>> namedSheets = new Dictionary<ISaveLoadSheet, NamedObject<ISaveLoadSheet>>();
				// Keyed by sheet so the current sheet can be mapped back to its list entry. Add
				// throws if the manager yields the same sheet twice.
				foreach (ISheet sheet in SheetManager.Instance)
				{
					ISaveLoadSheet csSheet = sheet as ISaveLoadSheet;
					if (csSheet != null)
					{
						namedSheets.Add(csSheet, new NamedObject<ISaveLoadSheet>(csSheet.UserName, csSheet));
					}
				}

				//Convert the NamedObject to an object list.
				List<object> sheets = new List<object>();
				foreach (NamedObject<ISaveLoadSheet> item in namedSheets.Values)
				{
					sheets.Add(item);
				}

				dlg.SetSaveLoadSheets(sheets);

				// Reading Sheet may pick the first save/load sheet, so the dialog then preselects
				// it.
				ISaveLoadSheet currentSheet = this.Sheet;
				if (currentSheet != null && namedSheets.ContainsKey(currentSheet))
				{
					dlg.SelectedObject = namedSheets[this.Sheet];
				}
				else
				{
					dlg.SelectedObject = null;
				}

				dlg.SelectedConfigFile = this.ConfigFile;

				DialogResult result = dlg.ShowDialog(owner);
				// Sheet and file change only on OK. Cancel leaves both as they were.
				if (result == DialogResult.OK)
				{
					NamedObject<ISaveLoadSheet> obj = dlg.SelectedObject as NamedObject<ISaveLoadSheet>;
					if (obj != null)
					{
						this.Sheet = obj.Data;
					}
					else
					{
						this.Sheet = null;
					}

					this.ConfigFile = dlg.SelectedConfigFile;
				}

				return result;
			}
		}

		#endregion

		#region IDeserializationCallback Members

		void IDeserializationCallback.OnDeserialization(Object sender)
		{
			// Rebinds the sheet from the names kept by the serialization constructor. The cast
			// gives null when the sheet found is not an ISaveLoadSheet.
			this.Sheet = SheetManager.Instance.GetSheetByName(
				this.m_LoadedSheetUserName,
				this.m_LoadedSheetName) as ISaveLoadSheet;

			//Clear members used to temporary store data.
			this.m_LoadedSheetName = string.Empty;
			this.m_LoadedSheetUserName = string.Empty;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Both constructors subscribe to the SheetManager singleton. Without this unhook, that
		/// event keeps a reference to the action.
		/// </summary>
		void IDisposable.Dispose()
		{
			this.UnhookSheetManager();
		}

		#endregion
	}
}
