/*
 * Saves the experiment that is currently open and active, through the global manager singleton.
 * RunAction makes three checks in order: an active experiment must be open, saving must be
 * allowed, and the save itself must succeed. The first check that fails ends the action with an
 * error result. The action holds no settings, so serialization writes and reads nothing, and the
 * descriptive properties only return resource text and an icon.
 */
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Drawing;

using Perception.Interfaces;
using Perception.Properties;
using Perception.Win32;
using Perception.Cloud;

namespace Perception.Scripting
{
	[SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
	public class SaveIntoActiveExperimentScriptAction : IScriptAction, ISerializable, IScriptActionInfo
	{
		public SaveIntoActiveExperimentScriptAction()
		{
		}

		public SaveIntoActiveExperimentScriptAction(SerializationInfo info, StreamingContext context)
		{
		}

		/// <summary>
		/// Sends a failure to the running script's context, which may replace the result; the
		/// caller gets whatever value the context returns. With no context, it raises an
		/// error-severity assertion and returns the result it was given.
		/// </summary>
		private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
		{
			if (context != null)
				actionResult = context.NotifyUser(this, message, actionResult);
			else
				percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_ERROR);
			return actionResult;
		}

		#region IScriptAction Members

		/// <summary>
		/// Each check runs only after the one before it has passed, so a save is attempted only
		/// when an active experiment exists and saving is allowed.
		/// </summary>
		ScriptActionResult IScriptAction.RunAction(IScriptContext context)
		{
			if(!GlobalManager.Instance.ActiveOpenExperimentAvailable())
				return HandleError(context, Resources.IDS_ACTION_SAVEINTOEXPERIMENT_ERROR_NOACTIVE, ScriptActionResult.Error);

			if(!GlobalManager.Instance.CanSaveExperiment)
				return HandleError(context, Resources.IDS_ACTION_SAVEINTOEXPERIMENT_ERROR, ScriptActionResult.Error);

			if(!GlobalManager.Instance.SaveActiveOpenExperiment())
				return HandleError(context, Resources.IDS_ACTION_SAVEINTOEXPERIMENT_ERROR_SAVING, ScriptActionResult.Error);

			return ScriptActionResult.Success;
		}

		#endregion

		#region ISerializable Members

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}

		#endregion

		#region IScriptActionInfo Members

		Image IScriptActionInfo.Image
		{
			get { return Resources.userkey_save_icon_32x32; }
		}

		string IScriptActionInfo.Text
		{
			get { return Resources.IDS_ACTION_SAVEINTOEXPERIMENT_NAME; }
		}

		string IScriptActionInfo.HelpText
		{
			get { return Resources.IDS_ACTION_SAVEINTOEXPERIMENT_HELP; }
		}

		string IScriptActionInfo.Category
		{
			get { return Resources.IDS_ACTION_SAVEINTOEXPERIMENT_CATEGORY; }
		}

		#endregion
	}
}
