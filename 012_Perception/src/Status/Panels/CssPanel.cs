/*
 * Polls the acquisition's conditional start/stop control on a background thread and shows it as
 * status text, an LED and a tooltip giving the next start, stop or restart time. Initialize takes
 * the GroupAll group and subscribes to UpdatePerformanceManager's defer-update events. It then
 * applies the current action, which either starts the updater or raises the stop signal. One
 * shared manual-reset handle stops the loop when set, and StartUpdater resets it. m_UpdaterLock
 * and m_bUpdaterRunning keep a second Updater thread from starting while one is still looping.
 * UpdateStatus also picks the poll period.
 */
using System;
using System.Text;
using System.Threading;
using Perception.Common;
using Perception.EngineCommon.Settings;
using Perception.ILO.Engine;
using Perception.Win32;
using Perception.Controls;

namespace Perception.Status.Panels
{
	/// <summary>
	/// Summary description for CssPanel.
	/// </summary>
	internal class CssPanel : StatusPanel
	{
        //-- Private Properties----------------------------------------

		private static readonly Enumerations.Leds LedWaitForStart = Enumerations.Leds.Blue;
		/// <summary>
		/// Blue marks waiting for start or restart, red marks waiting for stop, and green marks
		/// idle or a disabled control system.
		/// </summary>
		private static readonly Enumerations.Leds LedWaitForStop = Enumerations.Leds.Red;
		private static readonly Enumerations.Leds LedIdle = Enumerations.Leds.Green;

		/// <summary>
		/// Poll periods are in seconds. The busy period is used while waiting for a start, stop or
		/// restart, and the idle period otherwise.
		/// </summary>
		private const int SECONDS_IDLE = 5;
		private const int SECONDS_BUSY = 1;

		/// <summary>
		/// Written by UpdateStatus on the updater thread and read by the wait in Updater, so a new
		/// period takes effect from the next wait.
		/// </summary>
		private int m_iSeconds = SECONDS_IDLE;

		private GlobalManager m_IProgram;

		/// <summary>
		/// CtrlGroup used for CssPanel.
		/// </summary>
		private CtrlGroup m_GroupAll;

		/// <summary>
		/// To know when to exit the thread, we give it... an event !
		/// </summary>
		private EventWaitHandle m_bExitThreadHandle;

		/// <summary>
		/// The lock makes StartUpdater's check-and-set and Updater's decision to exit atomic with
		/// respect to each other. A restart therefore either finds the loop still running or the
		/// loop sees the cleared signal.
		/// </summary>
		private readonly object m_UpdaterLock = new object();
		private bool m_bUpdaterRunning;

        #region -- Protected Methods -------------------------

        /// <summary>
        /// Called from both OnHandleDestroyed and Dispose, so it can run twice for one panel.
        /// </summary>
        private void UnHook()
		{
			UpdatePerformanceManager.BeginDeferUpdates -= new UpdatePerformanceManagerEventHandler(UpdatePerformanceManager_BeginDeferUpdates);
			UpdatePerformanceManager.EndDeferUpdates -= new UpdatePerformanceManagerEventHandler(UpdatePerformanceManager_EndDeferUpdates);
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			UnHook();

			// The handle is null when Initialize never ran past its null check.
			if(m_bExitThreadHandle != null)
				m_bExitThreadHandle.Set();

			base.OnHandleDestroyed (e);
		}

		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			UnHook();

			if(disposing)
			{
				m_GroupAll = null;
				m_IProgram = null;
			}

			// The handle is only set, not closed, so an updater thread still waiting on it wakes
			// and goes through its exit check.
			if(m_bExitThreadHandle != null)
			{
				m_bExitThreadHandle.Set();
			}

			base.Dispose( disposing );
		}

		#endregion

		#region -- Public Methods ----------------------------

		public override void Initialize(GlobalManager IProgram)
		{
			this.HeaderText = PanelResources.IDS_CSS_HEADER;
			this.ToolTipHeaderText = PanelResources.IDS_CSS_TOOLTIP_HEADER;

			m_IProgram = IProgram;

			if (IProgram == null)
				return;

			m_GroupAll = IProgram.AcquisitionSystem.Groups.GroupAll;

			// Manual reset keeps the signal raised after a stop until StartUpdater resets it, so
			// every wait returns at once meanwhile.
			m_bExitThreadHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

			UpdatePerformanceManager.BeginDeferUpdates	+= new UpdatePerformanceManagerEventHandler(UpdatePerformanceManager_BeginDeferUpdates);
			UpdatePerformanceManager.EndDeferUpdates	+= new UpdatePerformanceManagerEventHandler(UpdatePerformanceManager_EndDeferUpdates);

			// The events only report later changes, so the current action is applied here. Any
			// action other than ACQ_START sets the signal and starts no loop.
			UpdatePerformanceManager_BeginDeferUpdates(UpdatePerformanceManager.CurrentAction);
		}
		#endregion

    #region -- Private Methods ---------------------------

    private void UpdatePerformanceManager_BeginDeferUpdates(UpdatePerformanceManager.Action action)
    {
      // While an ACQ_START deferral runs, polling runs. Any other deferred action pauses polling
      // by raising the exit signal.
      if (action == UpdatePerformanceManager.Action.ACQ_START)
      {
        StartUpdater();
      }
      else
        m_bExitThreadHandle.Set();
    }

    private void UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.Action action)
    {
      // Polling resumes when a non-ACQ_START deferral ends; the end of ACQ_START leaves it as it
      // was.
      if (action != UpdatePerformanceManager.Action.ACQ_START)
        StartUpdater();
    }

    private void StartUpdater()
    {
      lock (m_UpdaterLock)
      {
        // Reset comes before the flag test. If a loop is stopping but has not reached its locked
        // check, the cleared signal keeps it running, so no second thread is needed.
        m_bExitThreadHandle.Reset();
        if (m_bUpdaterRunning)
          return;
        m_bUpdaterRunning = true;
      }

      // The thread is started outside the lock; the flag already set to true blocks any other
      // start meanwhile.
      PerceptionThread.CreateUIThread(Updater, "CssPanel_Updater").Start();
    }

    private void Updater()
		{
			for (;;)
			{
				// The first update comes one full period after start, not at once. The loop leaves
				// when the signal is set or the panel is disposed.
				while(!m_bExitThreadHandle.WaitOne(m_iSeconds * 1000, false)
					&& !this.IsDisposed)
				{
        UpdateStatus();
				}

				// A restart that reset the signal while this loop was stopping keeps it running.
				lock (m_UpdaterLock)
				{
					// WaitOne(0) tests the signal without blocking. If it is still set, the stop
					// stands, and clearing the flag lets the next StartUpdater launch a fresh
					// thread.
					if (this.IsDisposed || m_bExitThreadHandle.WaitOne(0, false))
					{
						m_bUpdaterRunning = false;
						return;
					}
				}
			}
		}

    private void UpdateStatus()
		{
			try
			{
				CtrlAcquisitionConditionalSSMode	controlSystemStatus;
				bool								controlSystemEnabled;
				DateTime							startTime, stopTime;

				// A single call yields the enabled flag, the current mode, and the next start and
				// stop times.
				m_GroupAll.GetAcquisitionAutoControlStatus(	out controlSystemEnabled,
															out controlSystemStatus,
															out startTime,
															out stopTime);

				if (controlSystemEnabled == false)
				{
					m_iSeconds = SECONDS_IDLE;

					StatusText = PanelResources.IDS_CSS_STATUS_OFF;

					ActiveLed = LedIdle;
                    base.ToolTipStatusText = null;
				}
				else
				{
					// Only these four modes are handled. Any other mode leaves text, LED, tooltip
					// and period as they were.
					switch (controlSystemStatus)
					{
						case CtrlAcquisitionConditionalSSMode.IDLE:
							m_iSeconds = SECONDS_IDLE;

							StatusText = PanelResources.IDS_CSS_STATUS_IDLE;
							ActiveLed = LedIdle;
                            base.ToolTipStatusText = null;
							break;

						case CtrlAcquisitionConditionalSSMode.WAITING_FOR_STOP:
							m_iSeconds = SECONDS_BUSY;

							StatusText = PanelResources.IDS_CSS_STATUS_WAITFORSTOP;
							ActiveLed = LedWaitForStop;
							
							string nextStopTime = null;
							// The next stop time is added only when the AUTO stop setting is
							// enabled; otherwise the tooltip is cleared.
							if (AutoStopEnabled())
							{
								nextStopTime = String.Format(PanelResources.IDS_CSS_NEXT_STOP, FormatTime(stopTime));
							}

							if (String.IsNullOrEmpty(nextStopTime))
							{
								base.ToolTipStatusText = null;
							} 
							else
							{
								base.ToolTipStatusText = string.Format("{0}{1}{2}", PanelResources.IDS_CSS_STATUS_WAITFORSTOP_AUTO, Environment.NewLine, nextStopTime);
							}

							break;

						case CtrlAcquisitionConditionalSSMode.WAITING_FOR_START:
							m_iSeconds = SECONDS_BUSY;

							StatusText = PanelResources.IDS_CSS_STATUS_WAITFORSTART;
							ActiveLed = LedWaitForStart;

							string nextStartTime = null;
							if (AutoStartEnabled())
							{
								nextStartTime = String.Format(PanelResources.IDS_CSS_NEXT_START, FormatTime(startTime));
							}

							if (String.IsNullOrEmpty(nextStartTime))
							{
								base.ToolTipStatusText = null;
							}
							else
							{
								base.ToolTipStatusText = string.Format("{0}{1}{2}", PanelResources.IDS_CSS_STATUS_WAITFORSTART_AUTO, Environment.NewLine, nextStartTime);
							}

							break;

						// Restart waiting uses the start text, start LED and startTime.
						case CtrlAcquisitionConditionalSSMode.WAITING_FOR_RESTART:
							m_iSeconds = SECONDS_BUSY;

							StatusText = PanelResources.IDS_CSS_STATUS_WAITFORSTART;
							ActiveLed = LedWaitForStart;

							string nextRestartTime = null;
							if (AutoRestartEnabled())
							{
								nextRestartTime = String.Format(PanelResources.IDS_CSS_NEXT_START, FormatTime(startTime));
							}

							if (String.IsNullOrEmpty(nextRestartTime))
							{
								base.ToolTipStatusText = null;
							}
							else
							{
								int restartCount = m_GroupAll.RestartCount;
								// This is the number of the restart being waited for. For example,
								// with 2 done and a count of 5, the tooltip shows 3 and 5.
								int restarts = m_GroupAll.RestartsDone + 1;

								string restartText;
								// Any negative count is shown as unlimited.
								if (restartCount < 0)
								{
									// -1 = Unlimited Restarts
									restartText = String.Format(PanelResources.IDS_CSS_STATUS_WAITFORRESTART_AUTO_UNLIMITED, restarts);
								}
								else
								{
									restartText = String.Format(PanelResources.IDS_CSS_STATUS_WAITFORRESTART_AUTO, restarts, restartCount);
								}

								base.ToolTipStatusText = string.Format("{0}{1}{2}", restartText, Environment.NewLine, nextRestartTime);
							}

							break;
					} // switch (controlSystemStatus)
				} //if (controlSystemEnabled == false)
			}
			catch (Exception exception)
			{
                // The exception is reported and not rethrown, so the updater loop keeps polling.
                // This includes the null group left after Dispose.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exception);
			}
		}

		/// <summary>
		/// Reads the AUTO start settings and returns only the enabled flag, or false when there is
		/// no group.
		/// </summary>
		private bool AutoStartEnabled()
		{
			if (m_GroupAll == null)
				return false;

			bool enabled = false;
			CtrlAcquisitionStartMode mode;
			DateTime time;
			m_GroupAll.GetAcquisitionStartSettings(	CtrlAcquisitionStartItem.AUTO,
													out enabled,
													out mode,
													out time);

			return enabled;
		}

		private bool AutoRestartEnabled()
		{
			if (m_GroupAll == null)
				return false;

			bool enabled = false;
			CtrlAcquisitionRestartMode mode;
			Double duration, delay;
			int restarts;
			m_GroupAll.GetAcquisitionRestartSettings(	CtrlAcquisitionRestartItem.AUTO,
														out enabled,
														out mode,
														out duration,
														out delay,
														out restarts);

			return enabled;
		}

		private bool AutoStopEnabled()
		{
			if (m_GroupAll == null)
				return false;

			bool enabled = false;
			CtrlAcquisitionStopMode mode;
			DateTime time;
			Double duration;
			m_GroupAll.GetAcquisitionStopSettings(	CtrlAcquisitionStopItem.AUTO,
													out enabled,
													out mode,
													out time,
													out duration);
			return enabled;
		}

		/// <summary>
		/// Formats Time as "days hh:mm:ss", measured from OLE Automation date zero, with the
		/// invariant time separator. For example, zero plus 1 day, 2 h, 5 min and 9 s gives "1
		/// 02:05:09". Days are not padded.
		/// </summary>
		private string FormatTime(DateTime Time)
		{
			System.Globalization.DateTimeFormatInfo info = new System.Globalization.DateTimeFormatInfo();
			DateTime date = DateTime.FromOADate(0);
			TimeSpan span = Time - date;
			// Twelve is only the starting capacity; the builder grows for longer day counts.
			StringBuilder sb = new StringBuilder(12);
			sb.Append(span.Days);
			sb.Append(' ');
			if (span.Hours < 10)
				sb.Append('0');
			sb.Append(span.Hours);
			sb.Append(info.TimeSeparator);
			if (span.Minutes < 10)
				sb.Append('0');
			sb.Append(span.Minutes);
			sb.Append(info.TimeSeparator);
			if (span.Seconds < 10)
				sb.Append('0');
			sb.Append(span.Seconds);
			return sb.ToString();
		}
		#endregion
	}
}
