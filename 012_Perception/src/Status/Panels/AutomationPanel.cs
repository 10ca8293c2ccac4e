/*
 * Shows the automation process's state as a status text and LED colour. Initialize sets the
 * header, takes the AutomationProcess singleton and subscribes once to its state-change event. It
 * then paints the current state through SetStatus. Each later state change calls SetStatus again,
 * which moves itself onto the UI thread with BeginInvoke when needed. Dispose unsubscribes and
 * drops the process reference, so any repaint still queued does nothing.
 */
using System;
using Perception.Processing;

namespace Perception.Status.Panels
{
  /// <summary>
  /// Summary description for Automation.
  /// </summary>
  internal class AutomationPanel : StatusPanel
  {
    // -- Private Delegates -------------------------

    private delegate void EmptyDelegate();

    // -- Public Constructors -----------------------

    public AutomationPanel()
    {
    }

    // -- Private Constants -------------------------

    private static readonly Enumerations.Leds LedOff = Enumerations.Leds.Red;
    private static readonly Enumerations.Leds LedWaiting = Enumerations.Leds.Orange;
    private static readonly Enumerations.Leds LedBusy = Enumerations.Leds.Green;
    /// <summary>
    /// This is the same orange as LedWaiting, so only the status text tells WAITING and ERROR
    /// apart.
    /// </summary>
    private static readonly Enumerations.Leds LedError = Enumerations.Leds.Orange;

    // -- Private Attributes --------------------------------------

    private GlobalManager m_GlobalManager;
    private AutomationProcess m_Process;
    /// <summary>
    /// Keeps a repeated Initialize from adding the handler twice; Dispose clears it once the
    /// handler is removed.
    /// </summary>
    private bool m_bEventhandlerSet = false;
    private AutomationProcessState m_PreviousState = AutomationProcessState.ERROR;

    // -- Private Methods -----------------------------------------

    private void SetStatus()
    {
      // State changes can arrive on any thread. Off the UI thread, the call is queued on the
      // control's thread and this call returns without waiting.
      if (this.InvokeRequired)
      {
        this.BeginInvoke(new EmptyDelegate(SetStatus));
        return;
      }

      // Null before Initialize receives a manager and after Dispose, so a queued call that runs
      // late simply returns.
      if (m_Process == null)
        return;

      AutomationProcessState itState;
      itState = m_Process.State;

      if (itState != this.m_PreviousState)
      {
        this.m_PreviousState = itState;
      }

      // Any state not listed falls to default, which clears the LED and shows the "none" text.
      switch (itState)
      {
        case AutomationProcessState.OFF:
          this.StatusText = PanelResources.IDS_AUTO_STATUS_OFF;
          this.ActiveLed = LedOff;
          break;
        case AutomationProcessState.BUSY:
          this.StatusText = PanelResources.IDS_AUTO_STATUS_BUSY;
          this.ActiveLed = LedBusy;
          break;
        case AutomationProcessState.WAITING:
          this.StatusText = PanelResources.IDS_AUTO_STATUS_WAITING;
          this.ActiveLed = LedWaiting;
          break;
        case AutomationProcessState.ERROR:
          this.StatusText = PanelResources.IDS_AUTO_STATUS_ERROR;
          this.ActiveLed = LedError;
          break;
        default:
          this.StatusText = PanelResources.IDS_AUTO_STATUS_NONE;
          this.ActiveLed = Enumerations.Leds.None;
          break;
      }
    }

    #region Event Methods

    private void m_Process_ProcessingStateChanged(object sender, System.EventArgs e)
    {
      this.SetStatus();
    }

    #endregion

    // -- Protected Methods ---------------------------------------

    protected override void Dispose(bool disposing)
    {
      if (m_Process != null)
      {
        // Removing the handler stops the process from calling into this panel after disposal.
        m_Process.ProcessingStateChanged -= m_Process_ProcessingStateChanged;
        m_bEventhandlerSet = false;
      }

      m_Process = null;

      base.Dispose(disposing);
    }

    // -- Public Methods ------------------------------------------

    public override void Initialize(GlobalManager globalManager)
    {
      // The header is set before the null check, so the panel shows a header even without a
      // manager.
      this.HeaderText = PanelResources.IDS_AUTO_HEADER;

      if (globalManager == null)
        return;

      m_GlobalManager = globalManager;

      m_Process = AutomationProcess.Instance;
      if (!m_bEventhandlerSet)
      {
        m_Process.ProcessingStateChanged += new EventHandler(m_Process_ProcessingStateChanged);
        m_bEventhandlerSet = true;
      }

      // Paints the current state at once instead of waiting for the first change event.
      SetStatus();
    }
  }
}
