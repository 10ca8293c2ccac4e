/*
 * Implements a script action that discards one finished sweep from the active recording. The sweep
 * is identified by a literal integer or by the current value of a pool data source. RunAction
 * calls ExecuteAction, which gets the index from GetSweepIndex and, when conditional deletion is
 * on, filters it through GetConditionalSweepIndex so only some sweeps in each group are removed.
 * DeleteSweep then tries every recorder. The index source, the conditional flag and the two counts
 * are saved through ISerializable and edited in the dialog opened by Configure.
 */
using System;
using System.Windows.Forms;
using Perception.Win32;
using Perception.Interfaces;
using Perception.ILO.Engine;
using Perception.Core;
using Perception.Common;
using RecordingInterface;
using System.Runtime.Serialization;
using DataSrcManager;
using Perception.XmlTools;
using Perception.Properties;
using Perception.DataSrc.Core;

namespace Perception.Scripting
{
	internal class DeleteSweepDataScriptAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable
	{
		#region IScriptActionInfo Members
		/// <summary>
		/// Keys used by both GetObjectData and the deserializing constructor; they must match for
		/// saved actions to reload.
		/// </summary>
		const string FIELDNAME_DATASOURCE_NAME = "DataSourceName";
        const string FIELDNAME_CONDITIONAL_DELETION = "ConditionalDeletion";
        const string FIELDNAME_DELETECONDITIONAL_DELETED_SWEEPS = "DeleteSweeps";
        const string FIELDNAME_DELETECONDITIONAL_OUT_OF = "OutOf";

        private string _dsSweepIndexName = string.Empty;
        private bool _conditionalDeletion = false;
        /// <summary>
        /// By default 4 out of every 5 sweeps are deleted. The counts only matter when
        /// _conditionalDeletion is true.
        /// </summary>
        private int _conditionalDeletedSweeps = 4;
        private int _conditionalDeletedSweepsOutOf = 5;

		/// <summary>
		/// Constructor
		/// </summary>
		public DeleteSweepDataScriptAction()
		{
			_dsSweepIndexName = string.Empty;
            _conditionalDeletion = false;
            _conditionalDeletedSweeps = 4;
            _conditionalDeletedSweepsOutOf = 5;
        }

		public DeleteSweepDataScriptAction(SerializationInfo info, StreamingContext context)
		{
			_dsSweepIndexName = info.GetValue<string>(FIELDNAME_DATASOURCE_NAME, string.Empty);
            _conditionalDeletion = info.GetValue<bool>(FIELDNAME_CONDITIONAL_DELETION, false);
            // The fallbacks are the current field values, so missing counts keep the initializer
            // defaults 4 and 5.
            _conditionalDeletedSweeps = info.GetValue<int>(FIELDNAME_DELETECONDITIONAL_DELETED_SWEEPS, _conditionalDeletedSweeps);
            _conditionalDeletedSweepsOutOf = info.GetValue<int>(FIELDNAME_DELETECONDITIONAL_OUT_OF, _conditionalDeletedSweepsOutOf);
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(FIELDNAME_DATASOURCE_NAME, _dsSweepIndexName);
            info.AddValue(FIELDNAME_CONDITIONAL_DELETION, _conditionalDeletion);
            info.AddValue(FIELDNAME_DELETECONDITIONAL_DELETED_SWEEPS, _conditionalDeletedSweeps);
            info.AddValue(FIELDNAME_DELETECONDITIONAL_OUT_OF, _conditionalDeletedSweepsOutOf);
		}

        public System.Drawing.Image Image
        { 
            get { return Resources.DeleteSweep32x32; }
        }

		public string Text
		{
			get { return Resources.IDS_ACTION_SweepDeletion_SCRIPTTEXT; }
        }
		
		public string HelpText
		{
			get
			{
				// Without a source the generic help is shown. Otherwise the text names the source,
				// and in conditional mode also the two counts.
				if (string.IsNullOrEmpty(_dsSweepIndexName))
				{
					return Resources.IDS_ACTION_SweepDeletion_Help1;
				}
                else if (_conditionalDeletion)
                {
                    return string.Format(Resources.IDS_ACTION_SweepDeletion_Help2, _conditionalDeletedSweeps, _conditionalDeletedSweepsOutOf, _dsSweepIndexName);
                }
                else
                {
                    return string.Format(Resources.IDS_ACTION_SweepDeletion_Help3, _dsSweepIndexName);
                }
			}
        }

        public string Category
        {
            get { return Resources.IDS_ACTION_CATEGORY_SWEEPS; }
        }

		#endregion IScriptActionInfo Members

		#region IScriptAction Members

		public ScriptActionResult RunAction(IScriptContext context)
		{
			string cError;

			// On failure HandleError proposes Cancel; a context may return a different result
			// after notifying the user.
			if (!ExecuteAction(out cError))
				return HandleError(context, cError, ScriptActionResult.Cancel);

			return ScriptActionResult.Success;
		}

		private bool ExecuteAction(out string strError)
		{
			long lSweepIndex = GetSweepIndex();

            if (_conditionalDeletion)
            {
                lSweepIndex = GetConditionalSweepIndex(lSweepIndex);
            }

			// A negative index means no sweep is deleted, either because the source could not be
			// resolved or because the conditional filter skipped it. The method still returns
			// true, so RunAction reports Success and the message set here is not shown.
			if (lSweepIndex < 0)
			{
				strError = Resources.IDS_ACTION_SweepDeletion_Err1;
				return true;
			}

			if (!DeleteSweep(lSweepIndex, out strError))
				return false;

			strError = string.Empty;
			return true;
		}

        private long GetConditionalSweepIndex(long lSweepIndex)
        {
            // _conditionalDeletedSweepsOutOf is a divisor and has to be nonzero. Sweeps are
            // numbered from 1, so subtracting 1 puts the first sweep of each group at position 0.
            var index = (lSweepIndex-1) % _conditionalDeletedSweepsOutOf;
            // With 4 out of 5, (s-1)%5 is 0 for sweeps 1, 6, 11 and so on, which is below 5-4=1,
            // so those are skipped. Sweeps 2–5 and 7–10 are deleted.
            if (index < _conditionalDeletedSweepsOutOf - _conditionalDeletedSweeps)
            {
                return -1;
            }

            return lSweepIndex;
        }

		#region Algorithm Library Functionality

		private bool DeleteSweep(long lSweepIndex, out string strError)
		{
			IRecording recording = RecordingHelper.GetActiveRecording();
			if (recording == null)
			{
				strError = Resources.IDS_ACTION_SweepDeletion_Err2;
				return false;
			}

			// A recording without channels fails before any recorder is visited.
			if (recording.Channels.Count <= 0)
			{
				strError = Resources.IDS_ACTION_SweepDeletion_Err3;
				return false;
			}

			bool bRet = true;
            var deletedAtLeastOnce = false;
			strError = string.Empty;

			// Recorders are indexed from 1. Every recorder is tried even after a failure, and the
			// failures are joined as "name: message ; name: message".
			for (int i = 1; i <= recording.Recorders.Count; i++)
			{
				string strErr = string.Empty;
				IDataRecorder recorder = recording.Recorders[i];

				if (DeleteSweepFromRecorder(recorder, lSweepIndex, out strErr))
                {
                    deletedAtLeastOnce = true;
					continue;
                }

				if (String.IsNullOrEmpty(strError))
					strError = recorder.Name + ": " + strErr;
				else
					strError += " ; " + recorder.Name + ": " + strErr;

				bRet = false;
			}
            // One success on any recorder wins: the collected errors are dropped and the deletion
            // as a whole counts as successful.
            if (deletedAtLeastOnce)
            {
                strError = String.Empty;
                return true;
            }
			return bRet;
		}

		private bool DeleteSweepFromRecorder(IDataRecorder dataRecorder, long lSweepIndex, out string strError)
		{
			// A recorder without channels counts as a success, and so sets deletedAtLeastOnce in
			// DeleteSweep.
			if (dataRecorder.Channels.Count < 1)
			{
				strError = string.Empty;
				return true;
			}

			// Only the first channel's raw data source is used to locate the sweep; channels are
			// indexed from 1.
			IDataChannel dataChannel = dataRecorder.Channels[1];
			if (dataChannel == null)
			{
				strError = Resources.IDS_ACTION_SweepDeletion_Err4;
				return false;
			}

			IDataSrc raw_data = dataChannel.get_DataSource(DataSourceSelect.rSourceRAW);
			if (raw_data == null)
			{
				strError = Resources.IDS_ACTION_SweepDeletion_Err5;
				return false;
			}

			int iCount = raw_data.Sweeps.Count;

			// Valid indices run from 1 to the sweep count, for example 1..10 for 10 sweeps. A
			// literal "0" fails here.
			if (lSweepIndex < 1 || lSweepIndex > iCount)
			{
				strError = String.Format(Resources.IDS_ACTION_SweepDeletion_Err6, lSweepIndex);
				return false;
			}

			IDataSweep sweep = raw_data.Sweeps[lSweepIndex];

			if (sweep == null)
			{
				strError = Resources.IDS_ACTION_SweepDeletion_Err7;
				return false;
			}

			// Sweeps that are not yet finished are not discarded.
			if (!sweep.Finished)
			{
				strError = Resources.IDS_ACTION_SweepDeletion_Err8;
				return false;
			}

			IDiscardable iDiscardable = sweep as IDiscardable;

			if (iDiscardable == null)
			{
				strError = Resources.IDS_ACTION_SweepDeletion_Err9;
				return false;
			}

			// Any exception from Discard becomes an error message rather than being propagated.
			try
			{
				iDiscardable.Discard();
			}
			catch
			{
				strError = Resources.IDS_ACTION_SweepDeletion_Err10;
				return false;
			}

			strError = string.Empty;
			return true;
		}

		#endregion Algorithm Library Functionality

        /// <summary>
        /// int.TryParse decides, so text with a decimal point or beyond int range goes on to the
        /// pool lookup.
        /// </summary>
        private bool IsNumeric(string input)
        {
            int index;
            return int.TryParse(input, out index);
        }

        private long GetSweepIndex()
        {
            string strPoolVariableName = _dsSweepIndexName;

            // A literal integer is used as is, so a pool data source whose name is only digits is
            // never looked up.
            if (IsNumeric(strPoolVariableName))
            {
                int tmp = -1;
                int.TryParse(strPoolVariableName, out tmp);
                return tmp;
            }

            IDataSrc ids = GetDataSrcFromDSName(strPoolVariableName);
            if (ids == null)
                return -1;

            object oValue = ids.Value;
            if (oValue == null)
                return -1;

            try
            {
                // Convert.ToInt64 accepts boxed numbers and numeric strings and rounds a double to
                // the nearest integer. A conversion failure raises an assertion and yields -1,
                // which skips the deletion.
                return Convert.ToInt64(oValue);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                return -1;
            }
        }

        private IDataSrc GetDataSrcFromDSName(string strPoolVariableName)
        {
            if (!string.IsNullOrEmpty(strPoolVariableName))
                return GetDataSrcFromPoolStringName(strPoolVariableName);

            return null;
        }

        private IDataSrc GetDataSrcFromPoolStringName(string strPoolVariableName)
        {
            // Checking existence first avoids asking for an entry that is not in the pool.
            if (!PoolEntryEx.EntryExists(strPoolVariableName))
                return null;

            PoolEntryEx peEntry = PoolEntryEx.GetPoolEntry(strPoolVariableName);
            if (peEntry == null)
                return null;

            return peEntry.DataSource;
        }

        private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
        {
            if (context != null)
            {
                actionResult = context.NotifyUser(this, message, actionResult);
            }
            else
            {
                // Without a context there is nobody to ask, so an error-severity assertion is
                // raised and the proposed result is returned unchanged.
                percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_ERROR);
            }

            return actionResult;
        }

		#endregion IScriptAction Members

		#region IConfigurable Members

		public DialogResult Configure(IWin32Window owner)
		{
			using (DeleteSweepDataScriptActionDialog deleteSweepDlg = new DeleteSweepDataScriptActionDialog(this.Text))
			{
				deleteSweepDlg.DatasourceName = _dsSweepIndexName;
                deleteSweepDlg.ConditionalDeletion       = _conditionalDeletion;
                deleteSweepDlg.ConditionalDeletedSweepsOutOf = _conditionalDeletedSweepsOutOf;
                deleteSweepDlg.ConditionalDeletedSweeps = _conditionalDeletedSweeps;
                // The delete count is capped at the group size before the dialog shows it, for
                // example 7 out of 5 becomes 5 out of 5. The cap also changes the stored field
                // even if the dialog is later cancelled.
                if(_conditionalDeletedSweeps > _conditionalDeletedSweepsOutOf)
                {
                    _conditionalDeletedSweeps = _conditionalDeletedSweepsOutOf;
                }
                deleteSweepDlg.ConditionalDeletedSweeps  = _conditionalDeletedSweeps;

				// The fields are overwritten only when the dialog returns OK.
				if (deleteSweepDlg.ShowDialog(owner) == DialogResult.OK)
				{
                    _dsSweepIndexName = deleteSweepDlg.DatasourceName;
                    _conditionalDeletion = deleteSweepDlg.ConditionalDeletion;
                    _conditionalDeletedSweeps = deleteSweepDlg.ConditionalDeletedSweeps;
                    _conditionalDeletedSweepsOutOf = deleteSweepDlg.ConditionalDeletedSweepsOutOf;
				}
			}

			// OK is returned whatever the dialog's outcome was.
			return DialogResult.OK;
		}

		#endregion IConfigurable Members
	}
}
