using System;
using System.Windows.Forms;

using Perception.Interfaces;
using Perception.Common;
using Perception.UserKeys.Properties;

namespace Perception.UserKeys
{
	/// <summary>
	/// <c>UserKeyContext</c> enables <c>UserKey</c> objects
	/// to execute user interface actions. For example, to
	/// show a message box.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <c>UserKeyContext</c> implements the <c>IScriptContext</c> interface.
	/// This context is transfered to the action <c>Execute</c> method when an
	/// actionis executed. Implementing this interface provides a support to
	/// notify the user on exceptions. Only recoverable exceptions can be
	/// reported. If no user feedback is provided, no exceptions are passed to
	/// the user.
	/// </para>
	/// </remarks>
	/// <seealso cref="IScriptContext"/>
	internal class UserKeyContext : IScriptContext
	{
		#region Private Members

		private IWin32Window m_itfOwner;

        private Perception.Interfaces.IScript _script;

		#endregion

		/// <summary>
		/// Initializes the UserKeyContext with a host control for default user feedback.
		/// </summary>
		/// <param name="owner">A <c>IWin32Window</c> owner object used for user notifications</param>
		internal UserKeyContext(IWin32Window owner, IScript script)
		{
			m_itfOwner = owner;

            _script = script;

		}

		IWin32Window IScriptContext.OwnerWindow
		{
			get { return m_itfOwner; }
		}

		/// <summary>
		/// Provides default user interface for reporting errors.
		/// </summary>
		/// <param name="action">
		/// <c>IScriptAction</c> that is requesting the user notification
		/// </param>
		/// <param name="message">The text message that describes the requested notification</param>
		/// <returns>Returns the default user interface options</returns>
		ScriptActionResult IScriptContext.NotifyUser(IScriptAction action, string message, ScriptActionResult actionResult)
		{
			// Try to find out which action produced the error
			IScriptActionInfo scriptAction = action as IScriptActionInfo; // see if we can get a name for user
			// An action without IScriptActionInfo, or with empty Text, gets the generic "unknown"
			// wording.
			string actionName = scriptAction != null ? scriptAction.Text : string.Empty;
			string input = string.Empty;

			// Tell the user that <action> caused the error.
			if (string.IsNullOrEmpty(actionName))
				input = Resources.IDS_USERKEY_ERROR_TEXT_UNKNOWN;
			else input = string.Format(Resources.IDS_USERKEY_ERROR_TEXT_KNOWN, actionName);

			input += Environment.NewLine;
			input += Environment.NewLine;

			// Tell the user what error occurred (human readable)
			input += string.Format("'{0}'", message);
			input += Environment.NewLine;
			input += Environment.NewLine;

			// A stop only shows an OK box. The stop text is added only when a script is known and
			// this action is not its last one. With a null _script, "null == false" is false, so
			// the text is left out.
			if (actionResult == ScriptActionResult.Stop)
			{
                if (_script?.IsLastAction(action) == false)
                {
                    input += Resources.IDS_USERKEY_ERROR_TEXT_STOP;
                    input += Environment.NewLine;
                    input += Environment.NewLine;
                }

				PerceptionMessageBox.Show(m_itfOwner, input, Application.ProductName, PerceptionMessageBoxButtons.OK,
					PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

				return ScriptActionResult.Stop;
			}

			input += Resources.IDS_USERKEY_ERROR_TEXT_CONTINUEORSTOP;
			input += Environment.NewLine;
			input += Environment.NewLine;

			// Ask the user if we should continue or stop succeding actions
			// in the script. We can continue by returning the given result or we can
			// Cancel script execution, in which case we return Stop.
			DialogResult result = PerceptionMessageBox.Show(m_itfOwner, input, Application.ProductName, PerceptionMessageBoxButtons.OKCancel,
				PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

			// Any answer other than OK, including closing the box, stops execution. OK passes the
			// incoming result through unchanged.
			if (result != DialogResult.OK)
				actionResult = ScriptActionResult.Stop;
			return actionResult;
		}
	}
}
