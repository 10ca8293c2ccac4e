using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Controls.ValueLogger;
using Perception.Interfaces;
using Perception.Properties;
using Perception.Win32;

namespace Perception.Scripting
{
	/// <summary>
	/// <c>ManualLogScript</c> class allows to make a manual log entry.
	/// </summary>
	[Serializable]
	public class ManualLogScriptAction :
		IScriptAction,
		ISerializable,
		IScriptActionInfo
	{
		#region Constructor

		public ManualLogScriptAction()
		{ }

		#endregion // Constructor

		#region Methods

		/// <summary>
		/// Manage errors in the action.
		/// </summary>
		/// <param name="context">The <c>IScriptContext</c> to notify the user.</param>
		/// <param name="message">The message to be reported.</param>
		/// <param name="actionResult">The <c>ScriptActionResult</c> of the action.</param>
		/// <returns></returns>
		private ScriptActionResult HandleError(IScriptContext context, String message, ScriptActionResult actionResult)
		{
			// With a context, the user is notified and may change the result. Without one, the
			// error is asserted and the given result is returned.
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

		#endregion // Methods

		#region Constructor

		/// <summary>
		/// Creates an instance of the class.
		/// </summary>
		/// <param name="info"><see cref="SerializationInfo"/> containing the data.</param>
		/// <param name="context"><see cref="StreamingContext"/> associated.</param>
		public ManualLogScriptAction(SerializationInfo info, StreamingContext context)
		{
		}

		#endregion

		#region IScriptAction

		/// <summary>
		/// Accepts a null context. In that case there is no owner window, and errors go to the
		/// assert.
		/// </summary>
		ScriptActionResult IScriptAction.RunAction(IScriptContext context)
		{
			//Check that the ValueLogger allows manual entries.
			if (!Perception.Controls.ValueLogger.ValueLogger.Instance.AllowManualEntries)
			{
				return this.HandleError(
					context,
					Resources.IDS_ACTION_MANUALLOG_ERROR_NOTALLOWED,
					ScriptActionResult.Error);
			}

			//Get the parent window to use as owner if needed.
			IWin32Window parent = context == null ? null : context.OwnerWindow;

			//Perform manual log entry.
			//If the user cancels don't stop possible action chains.
			Workbook.PerformManualLogEntry(parent);

			return ScriptActionResult.Success;
		}

		#endregion // IScriptAction

		#region ISerializable

		/// <summary>
		/// No data to write. The serialization constructor must still exist for ISerializable
		/// deserialization.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}

		#endregion // ISerializable

		#region IScriptActionInfo

		Image IScriptActionInfo.Image
		{
			get { return Resources.userkey_log_icon_32x32; }
		}

		string IScriptActionInfo.Text
		{
			get { return Resources.IDS_ACTION_MANUALLOG_NAME; }
		}

		string IScriptActionInfo.HelpText
		{
			get { return Resources.IDS_ACTION_MANUALLOG_HELP; }
		}

		string IScriptActionInfo.Category
		{
			get { return Resources.IDS_ACTION_MANUALLOG_CATEGORY; }
		}

		#endregion
	}
}
