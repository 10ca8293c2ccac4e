/*
 * Shows the acquisition system's trigger state in a status panel as a header, a status text and an
 * LED colour. Initialize subscribes to main-frame connect and disconnect events and to the
 * trigger-state event of the all-group. It then seeds the display by calling the trigger handler
 * once with the current state. Every handler passes its work to QueueOnUI. Dispose removes the
 * subscriptions and drops the shared references.
 */
using System;
using System.Windows.Forms;

using Perception.Common.ExtensionMethods;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.Win32;

namespace Perception.Status.Panels
{
    internal class TriggerPanel : StatusPanel
    {
        /// <summary>
        /// With a null program, only the header is set and no events are hooked up.
        /// </summary>
        public override void Initialize(GlobalManager IProgram)
        {
            HeaderText = PanelResources.IDS_TRIGGER_HEADER;
            m_IProgram = IProgram;
            if (IProgram == null)
                return;

            m_objCtrlSys = IProgram.AcquisitionSystem;
            m_MainFrames = m_objCtrlSys.MainFrames;
            m_MainFrames.MainFrameConnected += MainFrames_MainFrameConnected;
            m_MainFrames.MainFrameDisconnected += MainFrames_MainFrameDisconnected;

            m_GroupAll = m_objCtrlSys.Groups.GroupAll;
            m_GroupAll.TriggerStateChanged += GroupAll_TriggerStateChanged;

            // Calls the handler directly with the current counts, so the panel is correct before
            // the first change event arrives. Any failure is reported to
            // PERC_ASSERT_FAILURE_EXCEPTION rather than thrown out of Initialize.
            try {
                int nIdle, nBlocked, nWasBlocked, nWaitingForTrigger, nTriggered, nWaitingForArm, nArmed, nTriggerCount;
                bool fNotAllTriggerCountsEqual;
                m_GroupAll.GetTriggerState(out nIdle, out nBlocked, out nWasBlocked,
                    out nWaitingForTrigger, out nTriggered, out nWaitingForArm, out nArmed, out nTriggerCount,
                    out fNotAllTriggerCountsEqual);
                GroupAll_TriggerStateChanged(this, nIdle, nBlocked, nWasBlocked, nWaitingForTrigger, nTriggered, nWaitingForArm, nArmed, nTriggerCount, fNotAllTriggerCountsEqual);
            }
            catch(Exception x) {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(x);
            }
        }

        protected override void Dispose( bool disposing )
        {
            // Unsubscribes before nulling the fields, so the event sources no longer call back
            // into a disposed panel.
            if (disposing) {
                if (m_MainFrames != null) {
                    m_MainFrames.MainFrameConnected -= MainFrames_MainFrameConnected;
                    m_MainFrames.MainFrameDisconnected -= MainFrames_MainFrameDisconnected;
                }
                m_MainFrames = null;

                if (m_GroupAll != null)
                    m_GroupAll.TriggerStateChanged -= GroupAll_TriggerStateChanged;
                m_GroupAll = null;
                m_objCtrlSys = null;
                m_IProgram = null;
            }

            base.Dispose(disposing);
        }

        // Event handler for IControl::MainFrameConnected event.
        private void MainFrames_MainFrameConnected( object sender, CtrlMainFrame MainFrame )
        {
            this.QueueOnUI(()=>{
                // Lights the idle LED only when no LED is lit yet, so a trigger state already on
                // show is not overwritten.
                if (ActiveLed == Perception.Status.Enumerations.Leds.None) {
                    StatusText = PanelResources.IDS_TRIGGER_STATUS_IDLE;
                    ActiveLed = LedIdle;
                }
            });
        }

        // Event handler for IControl::MainFrameDisconnected event.
        private void MainFrames_MainFrameDisconnected( object sender, CtrlMainFrame MainFrame )
        {
            this.QueueOnUI(()=>{
                // The count is read when the queued action runs, not when the event fired. The
                // display clears only once no main frame is left.
                if (m_MainFrames.Count <= 0) {
                    StatusText = PanelResources.IDS_TRIGGER_STATUS_NONE;
                    ActiveLed = Perception.Status.Enumerations.Leds.None;
                }
            });
        }

        // Event handler for Groups::TriggerStateChanged event
        private void GroupAll_TriggerStateChanged(object sender, int idle, int blocked, int wasBlocked,
            int waitingForTrigger, int triggered, int waitingForArm, int armed, int triggerCount, bool allTriggerCountsEqual)
        {
          this.QueueOnUI(()=>{
            // Resets to None first, so the ORs below build the LED up from nothing on each call
            // instead of adding to the previous state.
            StatusText = PanelResources.IDS_TRIGGER_STATUS_NONE;
            ActiveLed = Perception.Status.Enumerations.Leds.None;

            IAcquisitionSetup theSetup = m_objCtrlSys?.AcquisitionSetup;
            bool fIsContinuous = theSetup.DataStorageMode.HasFlag(CtrlDataStorageMode.RingBufferStorage);
            bool fIsInfiniteFrames = theSetup.DataStorageMode.HasFlag(CtrlDataStorageMode.InfiniteFramesStorage);
            int nIsArmed = 0, nIsAcquiring = 0, nIsProcessing = 0, nError = 0, nCanceling = 0;
            m_GroupAll.GetAcquisitionState(out nIsArmed, out nIsAcquiring, out nIsProcessing, out nError, out nCanceling);
            // Per-state LEDs are shown only in ring-buffer or infinite-frames mode, and only while
            // at least one member is armed or acquiring. Otherwise the panel just shows idle.
            if ((fIsContinuous || fIsInfiniteFrames) && (nIsArmed > 0 || nIsAcquiring > 0)) {
               // This is called continuous acquisition, trigger is mandatory.
               if (idle > 0) {
                  StatusText = PanelResources.IDS_TRIGGER_STATUS_IDLE;
                  ActiveLed = ActiveLed | LedIdle;
               }
               // Each matching check overwrites StatusText but ORs its LED into ActiveLed. The
               // text ends up as the last matching state in this order, while the LED combines all
               // of them. Example: idle=2 and triggered=1 give the text "triggered" and the LED
               // Green|Red.
               if (waitingForArm > 0) {
                  StatusText = PanelResources.IDS_TRIGGER_STATUS_WAITINGFORARM;
                  ActiveLed = ActiveLed | LedWaitingForArm;
               }
               if (armed > 0) {
                  StatusText = PanelResources.IDS_TRIGGER_STATUS_ARMED;
                  ActiveLed = ActiveLed | LedArmed;
               }
               if (waitingForTrigger > 0) {
                  StatusText = PanelResources.IDS_TRIGGER_STATUS_WAITINGFORTRIGGER;
                  ActiveLed = ActiveLed | LedWaitingForTrigger;
               }
               if (triggered > 0) {
                  StatusText = PanelResources.IDS_TRIGGER_STATUS_TRIGGERED;
                  ActiveLed = ActiveLed | LedTriggered;
               }
            }
            else {
               // This is a standard case of acquisition or processing - trigger is optional.
               StatusText = PanelResources.IDS_TRIGGER_STATUS_IDLE;
               // ActiveLed is None at this point after the reset above, so this leaves just the
               // idle LED.
               ActiveLed = ActiveLed | LedIdle;
            }
          });
        }

        // Objects
        private GlobalManager m_IProgram;
        private CtrlMainFrames m_MainFrames;
        private CtrlGroup m_GroupAll;
        CtrlAcquisitionSystem m_objCtrlSys;

        // Constants
        static readonly Perception.Status.Enumerations.Leds LedIdle = Perception.Status.Enumerations.Leds.Green;
        /// <summary>
        /// Waiting-for-trigger and waiting-for-arm share Orange. Triggered and armed share Red. The
        /// LED alone cannot tell these pairs apart, so only StatusText does.
        /// </summary>
        static readonly Perception.Status.Enumerations.Leds LedWaitingForTrigger = Perception.Status.Enumerations.Leds.Orange;
        static readonly Perception.Status.Enumerations.Leds LedTriggered = Perception.Status.Enumerations.Leds.Red;
        static readonly Perception.Status.Enumerations.Leds LedWaitingForArm = Perception.Status.Enumerations.Leds.Orange;
        static readonly Perception.Status.Enumerations.Leds LedArmed = Perception.Status.Enumerations.Leds.Red;
    }
}
