/*
 * Shows the combined acquisition state of every control group in one status panel. Initialize
 * subscribes to the group's state-change event and then reads the current counts once, passing
 * them through the same handler so the panel is correct before the first event arrives. The
 * handler queues its work on the UI thread. There it resets the panel and then tests the counts
 * from lowest to highest priority, so later matches overwrite the status text while each matching
 * LED is ORed into the active set. Dispose removes the subscription.
 */
using System;

using Perception.Common.ExtensionMethods;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.Status.Enumerations;
using Perception.Win32;

namespace Perception.Status.Panels
{
	internal class AcquisitionPanel : StatusPanel
	{
		public AcquisitionPanel()
		{

		}
		#region StatusPanel

		public override void Initialize(GlobalManager IProgram)
		{
			//add some text
			this.HeaderText = PanelResources.IDS_ACQ_HEADER;

			//get reference to program
			this.m_IProgram = IProgram;

			
			//program is null in design mode
			if(IProgram == null)
				return;


			//get collection group
			this.m_GroupAll = IProgram.AcquisitionSystem.Groups.GroupAll;
			// The subscription is made before the initial state is read, so a change that follows
			// the read still reaches the handler.
			this.m_GroupAll.AcquisitionStateChanged += this.GroupAll_AcquisitionStateChanged;

			//sync
			try
			{
				int Running = 0;
				int OneShot = 0;
				int Stopping = 0;
				int Pausing = 0;
				int Idle = 0;

				// All five counts come back from one call and are replayed through the handler
				// exactly as an event would deliver them.
				m_GroupAll.GetAcquisitionState(out Running, out OneShot, out Stopping, out Pausing, out Idle);
				this.GroupAll_AcquisitionStateChanged(
					this,
					Running,
					OneShot,
					Stopping,
					Pausing,
					Idle);
			}
			catch(Exception ex)
			{
				// A failure in the initial read is reported and swallowed, so the panel keeps its
				// default status until the first event arrives.
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				//unhook events
				if(this.m_GroupAll != null)
				{
					m_GroupAll.AcquisitionStateChanged -= this.GroupAll_AcquisitionStateChanged;
				}

				this.m_GroupAll = null;
				this.m_IProgram = null;
			}

			base.Dispose(disposing);
		}

		#endregion


		#region Event Handlers

		/// <summary>
		/// Text precedence is running, then one-shot, then paused, then idle, while the LEDs
		/// accumulate. For example, Running=2, Paused=1 and Idle=3 give the running text with
		/// Green|Orange|Red lit. All zeros give the "none" text with no LED.
		/// </summary>
		private void GroupAll_AcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
		{
			// The lambda captures this call's counts, so the deferred update uses the values that
			// came with this event.
			this.QueueOnUI(
				new Action(() =>
				{
					//status text
					this.StatusText = PanelResources.IDS_ACQ_STATUS_NONE;
					this.ActiveLed = Leds.None;

					if(Idle > 0)
					{
						this.StatusText = PanelResources.IDS_ACQ_STATUS_IDLE;
						this.ActiveLed = this.ActiveLed | LedIdle;
					}
					if(Paused > 0)
					{
						this.StatusText = PanelResources.IDS_ACQ_STATUS_PAUSE;
						this.ActiveLed = this.ActiveLed | LedPaused;
					}
					if(OneShot > 0)
					{
						this.StatusText = PanelResources.IDS_ACQ_STATUS_SINGLESHOT;
						this.ActiveLed = this.ActiveLed | LedOneShot;
					}
					if(Running > 0)
					{
						this.StatusText = PanelResources.IDS_ACQ_STATUS_RUNNING;
						this.ActiveLed = this.ActiveLed | LedRunning;
					}
				}));
		}

		#endregion
		

		#region Private instance variables

		//perception objects
		private GlobalManager m_IProgram;
		private CtrlGroup m_GroupAll;

		//leds
		private static readonly Leds LedIdle = Leds.Green;
		private static readonly Leds LedPaused = Leds.Orange;
		private static readonly Leds LedOneShot = Leds.Blue;
		private static readonly Leds LedRunning = Leds.Red;

		#endregion
	}
}
