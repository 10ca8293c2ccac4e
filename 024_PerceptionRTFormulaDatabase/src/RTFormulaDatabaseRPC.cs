/*
 * Serves RPC callback requests for live snapshots of user real-time formula values. Construction
 * registers the object with the callback manager, which then routes the two supported items and
 * two supported commands here. The start command builds a variable store, a subscription manager
 * and a synchronization block, and starts them. The block is configured with the enabled,
 * storage-enabled formulas whose results are instantaneous floating-point or accumulated integer
 * values. Incoming data sections and timeouts drive the block's synchronization, item reads pull
 * its latest synchronized output, and the stop command or Dispose tears everything down again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PerceptionCommon;
using Perception.RTFormulaDatabase.Synchronizer;
using Perception.Win32;
using Perception.RTFormulaDatabase;

namespace Perception.RTFormulaDatabase
{
	internal class RTFormulaDatabaseRPC : Perception.RPC_Callback.IRPC_CallbackHandler, IDisposable
	{
		private Perception.RPC_Callback.IRPC_CallbackManager m_RPC_CallbackManager;

		private Perception.RTFormulaDatabase.Synchronizer.UserFormulasSynchronizationBlock m_SynchronizationBlock;
		private Perception.RTFormulaDatabase.Synchronizer.SubscriptionFactory m_SubscriptionFactory;
		private Perception.RTFormulaDatabase.Synchronizer.SubscriptionManager m_SubscriptionManager;
		private Perception.RTFormulaDatabase.Synchronizer.VariableStore m_Variables;

		internal RTFormulaDatabaseRPC(Perception.RPC_Callback.IRPC_CallbackManager rpcCallbackManager)
		{
			m_RPC_CallbackManager = rpcCallbackManager;
			if (null != m_RPC_CallbackManager)
			{
				m_RPC_CallbackManager.RegisterHandler(this);
			}
		}
		/// <summary>
		/// The finalizer passes false, which does nothing, so stopping and unregistering happen
		/// only through an explicit Dispose.
		/// </summary>
		~RTFormulaDatabaseRPC()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		private void Dispose(bool disposing)
		{
			if(disposing)
			{
				StopSyncRTFDB();
				m_RPC_CallbackManager?.UnregisterHandler(this);
			}
		}

		public IEnumerable<RPC_CallBackItem> SupportedItems
		{
			get
			{
				return new RPC_CallBackItem[]
				{
					RPC_CallBackItem.CB_ITEM_RTFDB_SYNC_VALUE_SNAPSHOT_NAMES,
					RPC_CallBackItem.CB_ITEM_RTFDB_SYNC_VALUE_SNAPSHOT,
				};
			}
		}

		public IEnumerable<RPC_CallBackCommand> SupportedCommands
		{
			get
			{
				return new RPC_CallBackCommand[]
				{
					RPC_CallBackCommand.CB_COMMAND_RTFDB_SYNCH_START,
					RPC_CallBackCommand.CB_COMMAND_RTFDB_SYNCH_STOP,
				};
			}
		}

		/// <summary>
		/// An unsupported item raises an assertion message and returns Failed before the switch.
		/// When no sync has been started, both item readers return Ok without assigning value, so
		/// the caller gets back whatever it passed in.
		/// </summary>
		public RPC_CallbackResult GetItem(RPC_CallBackItem item, ref object value)
		{
			if (!SupportedItems.Contains(item))
			{
				percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("RTFormulaDatabase: GetItem called for unsupported item {0}", item.ToString()));
				return RPC_CallbackResult.Failed;
			}
			
			switch (item)
			{
				case RPC_CallBackItem.CB_ITEM_RTFDB_SYNC_VALUE_SNAPSHOT_NAMES:
					return GetNames(ref value);
				case RPC_CallBackItem.CB_ITEM_RTFDB_SYNC_VALUE_SNAPSHOT:
					return GetValues(ref value);
				default:
					return RPC_CallbackResult.Failed;
			}

		}

		/// <summary>
		/// No item is writable, so every set request fails.
		/// </summary>
		public RPC_CallbackResult SetItem(RPC_CallBackItem item, object value)
		{
			return RPC_CallbackResult.Failed;
		}

		public RPC_CallbackResult PerformCommand(RPC_CallBackCommand item, ref object value)
		{
			if (!SupportedCommands.Contains(item))
			{
				percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("RTFormulaDatabase: PerformCommand called for unsupported item {0}", item.ToString()));
				return RPC_CallbackResult.Failed;
			}

			RPC_CallbackResult result;
			switch (item)
			{
				case RPC_CallBackCommand.CB_COMMAND_RTFDB_SYNCH_START:
					result = StartSyncRTFDB();
					break;
				case RPC_CallBackCommand.CB_COMMAND_RTFDB_SYNCH_STOP:
					result = StopSyncRTFDB();
					break;
				default:
					result = RPC_CallbackResult.Failed;
					break;
			}
			// Commands return no data, so value is cleared whatever the command's result.
			value = null;
			return result;
		}

		/// <summary>
		/// The result is an array with the snapshot time at index 0, followed by the values. Each
		/// value therefore sits one place after its position in the list from
		/// GetSynchronizedOutput; for example, time 1.5 with values 10 and 20 gives [1.5, 10, 20].
		/// The guard tests the variable store, which StartSyncRTFDB creates and StopSyncRTFDB
		/// clears together with the block.
		/// </summary>
		private RPC_CallbackResult GetValues(ref object value)
		{
			if (null == m_Variables)
			{
				return RPC_CallbackResult.Ok;
			}
			double time = double.NaN;
			List<double> values = null;
			List<string> names = null;
			m_SynchronizationBlock.GetSynchronizedOutput(out time, out values, out names);
			values?.Insert(0, time);
			value = values.ToArray();
			return RPC_CallbackResult.Ok;
		}

		/// <summary>
		/// Returns only the names, with no leading time entry, taken from the same synchronized
		/// output that GetValues reads.
		/// </summary>
		private RPC_CallbackResult GetNames(ref object value)
		{
			if (null == m_SynchronizationBlock)
			{
				return RPC_CallbackResult.Ok;
			}
			double time = double.NaN;
			List<double> values = null;
			List<string> names = null;
			m_SynchronizationBlock.GetSynchronizedOutput(out time, out values, out names);
			value = names.ToArray();
			return RPC_CallbackResult.Ok;
		}

		/// <summary>
		/// The order is: create, configure, connect inputs, attach the timeout handler, start the
		/// block, then start the subscription manager. StopSyncRTFDB undoes these steps, and
		/// calling it first means a repeated start disposes the previous block, manager and store.
		/// </summary>
		private RPC_CallbackResult StartSyncRTFDB()
		{
			// Stop previously running sync to be sure
			StopSyncRTFDB();

			// Create the variable store
			m_Variables = new VariableStore();

			// Create the subscription manager
			m_SubscriptionFactory = new SubscriptionFactory();
			m_SubscriptionManager = new SubscriptionManager(m_SubscriptionFactory, 20.0);
			m_SubscriptionManager.ModifySubscriptionLength(0.05, 0.05);
			m_SubscriptionManager.DataAvailable += m_SubscriptionManager_DataAvailable;

			// Create the synchronized block
			m_SynchronizationBlock = new UserFormulasSynchronizationBlock();
			m_SynchronizationBlock.Create(m_SubscriptionManager, m_Variables);

			// configure the block
			IReadOnlyCollection<RTFormulas> rtfdbSets = RTFormulasManager.Instance.GetFormulas();

			// user inputs
			List<Variable> userInputs = new List<Variable>();
			foreach (RTFormulas rtfsetIter in rtfdbSets)
			{
				if (null == rtfsetIter)
				{
					continue;
				}
				// A formula set with no mainframe gives a null recorder name, which the path
				// interpolation turns into an empty segment.
				string parentRecorderFormulaRecorderName = RTFormulasManager.Instance.GetMainframe(rtfsetIter)?.FormulaRecorderName;
				var rtFormulas = rtfsetIter.GetRTFormulas();
				foreach (RTFormula rtFormula in rtFormulas)
				{
					// Null entries, disabled formulas and formulas with storage turned off are not
					// added as inputs.
					if ((null == rtFormula) || (!rtFormula.IsEnabled()) || (!rtFormula.StorageEnabled))
					{
						continue;
					}
					// Only the two listed result types become inputs; any other result type is
					// skipped.
					switch (rtFormula.ResultType)
					{
						case ILO.Engine.CtrlRTFormulaDBResultType.RTFormulaDBResultType_InstantaneousFloatingPointValue:
						case ILO.Engine.CtrlRTFormulaDBResultType.RTFormulaDBResultType_AccumulatedIntegerValue:
							{
								string fullRtFormulaPath = GetFullFormulaPath(rtFormula.Name, parentRecorderFormulaRecorderName);
								userInputs.Add(new Variable(fullRtFormulaPath, "None", false, false, false));
								break;
							}

						default:
							{
								break;
							}
					}
				}
			}

			ISynchronizationBlockConfiguration configuration = SynchronizationBlock.Dynamic(userInputs);
			m_SynchronizationBlock.Configure(configuration);
			m_SynchronizationBlock.ConnectInputs();
			// Add event handlers
			m_SynchronizationBlock.CalculateTimeOut += m_SynchronizationBlock_CalculateTimeOut;

			// start the blocks
			m_SynchronizationBlock.Start();

			m_SubscriptionManager.Start();

			return RPC_CallbackResult.Ok;
		}
		/// <summary>
		/// On a timeout the manager is asked for all data: for the sender's group when it has a
		/// name, or for every group otherwise. The block then synchronizes with a null section.
		/// </summary>
		private void m_SynchronizationBlock_CalculateTimeOut(ISynchronizationBlock sender)
		{
			string groupName = sender?.Name;
			if (string.IsNullOrEmpty(groupName))
			{
				m_SubscriptionManager?.GetAllDataSection();
			}
			else
			{
				m_SubscriptionManager?.GetAllDataSection(groupName);
			}

			m_SynchronizationBlock.Synchronize(null, false);
		}

		/// <summary>
		/// An empty or null formula name yields an empty string. For formula Speed on recorder Rec1
		/// the path is Active.RTFormulas.Rec1.Speed. A null recorder name leaves the segment empty,
		/// as in Active.RTFormulas..Speed.
		/// </summary>
		internal static string GetFullFormulaPath(string formulaName, string formulaRecorderName)
		{
			if (string.IsNullOrEmpty(formulaName))
			{
				return string.Empty;
			}
			return $@"Active.RTFormulas.{formulaRecorderName}.{formulaName}";
		}

		private void m_SubscriptionManager_DataAvailable(object sender, Section section, string groupName)
		{
			if (null == m_SynchronizationBlock)
			{
				return;
			}

			// string.Compare is case-sensitive here, so sections for other groups, or for a name
			// that differs only in case, are ignored.
			if (string.Compare(m_SynchronizationBlock.Name, groupName) == 0)
			{
				m_SynchronizationBlock.Synchronize(section, false);
			}
		}

		/// <summary>
		/// The timeout handler is removed before the block is disposed, and the block is disposed
		/// before the manager and store it was created over. Each field is set to null, so calling
		/// this again, or before any start, does nothing and still returns Ok.
		/// </summary>
		private RPC_CallbackResult StopSyncRTFDB()
		{
			if (null != m_SynchronizationBlock)
			{
				m_SynchronizationBlock.CalculateTimeOut -= m_SynchronizationBlock_CalculateTimeOut;
				m_SynchronizationBlock.Dispose();
				m_SynchronizationBlock = null;
			}

			if (null != m_SubscriptionManager)
			{
				m_SubscriptionManager.Dispose();
				m_SubscriptionManager = null;
			}
			m_SubscriptionFactory = null;

			if (null != m_Variables)
			{
				m_Variables.Dispose();
				m_Variables = null;
			}

			return RPC_CallbackResult.Ok;
		}
	}
}
