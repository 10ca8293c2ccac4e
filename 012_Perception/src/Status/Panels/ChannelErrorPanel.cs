using System;
using System.Threading;
using System.ComponentModel;

using Perception.EngineCommon.Settings;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Formatters;
using Perception.ILO.Engine;
using Perception.Win32;
using Perception.Controls;

namespace Perception.Status.Panels
{
	/// <summary>
	/// Specifies wether the sensor(s) attached to channels are operating correctly.
	/// </summary>
	internal class ChannelErrorPanel : StatusPanel
	{
        //-- Private Properties----------------------------------------

	    private EnumFormatter<CtrlSensorStatus> m_formatter = new EnumFormatter<CtrlSensorStatus>(Strings.ResourceManager);

		/// <summary>
		/// The poll interval is fixed at the idle value of 5 seconds here, so channel faults are
		/// checked every 5 seconds.
		/// </summary>
		private const int SECONDS_IDLE = 5;
		private const int SECONDS_BUSY = 1;
		private int m_iSeconds = SECONDS_IDLE;

    private GlobalManager m_IProgram;

		/// <summary>
		/// CtrlGroup used for ChannelErrorPanel.
		/// </summary>
		private CtrlGroup m_GroupAll;

		/// <summary>
		/// To know when to exit the thread, we give it... an event !
		/// </summary>
		private EventWaitHandle m_bExitThreadHandle;

		private IContainer components;

    #region -- Public Constructors -----------------------

    /// <summary>
    /// Public constructor.
    /// </summary>
    public ChannelErrorPanel()
    {
      InitializeComponent();
    }

    #endregion


    #region -- Protected Methods -------------------------

    private void UnHook()
    {
      // The update manager events are static, so a panel that stays hooked would be kept alive and
      // called after disposal.
      UpdatePerformanceManager.BeginDeferUpdates -= new UpdatePerformanceManagerEventHandler(UpdatePerformanceManager_BeginDeferUpdates);
      UpdatePerformanceManager.EndDeferUpdates -= new UpdatePerformanceManagerEventHandler(UpdatePerformanceManager_EndDeferUpdates);
    }
    
    /// <summary>
    /// Unhooks the update events and stops the updater thread.
    /// </summary>
    protected override void OnHandleDestroyed(EventArgs e)
    {
      // Stop the polling thread as soon as the window handle is gone, because later status writes
      // would need a live control.
      UnHook();

      if (m_bExitThreadHandle != null)
        m_bExitThreadHandle.Set();

      base.OnHandleDestroyed(e);
    }

    /// <summary>
    /// Channel Error Panel Component Disposal Code.
    /// </summary>
    /// <param name="disposing">If true releases, the managed and unmanaged resources 
    /// used. False just releases unmanaged.</param>
    protected override void Dispose(bool disposing)
    {
      UnHook();

      if (disposing)
      {
        m_GroupAll = null;
        m_IProgram = null;
      }

      // Set and kept: an updater thread still in UpdateStatus reads it at its next wait.
      if (m_bExitThreadHandle != null)
      {
        m_bExitThreadHandle.Set();
      }

      base.Dispose(disposing);
    }

    #endregion


    #region -- Public Methods ----------------------------

    /// <summary>
    /// Prepares the status panel for use.
    /// </summary>
    /// <param name="IProgram">The Perception System.</param>
    public override void Initialize(GlobalManager IProgram)
    {
      HeaderText = PanelResources.IDS_ChannelError_HEADER;
      ToolTipHeaderText = PanelResources.IDS_ChannelError_TOOLTIP_HEADER;

      m_IProgram = IProgram;

      if (IProgram == null)
        return;

      // Only channels reachable from the all-channels group are checked.
      m_GroupAll = IProgram.AcquisitionSystem.Groups.GroupAll;

      // Manual reset keeps the exit signal raised until StartUpdater replaces it, so every wait
      // after a stop returns at once.
      m_bExitThreadHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

      UpdatePerformanceManager.BeginDeferUpdates += new UpdatePerformanceManagerEventHandler(UpdatePerformanceManager_BeginDeferUpdates);
      UpdatePerformanceManager.EndDeferUpdates += new UpdatePerformanceManagerEventHandler(UpdatePerformanceManager_EndDeferUpdates);

      // Apply the current action immediately, so polling starts or stays stopped to match what is
      // already in progress.
      UpdatePerformanceManager_BeginDeferUpdates(UpdatePerformanceManager.CurrentAction);

      Cursor = System.Windows.Forms.Cursors.Hand;
    }

    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);

      ProblemProviderInformationProvider.Instance.ShowOrActivateDetails(this);
    }

    #endregion


    #region -- Private Methods ---------------------------

    /// <summary>
    /// At acquisition start polling runs through the deferred period; for any other action it is
    /// paused and resumed in EndDeferUpdates.
    /// </summary>
    private void UpdatePerformanceManager_BeginDeferUpdates(UpdatePerformanceManager.Action action)
    {
      if (action == UpdatePerformanceManager.Action.ACQ_START)
      {
        StartUpdater();
      }
      else
        m_bExitThreadHandle.Set();
    }

    private void UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.Action action)
    {
      if (action != UpdatePerformanceManager.Action.ACQ_START)
        StartUpdater();
    }

		private void StartUpdater()
		{
			// Stop any previous loop and give the new thread its own exit signal, so the old one
			// still sees its stop.
			m_bExitThreadHandle.Set();
			EventWaitHandle exitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
			m_bExitThreadHandle = exitHandle;

      PerceptionThread.CreateUIThread(() => Updater(exitHandle), "ChannelErrorPanel.Updater").Start();
		}

		/// <summary>
		/// Method Updater Periodically updates the status of the panel even when
		/// the status bar is not visible and the Perception System is busy.
		/// </summary>
		private void Updater(EventWaitHandle exitHandle)
		{
			// The wait comes before each check, so the first update happens one full interval
			// after the start, and a Set ends the loop within one wait.
			while (!exitHandle.WaitOne(m_iSeconds * 1000, false)
				&& !this.IsDisposed)
			{
        UpdateStatus();
			}
		}

		/// <summary>
		/// Verifies the status of all active channels.  If no channel is
		/// found, the status is reset.
		/// </summary>
    private void UpdateStatus()
		{
			try
			{
				// Not connected with an empty name is the "nothing found" result; GetWorstStatus
				// only changes these values for a faulty direct-mode channel.
				CtrlSensorStatus worstStatus = CtrlSensorStatus.NOT_CONNECTED;

				String ChannelName = String.Empty;

				GetWorstStatus(ref worstStatus, ref ChannelName);

        // No faulty channel, or no recorders at all, shows the no-channel text, and the tooltip
        // keeps its last message.
        if (worstStatus == CtrlSensorStatus.NOT_CONNECTED && String.IsNullOrEmpty(ChannelName))
				{
					// if there are no channels, simply reset the status
					StatusText = PanelResources.IDS_NO_CHANNEL;

					return;
				}

      String WorstStatus = StatusToText(worstStatus);

				String message = String.Format("{0} : {1}", ChannelName, WorstStatus);

				StatusText = WorstStatus;
				base.ToolTipStatusText = message;

				return;
			}
			catch (Exception e)
			{
        // Any failure during the scan is reported and swallowed so the polling thread keeps
        // running.
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
				return;
			}
		}

		/// <summary>
		/// Converts the CtrlSensorStatus Values to Text.
		/// </summary>
		/// <param name="status"></param>
		/// <returns></returns>
		private string StatusToText(CtrlSensorStatus status)
		{
      return m_formatter.GetString(status);
		}

		/// <summary>
		/// Gets the worst status correspecting to channels 
		/// groups can be fully connected to have channel error
		/// </summary>
    private void GetWorstStatus(ref CtrlSensorStatus worstStatus, ref String ChannelName)
		{
			// The group is null until Initialize has been given a non-null manager.
			CtrlRecorders recorders = m_GroupAll?.Recorders;
			if (recorders == null)
				return;

			foreach (CtrlRecorder recorder in recorders)
			{
				CtrlChannels ctrlChannels = recorder.Channels;
				if (ctrlChannels == null)
					continue;

				foreach (CtrlChannel ctrlChannel in ctrlChannels)
				{
					// Only channels in direct conditioner mode are rated; all other modes are
					// skipped.
					if (ctrlChannel.SignalConditionerMode == CtrlChannelSignalConditionerMode.DIRECT)
					{
						CtrlSensorStatus status = ctrlChannel.SensorStatus;
						// The order of severity is: excitation voltage, then range, then cable,
						// then broken cable. A status replaces the current one only if it is more
						// severe, so the first channel found at each level keeps the name.
						switch (status)
						{
							// Case Channels are not connected to a sensor: Do Nothing
							case CtrlSensorStatus.NOT_CONNECTED:
								break;

							// Case Invalid Excitation Voltage
							case CtrlSensorStatus.INVALID_EXCITATION_VOLTAGE:
								if (worstStatus == CtrlSensorStatus.NOT_CONNECTED)
								{
									worstStatus = status;
									ChannelName = ctrlChannel.Name;
								}
								break;

							// Case Invalid Range: Only add the Channel if 
							// WorstStatus is NotConnected or InvalidExcitation
							case CtrlSensorStatus.INVALID_RANGE:
								if (worstStatus == CtrlSensorStatus.NOT_CONNECTED
									|| worstStatus == CtrlSensorStatus.INVALID_EXCITATION_VOLTAGE)
								{
									worstStatus = status;
									ChannelName = ctrlChannel.Name;
								}
								break;

							// Case Incorrect Cable: Only add the Channel if 
							// WorstStatus is NotConnected, InvalidExcitation or InvalidRange
							case CtrlSensorStatus.INCORRECT_CABLE:
								if (worstStatus == CtrlSensorStatus.NOT_CONNECTED
									|| worstStatus == CtrlSensorStatus.INVALID_EXCITATION_VOLTAGE
									|| worstStatus == CtrlSensorStatus.INVALID_RANGE)
								{
									worstStatus = status;
									ChannelName = ctrlChannel.Name;
								}
								break;

							// Case Cable Broken: always set and stop searching
							case CtrlSensorStatus.CABLE_BROKEN:
								// Broken cable is the worst possible status, so the scan stops at
								// the first one found.
								worstStatus = status;
								ChannelName = ctrlChannel.Name;
								return;
						}  // end switch (status)
					}		//if channel is not CONDITIONED
				}
			}
		}
    #endregion


    #region Component Designer generated code

		private void InitializeComponent()
		{
			components = new Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		}

    #endregion

	}
}
