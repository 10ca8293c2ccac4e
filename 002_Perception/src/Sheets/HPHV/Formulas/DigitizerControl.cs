/*
 * Shows the digitizer settings for a main current channel (I1) and a main voltage channel (U1):
 * the sample rate, and each channel's input span as either a read-only label or a combo box. A
 * span chosen in a combo box is written to I1 or U1 and copied, with its units, to the phase-2 and
 * phase-3 channels of the same kind. The control subscribes to the acquisition system's
 * all-recorders group to learn when recorders are added or removed and when the acquisition state
 * changes. It keeps the first enabled recorder it sees and follows that recorder's group timebase
 * to update the sample rate. Channel names are resolved by suffix match across recorders; range,
 * trigger and scaling events on I1 and U1, and the recorder events, all end in UpdateControl.
 * CleanUp removes every subscription; Dispose calls it, and repeat calls do nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Perception.Controls.Extended_Controls;
using Perception.Core;
using Perception.Core.Conversion;
using Perception.Core.ExtensionMethods;
using Perception.ILO;
using Perception.ILO.Engine;
using Perception.ILO.Interops;
using Perception.Win32;

using Perception.XmlTools;
using System.Xml;

namespace Perception.Sheets.HPHV.Formulas
{
  internal class DigitizerControl : UserControl
  {
    #region Private Variables

    /// <summary>
    /// Full data-source names, matched by ContainsChannel against the end of a
    /// "Group.Recorder.Channel" string with spaces turned into underscores. An empty name means
    /// that phase is not in use.
    /// </summary>
    private string _channelName_I1 = "";
    private string _channelName_I2 = "";
    private string _channelName_I3 = "";
    private string _channelName_U1 = "";
    private string _channelName_U2 = "";
    private string _channelName_U3 = "";
    /// <summary>
    /// Display flags; each setter calls UpdateDigitizer. SaveToXml and LoadFromXml persist
    /// ShowCurrentSpan and AllowSpanEdit but not the recording flag.
    /// </summary>
    private bool _showCurrentSpan = true;
    private bool _allowSpanEdit = true;
    /// <summary>
    /// When false, the span combos are replaced by labels while m_bIdle is false.
    /// </summary>
    private bool _spanChangeDuringRecordingAllowed = true;
    private CtrlAcquisitionSystem _aqcSystem;
    /// <summary>
    /// Source of the RecorderAdded, RecorderRemoved and AcquisitionStateChanged events, and the
    /// recorder list that every name lookup walks. It stays null if creation failed in the
    /// constructor.
    /// </summary>
    private CtrlGroup _groupAll;
    /// <summary>
    /// The first enabled recorder passed to RecorderAdded. Its group supplies the sample rate. It
    /// is reset to null when that same recorder is removed.
    /// </summary>
    private CtrlRecorder m_Recorder = null;
    /// <summary>
    /// Group whose TimebaseSettingsChanged event is subscribed. It is set only for groups that
    /// support a timebase.
    /// </summary>
    private CtrlGroup _group;
    /// <summary>
    /// Only I1 and U1 get event handlers. I2, I3, U2 and U3 are passive targets that receive copies
    /// of the main channel's span and units.
    /// </summary>
    private CtrlChannel _channel_I1;
    private CtrlChannel _channel_I2;
    private CtrlChannel _channel_I3;
    private CtrlChannel _channel_U1;
    private CtrlChannel _channel_U2;
    private CtrlChannel _channel_U3;
    /// <summary>
    /// Set while combo items are rebuilt or while a span chosen in a combo is written. Combo event
    /// handlers return early while it is set, so programmatic selection changes are not treated as
    /// user edits.
    /// </summary>
    private bool _bBusy;
    private bool _bDistroyed;
    /// <summary>
    /// False whenever any of the running, one-shot, stopping or paused flags from
    /// AcquisitionStateChanged is nonzero.
    /// </summary>
    private bool m_bIdle = true;

    #endregion Private Variables

    private delegate void UpdateFrequencyDelegate(double highFrequency);

    public DigitizerControl()
    {
      this.InitializeComponent();

      this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
      this.SetStyle(ControlStyles.ResizeRedraw, false);

      // Each combo sits exactly on top of its label, so DoUpdateControls can switch between them
      // by toggling Visible alone. Both start as labels.
      cbxSpanI.Left = lblCurrentInputSpan.Left;
      cbxSpanI.Top = lblCurrentInputSpan.Top;
      cbxSpanI.Visible = false;

      cbxSpanU.Left = lblVoltageInputSpan.Left;
      cbxSpanU.Top = lblVoltageInputSpan.Top;
      cbxSpanU.Visible = false;

      // Outside the designer the acquisition system is created and its all-recorders group is
      // hooked. A failure is passed to percLib32 instead of propagating, which can leave _groupAll
      // null.
      if (this.IsInDesignMode == false)
      {
        try
        {
          this._aqcSystem = CtrlAcquisitionSystemFactory.Create();
          this._groupAll = _aqcSystem.Groups.GroupAll;
          this.HookToGroupAll();
        }
        catch (Exception e)
        {
          percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
        }
      }
    }

    #region Properties

    /// <summary>
    /// DesignMode is not yet set while a constructor runs, so LicenseManager.UsageMode is also
    /// checked. The constructor depends on this to skip hardware access in the designer.
    /// </summary>
    private bool IsInDesignMode
    {
      get
      {
        if (this.DesignMode)
        {
          return true;
        }
        return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
      }
    }

    public bool AllowSpanEdit
    {
      get { return _allowSpanEdit; }
      set
      {
        _allowSpanEdit = value;
        UpdateDigitizer();
      }
    }

    public bool ShowCurrentSpan
    {
      get { return _showCurrentSpan; }
      set
      {
        _showCurrentSpan = value;
        UpdateDigitizer();
      }
    }

    public bool SpanChangeDuringRecordingAllowed
    {
      get { return this._spanChangeDuringRecordingAllowed; }
      set
      {
        this._spanChangeDuringRecordingAllowed = value;
        UpdateDigitizer();
      }
    }

    /// <summary>
    /// A different name first removes the handlers from the old channel. An unchanged name does
    /// nothing, not even a new lookup. A failed lookup hooks nothing. Example: changing from
    /// "G.R.I1" to "" unhooks and nulls the channel, GetCtrlChannel("") returns null, and the label
    /// then shows the invalid marker.
    /// </summary>
    public string ChannelNameI1
    {
      get { return _channelName_I1; }
      set
      {
        if (!string.IsNullOrEmpty(_channelName_I1) && (_channelName_I1 != value))
        {
          UnhookChannelI1();
          _channel_I1 = null;
        }

        if (_channelName_I1 != value)
        {
          _channelName_I1 = value;
          TryToHookToChannelI1();
          UpdateControl();
        }
      }
    }

    public string ChannelNameU1
    {
      get { return _channelName_U1; }
      set
      {
        if (!string.IsNullOrEmpty(_channelName_U1) && (_channelName_U1 != value))
        {
          UnhookChannelU1();
          _channel_U1 = null;
        }

        if (_channelName_U1 != value)
        {
          _channelName_U1 = value;
          TryToHookToChannelU1();
          UpdateControl();
        }
      }
    }

    /// <summary>
    /// Phase-2 and phase-3 names are only resolved to channel objects; no events are hooked. Null
    /// or empty clears both the name and the channel. Unlike I1, the lookup runs again even when
    /// the name is unchanged.
    /// </summary>
    public string ChannelNameI2
    {
      get { return _channelName_I2; }
      set
      {
        if (string.IsNullOrEmpty(value))
        {
          this._channel_I2 = null;
          _channelName_I2 = string.Empty;
          return;
        }
        _channelName_I2 = value;
        _channel_I2 = GetCtrlChannel(_channelName_I2);
      }
    }

    public string ChannelNameI3
    {
      get { return _channelName_I3; }
      set
      {
        if (string.IsNullOrEmpty(value))
        {
          this._channel_I3 = null;
          _channelName_I3 = string.Empty;
          return;
        }
        _channelName_I3 = value;
        _channel_I3 = GetCtrlChannel(_channelName_I3);
      }
    }

    public string ChannelNameU2
    {
      get { return _channelName_U2; }
      set
      {
        if (string.IsNullOrEmpty(value))
        {
          this._channel_U2 = null;
          _channelName_U2 = string.Empty;
          return;
        }
        _channelName_U2 = value;
        _channel_U2 = GetCtrlChannel(_channelName_U2);
      }
    }

    public string ChannelNameU3
    {
      get { return _channelName_U3; }
      set
      {
        if (string.IsNullOrEmpty(value))
        {
          this._channel_U3 = null;
          _channelName_U3 = string.Empty;
          return;
        }
        _channelName_U3 = value;
        _channel_U3 = GetCtrlChannel(_channelName_U3);
      }
    }

    #endregion Properties

    /// <summary>
    /// The test type decides which channels are used. OCO assigns current and voltage, and NoLoad
    /// assigns voltage only and hides the current panel. The power-factor types and any other type
    /// only show the current panel and keep the names already set. Afterwards I1 and U1 are
    /// rehooked by searching all recorders, and visibility is reapplied.
    /// </summary>
    internal void SetSetup(HPHVSetup hphvSetup)
    {
      switch (hphvSetup.CommonSetup.TestType)
      {
        case HPHV_MeasurementType.OCO:
          ShowCurrentSpan = true;
          SetSetupOCO(hphvSetup);
          break;

        case HPHV_MeasurementType.NoLoad:
          ShowCurrentSpan = false;
          SetSetupNoLoad(hphvSetup);
          break;

        case HPHV_MeasurementType.SymmetricalPowerFactor:
          ShowCurrentSpan = true;
          break;

        case HPHV_MeasurementType.AsymmetricalPowerFactor:
          ShowCurrentSpan = true;
          break;

        default:
          ShowCurrentSpan = true;
          break;
      }
      this.RehookI1U1();
      this.UpdateDigitizer();
    }

    private void SetSetupOCO(HPHVSetup hphvSetup)
    {
      // The channels are looked up again after the names are set because the I1 and U1 setters
      // skip the lookup when a name is unchanged. Event hooking for these fields happens later, in
      // RehookI1U1.
      this.ChannelNameI1 = hphvSetup.HPHVSwitchGearOCO.I1;
      this.ChannelNameU1 = hphvSetup.HPHVSwitchGearOCO.U1;
      this._channel_I1 = this.GetCtrlChannel(ChannelNameI1);
      this._channel_U1 = this.GetCtrlChannel(ChannelNameU1);
      // Single-phase clears phases 2 and 3 through the fields, bypassing the setters, and returns
      // before any span is copied.
      if (hphvSetup.CommonSetup.SinglePhase)
      {
        this._channelName_I2 = string.Empty;
        this._channelName_I3 = string.Empty;
        this._channel_I2 = null;
        this._channel_I3 = null;
        this._channelName_U2 = string.Empty;
        this._channelName_U3 = string.Empty;
        this._channel_U2 = null;
        this._channel_U3 = null;
        return;
      }
      // The phase setters resolve I2 and I3 first, so the following copy of I1's span and units
      // reaches them. The same order is used for U2 and U3 with U1.
      ChannelNameI2 = hphvSetup.HPHVSwitchGearOCO.I2;
      this.ChannelNameI3 = hphvSetup.HPHVSwitchGearOCO.I3;
      if (this._channel_I1 != null)
      {
        this.SetCurrentSpanAndUnits(this._channel_I1.Span, this._channel_I1.ScalingUnits);
      }

      this.ChannelNameU2 = hphvSetup.HPHVSwitchGearOCO.U2;
      this.ChannelNameU3 = hphvSetup.HPHVSwitchGearOCO.U3;
      if (this._channel_U1 != null)
      {
        this.SetVoltageSpanAndUnits(this._channel_U1.Span, this._channel_U1.ScalingUnits);
      }
    }

    private void SetSetupNoLoad(HPHVSetup hphvSetup)
    {
      // The setter removes the handlers from any previous I1. All three current channels are then
      // cleared, because a no-load test uses voltage only.
      this.ChannelNameI1 = string.Empty;
      this._channelName_I2 = string.Empty;
      this._channelName_I3 = string.Empty;
      this._channel_I1 = null;
      this._channel_I2 = null;
      this._channel_I3 = null;

      // In a no-load test the voltage channels come from the Ucs names rather than the U names.
      this.ChannelNameU1 = hphvSetup.HPHVSwitchGearNoLoad.Ucs1;
      this._channel_U1 = this.GetCtrlChannel(ChannelNameU1);
      if (hphvSetup.CommonSetup.SinglePhase)
      {
        this._channelName_U2 = string.Empty;
        this._channelName_U3 = string.Empty;
        this._channel_U2 = null;
        this._channel_U3 = null;
        return;
      }
      this.ChannelNameU2 = hphvSetup.HPHVSwitchGearNoLoad.Ucs2;
      this.ChannelNameU3 = hphvSetup.HPHVSwitchGearNoLoad.Ucs3;
      if (this._channel_U1 != null)
      {
        this.SetVoltageSpanAndUnits(this._channel_U1.Span, this._channel_U1.ScalingUnits);
      }
    }

    #region HookUnhook

    #region Hooking ACQ

    private void HookToGroupAll()
    {
      try
      {
        this._groupAll.RecorderAdded += RecorderAdded;
        this._groupAll.RecorderRemoved += RecorderRemoved;
        this._groupAll.AcquisitionStateChanged += AcquisitionStateChanged;
      }
      catch (Exception e)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
      }
    }

    private void UnHookfromGroupAll()
    {
      try
      {
        this._groupAll.RecorderAdded -= RecorderAdded;
        this._groupAll.RecorderRemoved -= RecorderRemoved;
        this._groupAll.AcquisitionStateChanged -= AcquisitionStateChanged;
      }
      catch (Exception e)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
      }
    }

    /// <summary>
    /// The Idle argument is not read: the state counts as idle only when the other four flags are
    /// all zero. m_bIdle matters only when SpanChangeDuringRecordingAllowed is false.
    /// </summary>
    private void AcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
    {
      if ((Running != 0) || (OneShot != 0) || (Stopping != 0) || (Paused != 0))
        this.m_bIdle = false;
      else
        m_bIdle = true;
      UpdateControl();
    }

    #endregion Hooking ACQ

    #region Hooking Recorders

    /// <summary>
    /// Disabled recorders are ignored entirely. The first enabled recorder becomes m_Recorder.
    /// Every enabled recorder is then searched for U1 and I1, so channels held by different
    /// recorders are each found as their recorder arrives.
    /// </summary>
    private void RecorderAdded(object sender, CtrlRecorder Recorder)
    {
      if (Recorder.Enabled == false)
      {
        return;
      }

      if (m_Recorder == null)
      {
        m_Recorder = Recorder;
        HookToRecorder();
      }
      if (Recorder != null)
      {
        this.SetupHookingU1(Recorder);
        this.SetupHookingI1(Recorder);
      }
    }

    /// <summary>
    /// Handlers on the current I1 and U1 are removed first. For U1, then for I1, the first recorder
    /// in _groupAll that holds the name is passed to SetupHooking. If no recorder holds it, the
    /// field keeps its object but no handlers are attached.
    /// </summary>
    private void RehookI1U1()
    {
      this.UnhookChannelI1();
      this.UnhookChannelU1();
      if (this._groupAll == null)
      {
        return;
      }
      foreach (CtrlRecorder rec in _groupAll.Recorders)
      {
        if (ContainsChannel(rec, _channelName_U1) != null)
        {
          this.SetupHookingU1(rec);
          break;
        }
      }
      foreach (CtrlRecorder rec in _groupAll.Recorders)
      {
        if (ContainsChannel(rec, _channelName_I1) != null)
        {
          this.SetupHookingI1(rec);
          break;
        }
      }
    }

    /// <summary>
    /// When this recorder holds I1, the old channel is unhooked before the new one is hooked, so a
    /// repeat call for the same channel leaves one set of handlers. I2 and I3 are looked up across
    /// all recorders, and a failed lookup keeps the previous object. The span copy runs whenever
    /// _channel_I1 is set.
    /// </summary>
    private void SetupHookingI1(CtrlRecorder Recorder)
    {
      if (string.IsNullOrEmpty(_channelName_I1) == false)
      {
        CtrlChannel chn1 = ContainsChannel(Recorder, _channelName_I1);
        if (chn1 != null)
        {
          this.UnhookChannelI1();
          this._channel_I1 = chn1;
          this.HookChannelI1();
        }

        CtrlChannel I2Chn = GetCtrlChannel(_channelName_I2);
        if (I2Chn != null)
          this._channel_I2 = I2Chn;

        CtrlChannel I3Chn = GetCtrlChannel(_channelName_I3);
        if (I3Chn != null)
          this._channel_I3 = I3Chn;
      }
      if (this._channel_I1 != null)
      {
        this.SetCurrentSpanAndUnits(this._channel_I1.Span, this._channel_I1.ScalingUnits);
      }

      UpdateControl();
    }

    /// <summary>
    /// Voltage counterpart of SetupHookingI1, with the same order: unhook, assign, hook, resolve
    /// phases 2 and 3, copy U1's span, refresh.
    /// </summary>
    private void SetupHookingU1(CtrlRecorder Recorder)
    {
      if (string.IsNullOrEmpty(_channelName_U1) == false)
      {
        CtrlChannel chn1 = ContainsChannel(Recorder, _channelName_U1);
        if (chn1 != null)
        {
          this.UnhookChannelU1();
          this._channel_U1 = chn1;
          this.HookChannelU1();
        }

        CtrlChannel U2Chn = GetCtrlChannel(_channelName_U2);
        if (U2Chn != null)
          this._channel_U2 = U2Chn;

        CtrlChannel U3Chn = GetCtrlChannel(_channelName_U3);
        if (U3Chn != null)
          this._channel_U3 = U3Chn;
      }
      if (this._channel_U1 != null)
      {
        this.SetVoltageSpanAndUnits(this._channel_U1.Span, this._channel_U1.ScalingUnits);
      }
      UpdateControl();
    }

    /// <summary>
    /// Writes the span and units onto the phase-2 and phase-3 current channels and skips null ones.
    /// I1 itself is not written, so callers set I1 first.
    /// </summary>
    private void SetCurrentSpanAndUnits(double span, string units)
    {
      if (this._channel_I2 != null)
      {
        this._channel_I2.Span = span;
        this._channel_I2.ScalingUnits = units;
      }

      if (this._channel_I3 != null)
      {
        this._channel_I3.Span = span;
        this._channel_I3.ScalingUnits = units;
      }
    }

    /// <summary>
    /// Voltage counterpart of SetCurrentSpanAndUnits. U1 is not written here.
    /// </summary>
    private void SetVoltageSpanAndUnits(double span, string units)
    {
      if (this._channel_U2 != null)
      {
        this._channel_U2.Span = span;
        this._channel_U2.ScalingUnits = units;
      }

      if (this._channel_U3 != null)
      {
        this._channel_U3.Span = span;
        this._channel_U3.ScalingUnits = units;
      }
    }

    /// <summary>
    /// Only channels found in the removed recorder are dropped. Phase 2 and 3 are cleared only when
    /// the removed recorder holds them. The sample rate is shown as invalid until a timebase
    /// reports again.
    /// </summary>
    private void RecorderRemoved(object sender, CtrlRecorder Recorder)
    {
      if (string.IsNullOrEmpty(_channelName_I1) == false)
      {
        CtrlChannel ch = ContainsChannel(Recorder, _channelName_I1);
        if (ch != null)
        {
          UnhookChannelI1();
          _channel_I1 = null;
        }
        CtrlChannel I2Chn = ContainsChannel(Recorder, _channelName_I2);
        if (I2Chn != null)
          this._channel_I2 = null;

        CtrlChannel I3Chn = ContainsChannel(Recorder, _channelName_I3);
        if (I3Chn != null)
          this._channel_I3 = null;
      }

      if (string.IsNullOrEmpty(_channelName_U1) == false)
      {
        CtrlChannel ch = ContainsChannel(Recorder, _channelName_U1);
        if (ch != null)
        {
          UnhookChannelU1();
          _channel_U1 = null;
        }
        CtrlChannel U2Chn = ContainsChannel(Recorder, _channelName_U2);
        if (U2Chn != null)
          this._channel_U2 = null;

        CtrlChannel U3Chn = ContainsChannel(Recorder, _channelName_U3);
        if (U3Chn != null)
          this._channel_U3 = null;
      }
      // m_Recorder is left null, so the next enabled recorder passed to RecorderAdded becomes the
      // tracked one.
      if (Recorder == m_Recorder)
      {
        UnHookfromRecorder();
        m_Recorder = null;
      }
      UpdateFrequency(double.NaN);
      UpdateControl();
    }

    /// <summary>
    /// Builds each channel's qualified name as group + "." + recorder + "." + channel, with spaces
    /// replaced by underscores. It returns the first channel whose qualified name ends the
    /// requested string. Example: group "Group 1", recorder "Rec A" and channel "I 1" give
    /// "Group_1.Rec_A.I_1", which matches both "Group_1.Rec_A.I_1" and "X.Group_1.Rec_A.I_1". An
    /// empty name or a null channel collection gives null.
    /// </summary>
    private CtrlChannel ContainsChannel(CtrlRecorder recorder, string channelDataSourceName)
    {
      if (string.IsNullOrEmpty(channelDataSourceName))
      {
        return null;
      }

      string recName = recorder.Name;
      recName = recName.Replace(' ', '_');
      string grpName;
      if (recorder.Group != null)
      {
        grpName = recorder.Group.Name;
      }
      else
      {
        // A recorder without a group yields a prefix that starts with the dot, for example
        // ".Rec_A.".
        grpName = "";
      }
      grpName = grpName.Replace(' ', '_');
      string prefix = grpName + "." + recName + ".";
      String name;
      CtrlChannels channels = recorder.Channels;
      if (channels == null)
      {
        return null;
      }
      int count = channels.Count;
      // The channel collection is indexed from 1 to Count.
      for (int i = 1; i <= count; i++)
      {
        name = channels[i].Name;
        if (!string.IsNullOrEmpty(name))
        {
          name = prefix + name.Replace(' ', '_');
        }
        if (!string.IsNullOrEmpty(name))
        {
          if (channelDataSourceName.EndsWith(name))
          {
            return channels[i];
          }
        }
      }

      return null;
    }

    #endregion Hooking Recorders

    #region Hooking Recorder

    /// <summary>
    /// Subscribes to group and trigger-bus changes on m_Recorder. A recorder without a group still
    /// gets these two handlers. The group is followed only if it supports a timebase, and
    /// HookToGroup then shows its sample rate at once.
    /// </summary>
    private void HookToRecorder()
    {
      try
      {
        if (m_Recorder == null)
          return;
        if (m_Recorder.Enabled == false)
        {
          return;
        }
        m_Recorder.GroupChanged += Recorder_GroupChanged;
        m_Recorder.TriggerBusSettingsChanged += Recorder_TriggerBusSettingsChanged;

        if (m_Recorder.Group == null)
          return;
        if (m_Recorder.Group.SupportsTimebase)
        {
          this._group = m_Recorder.Group;
          HookToGroup();
        }
      }
      catch (Exception e)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
      }
    }

    /// <summary>
    /// Also unhooks the group's timebase handler. _group keeps its reference.
    /// </summary>
    private void UnHookfromRecorder()
    {
      try
      {
        if (m_Recorder == null)
          return;
        m_Recorder.GroupChanged -= Recorder_GroupChanged;
        m_Recorder.TriggerBusSettingsChanged -= Recorder_TriggerBusSettingsChanged;
        UnHookGroup();
      }
      catch (Exception e)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
      }
    }

    /// <summary>
    /// Only the high sampling frequency is shown; the low and continuous frequencies are not used.
    /// </summary>
    private void Group_TimebaseSettingsChanged(object sender,
                                                CtrlRecorderTimebaseSettingItem Mask,
                                                double HighFrequency,
                                                double LowFrequency,
                                                double ContinuousSamplingFrequency)
    {
      UpdateFrequency(HighFrequency);
    }

    private void UpdateFrequency(double highFrequency)
    {
      // All label updates in this control are passed to InvokeOnUI as lambdas instead of touching
      // the labels directly from event callbacks.
      this.InvokeOnUI(() => DoUpdateFrequency(highFrequency));
    }

    /// <summary>
    /// NaN, a null m_Recorder or a disabled recorder shows FloatingPoint.InvalidValue. Otherwise
    /// the formatted value is shown followed by "S/s".
    /// </summary>
    private void DoUpdateFrequency(double highFrequency)
    {
      if (double.IsNaN(highFrequency) || m_Recorder == null)
      {
        lblSamplerate.Text = FloatingPoint.InvalidValue;
        return;
      }
      if (m_Recorder.Enabled)
      {
        lblSamplerate.Text = FloatingPoint.ConvertDoubleToStringTrimmed(highFrequency,
                                            4, "S/s") + "S/s";
      }
      else
      {
        lblSamplerate.Text = FloatingPoint.InvalidValue;
      }
    }

    private void Recorder_TriggerBusSettingsChanged(object sender,
      CtrlRecorderTriggerBusSettingItem Mask,
      bool ExternalTriggerInEnabled,
      bool ExternalTriggerOutEnabled,
      bool AutoTriggerEnabled,
      bool AlarmOutEnabled)
    {
      UpdateControl();
    }

    /// <summary>
    /// The old group's handler is removed before the new group is taken. If the new group has no
    /// timebase, _group still refers to the old group but stays unhooked.
    /// </summary>
    private void Recorder_GroupChanged(object sender)
    {
      UnHookGroup();
      if (m_Recorder != null && m_Recorder.Group != null && m_Recorder.Group.SupportsTimebase)
      {
        _group = m_Recorder.Group;
        HookToGroup();
      }
    }

    #endregion Hooking Recorder

    #region Hooking Group

    /// <summary>
    /// Unhooking first keeps repeated calls from adding a second handler. The current high sampling
    /// frequency is then shown immediately instead of waiting for the next change event.
    /// </summary>
    private void HookToGroup()
    {
      if (_group == null)
      {
        return;
      }
      UnHookGroup();
      _group.TimebaseSettingsChanged += Group_TimebaseSettingsChanged;
      UpdateFrequency(_group.HighSamplingFrequency);
    }

    /// <summary>
    /// Exceptions while unsubscribing are discarded, so CleanUp and the group switch continue.
    /// </summary>
    private void UnHookGroup()
    {
      if (_group == null)
      {
        return;
      }
      try
      {
        _group.TimebaseSettingsChanged -= Group_TimebaseSettingsChanged;
      }
      catch
      {
      }
    }

    #endregion Hooking Group

    #region Hooking CtrlChannels

    /// <summary>
    /// Searches the recorders in _groupAll order, from index 1, and returns the first match. Unlike
    /// RecorderAdded, this also searches disabled recorders.
    /// </summary>
    private CtrlChannel GetCtrlChannel(string channelName)
    {
      if (string.IsNullOrEmpty(channelName))
      {
        return null;
      }
      if (_groupAll.Recorders.Count < 1)
      {
        return null;
      }

      for (int rCount = 1; rCount <= _groupAll.Recorders.Count; rCount++)
      {
        CtrlRecorder rec = _groupAll.Recorders[rCount];
        CtrlChannel chn = ContainsChannel(rec, channelName);
        if (chn != null)
        {
          return chn;
        }
      }
      return null;
    }

    /// <summary>
    /// A failed lookup leaves the existing channel and its handlers in place.
    /// </summary>
    private void TryToHookToChannelI1()
    {
      CtrlChannel channel = GetCtrlChannel(_channelName_I1);

      if (channel != null)
      {
        UnhookChannelI1();

        _channel_I1 = channel;
        HookChannelI1();
      }
    }

    private void TryToHookToChannelU1()
    {
      CtrlChannel channel = GetCtrlChannel(_channelName_U1);

      if (channel != null)
      {
        UnhookChannelU1();

        _channel_U1 = channel;
        HookChannelU1();
      }
    }

    /// <summary>
    /// I1 and U1 share the same three handlers. Each handler only calls UpdateControl, so any
    /// range, trigger or scaling change on either channel redraws both spans.
    /// </summary>
    private void HookChannelI1()
    {
      if (_channel_I1 == null)
      {
        return;
      }
      try
      {
        _channel_I1.ScInputRangeSettingsChanged += Channel_ScInputRangeSettingsChanged;
        _channel_I1.TriggerLevelSettingsChanged += Channel_TriggerLevelSettingsChanged;
        _channel_I1.ScUserScalingSettingsChanged += Channel_ScUserScalingSettingsChanged;
      }
      catch (Exception e)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
      }
    }

    /// <summary>
    /// Removes the handlers but leaves _channel_I1 set. Callers that drop the channel set it to
    /// null themselves.
    /// </summary>
    private void UnhookChannelI1()
    {
      if (_channel_I1 == null)
        return;
      try
      {
        _channel_I1.ScInputRangeSettingsChanged -= Channel_ScInputRangeSettingsChanged;
        _channel_I1.TriggerLevelSettingsChanged -= Channel_TriggerLevelSettingsChanged;
        _channel_I1.ScUserScalingSettingsChanged -= Channel_ScUserScalingSettingsChanged;
      }
      catch
      {
        percLib32.PERC_ASSERT_FAILURE();
      }
    }

    private void HookChannelU1()
    {
      if (_channel_U1 == null)
      {
        return;
      }
      try
      {
        _channel_U1.ScInputRangeSettingsChanged += Channel_ScInputRangeSettingsChanged;
        _channel_U1.TriggerLevelSettingsChanged += Channel_TriggerLevelSettingsChanged;
        _channel_U1.ScUserScalingSettingsChanged += Channel_ScUserScalingSettingsChanged;
      }
      catch (Exception e)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
      }
    }

    private void UnhookChannelU1()
    {
      if (_channel_U1 == null)
      {
        return;
      }
      try
      {
        _channel_U1.ScInputRangeSettingsChanged -= Channel_ScInputRangeSettingsChanged;
        _channel_U1.TriggerLevelSettingsChanged -= Channel_TriggerLevelSettingsChanged;
        _channel_U1.ScUserScalingSettingsChanged -= Channel_ScUserScalingSettingsChanged;
      }
      catch
      {
        percLib32.PERC_ASSERT_FAILURE();
      }
    }

    /// <summary>
    /// The event arguments are ignored; DoUpdateControls reads the span and units from the channel
    /// again.
    /// </summary>
    private void Channel_ScInputRangeSettingsChanged(
      object sender,
      CtrlInputRangeSettingItem Mask,
      double UpperValue,
      double LowerValue,
      double ActualUpperValue,
      double ActualLowerValue,
      double Span,
      double Offset,
      double Gain,
      bool VariableGain,
      bool autoRangeEnabled,
      double autoRangeTime,
      bool signalInvert)
    {
      UpdateControl();
    }

    private void Channel_TriggerLevelSettingsChanged(object sender, CtrlChannelTriggerSettingItem Mask,
      CtrlChannelTriggerMode TriggerMode, double PrimaryLevel, double SecondaryLevel, CtrlChannelTriggerDirection Direction,
      double TriggerHysteresis)
    {
      UpdateControl();
    }

    private void Channel_ScUserScalingSettingsChanged(object sender, CtrlUserScalingSettingItem Mask, double Multiplier,
      double Offset, string UserUnits)
    {
      UpdateControl();
    }

    #endregion Hooking CtrlChannels

    #endregion HookUnhook

    #region UI

    private void UpdateControl()
    {
      this.InvokeOnUI(() => DoUpdateControls());
    }

    /// <summary>
    /// Handles I1 and U1 the same way. With no channel, the label shows the invalid marker.
    /// Otherwise the combo is shown when editing is permitted and the label when it is not. This
    /// also runs while the current panel is hidden.
    /// </summary>
    private void DoUpdateControls()
    {
      if (_channel_I1 == null)
      {
        cbxSpanI.Visible = false;
        lblCurrentInputSpan.Visible = true;
        lblCurrentInputSpan.Text = FloatingPoint.InvalidValue;
      }
      else
      {
        // Editing is permitted when AllowSpanEdit is true and either recording changes are allowed
        // or acquisition is idle. Example: AllowSpanEdit true, SpanChangeDuringRecordingAllowed
        // false and m_bIdle false give a read-only label.
        bool bEnable = false;
        if (_allowSpanEdit)
        { 
          bEnable = true;
          if (_spanChangeDuringRecordingAllowed == false && m_bIdle == false)
          {
            bEnable = false; 
          }
        }
        if (bEnable)
        { 
          cbxSpanI.Visible = true;
          lblCurrentInputSpan.Visible = false;
          // Skipping the refill while _bBusy is set keeps Items.Clear and SelectedIndex from
          // firing selection events during a span write already in progress.
          if (!_bBusy)
            UpdateSpanAndUnits(_channel_I1, cbxSpanI, null);
        }
        else
        {
          cbxSpanI.Visible = false;
          lblCurrentInputSpan.Visible = true;
          lblCurrentInputSpan.Text = FloatingPoint.ConvertDoubleToStringDecAcc(_channel_I1.Span, 0, _channel_I1.ScalingUnits) + _channel_I1.ScalingUnits;
        }
      }

      if (_channel_U1 == null)
      {
        cbxSpanU.Visible = false;
        lblVoltageInputSpan.Visible = true;
        lblVoltageInputSpan.Text = FloatingPoint.InvalidValue;
        // Returning early is safe only because the voltage block is the last part of the method.
        return;
      }

      bool bEnableU = false;
      if (_allowSpanEdit)
      {
        bEnableU = true;
        if (_spanChangeDuringRecordingAllowed == false && this.m_bIdle == false)
        {
          bEnableU = false;
        }
      } 
      if (bEnableU)
      { 
        cbxSpanU.Visible = true;
        lblVoltageInputSpan.Visible = false;
        if (!_bBusy)
          UpdateSpanAndUnits(_channel_U1, cbxSpanU, null);
      }
      else
      {
        cbxSpanU.Visible = false;
        lblVoltageInputSpan.Visible = true;
        lblVoltageInputSpan.Text = FloatingPoint.ConvertDoubleToStringDecAcc(_channel_U1.Span, 0, _channel_U1.ScalingUnits) + _channel_U1.ScalingUnits;
      }
    }

    /// <summary>
    /// Rebuilds the combo from the channel's capabilities. The list is cleared, the units are
    /// stored in Tag for GetEntryValue, and the current span becomes the text. The combo is enabled
    /// only if the setting changes in real time, or if it is idle-only and the recorder is idle.
    /// For list entry types each enabled value is added.
    /// </summary>
    private void UpdateSpanAndUnits(CtrlChannel aChannel, ComboBox cbxChannelSpan, TextBox txtUnits)
    {
      _bBusy = true;

      try
      {
        cbxChannelSpan.Items.Clear();
        Capabilities cap;
        aChannel.GetCapabilities((CtrlChannelCapabilities)(CtrlChannelCapabilities.CTRL_CHANNEL_CAPABILITIES_FIELD_CHANNEL_SC_EX_INPUT_RANGE
                                                          | CtrlChannelCapabilities.CTRL_CHANNEL_CAPABILITIES_FIELD_CHANNEL_SC_TRIGGER
                                                          | CtrlChannelCapabilities.CTRL_CHANNEL_CAPABILITIES_FIELD_CHANNEL_SC_EX_USER_VALUE), out cap);

        string scalingUnits = aChannel.ScalingUnits;
        cbxChannelSpan.Tag = scalingUnits;
        if (txtUnits != null)
        {
          txtUnits.Text = scalingUnits;
        }
        double currentSpan = aChannel.Span;
        string currentSpanStr = FloatingPoint.ConvertDoubleToStringTrimmed(currentSpan, 6, scalingUnits) + scalingUnits;
        cbxChannelSpan.Text = currentSpanStr;

        // Remains -1 when no listed value matches the current span, in which case no item is
        // selected.
        int iIndex = -1;

        if (cap.SettingUsage == CtrlSettingUsage.CtrlSettingUsage_RealTime ||
            (cap.SettingUsage == CtrlSettingUsage.CtrlSettingUsage_Idle &&
            aChannel.Recorder.AcquisitionState == CtrlAcquisitionState.Idle))
        {
          cbxChannelSpan.Enabled = true;
          if (txtUnits != null)
          {
            txtUnits.Enabled = true;
          }
          if ((cap.EntryType == CtrlEntryType.CtrlEntryTypeList)
            || (cap.EntryType == CtrlEntryType.CTRL_ENTRY_TYPE_MIN2_MAX_LIST)
            || (cap.EntryType == CtrlEntryType.CTRL_ENTRY_TYPE_LIST_MAXFIXED))
          {
            for (int i = cap.ValueListItems.GetLowerBound(0); i <= cap.ValueListItems.GetUpperBound(0); i++)
            {
              if ((CtrlEntryEnabled)cap.ValueListItemsEnabled.GetValue(i) != CtrlEntryEnabled.CTRL_ENTRY_DISABLED)
              {
                double buf = (double)cap.ValueListItems.GetValue(i);
                string formattedText = FloatingPoint.ConvertDoubleToStringTrimmed(buf, 6, scalingUnits) + scalingUnits;
                cbxChannelSpan.Items.Add(formattedText);

                // Later matches overwrite iIndex, so if several values are within tolerance the
                // last one is selected. Example: current span 10 and value 10.005 give a tolerance
                // of 0.01, so they match.
                if (AreEqual(buf, currentSpan))
                {
                  iIndex = cbxChannelSpan.Items.Count - 1;
                }
              }
            }
          }
          if (iIndex > -1)
          {
            cbxChannelSpan.SelectedIndex = iIndex;
          }
        }
        else
        {
          cbxChannelSpan.Enabled = false;
          if (txtUnits != null)
          {
            txtUnits.Enabled = false;
          }
        }
      }
      finally
      {
        // Cleared in finally so that a failing capabilities call cannot leave the combo handlers
        // blocked.
        _bBusy = false;
      }

    }

    /// <summary>
    /// double.MinValue as delta means "use a relative tolerance of 0.1% of the first value".
    /// Example: 5 and 5.004 give a delta of 0.005 and a difference of 0.004, so they are equal. A
    /// first value of 0 gives a delta of 0, so only an exact 0 matches.
    /// </summary>
    private bool AreEqual(double dVal1, double dVal2, double dDelta = double.MinValue)
    {
      if (dDelta == double.MinValue)
        dDelta = 0.001 * Math.Abs(dVal1);
      return (Math.Abs(dVal1 - dVal2) <= dDelta);
    }

    /// <summary>
    /// Strips the units that UpdateSpanAndUnits stored in Tag, then parses the rest. Example: Text
    /// "100V" with Tag "V" parses "100". Tag must already be set. Callers treat NaN as a failed
    /// entry.
    /// </summary>
    private double GetEntryValue(ComboBox combo)
    {
      string str = combo.Text;
      string strScalingUnits = combo.Tag.ToString();

      if (str.EndsWith(strScalingUnits))
      {
        str = str.Substring(0, str.Length - strScalingUnits.Length);
      }

      return FloatingPoint.ConvertStringToDouble(str);
    }

    #region Events

    /// <summary>
    /// Writes the chosen span to I1 and copies it with I1's units to I2 and I3. _bBusy is set
    /// before the write so the refresh it causes does not rebuild the list mid-change. The early
    /// return ignores selection changes that UpdateSpanAndUnits makes.
    /// </summary>
    private void CbxSpanI1_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (_bBusy)
      {
        return;
      }
      try
      {
        _bBusy = true;
        double span = GetEntryValue(cbxSpanI);
        if (!double.IsNaN(span) && _channel_I1 != null)
        {
          _channel_I1.Span = span;
          this.SetCurrentSpanAndUnits(span, _channel_I1.ScalingUnits);
        }
      }
      finally
      {
        _bBusy = false;
      }
    }

    /// <summary>
    /// Runs when the combo loses focus after validation. An unparsable entry puts the current span
    /// back as text, and a changed value is written and copied to the other phases. This handler
    /// does not set _bBusy but clears it on exit.
    /// </summary>
    private void CbxSpanI_Validated(object sender, EventArgs e)
    {
      if (_bBusy)
      {
        return;
      }
      try
      {
        if (_channel_I1 == null)
        {
          return;
        }
        double span = GetEntryValue(cbxSpanI);
        if (double.IsNaN(span))
        {
          cbxSpanI.Text = FloatingPoint.ConvertDoubleToStringDecAcc(_channel_I1.Span, 0, _channel_I1.ScalingUnits) + _channel_I1.ScalingUnits;
          return;
        }

        // The exact comparison means an unchanged value writes nothing and raises no range event.
        if (span != _channel_I1.Span)
        {
          _channel_I1.Span = span;
          this.SetCurrentSpanAndUnits(span, _channel_I1.ScalingUnits);
        }
      }
      finally
      {
        _bBusy = false;
      }
    }

    /// <summary>
    /// Voltage counterpart of the current selection handler; it copies the span to U2 and U3.
    /// </summary>
    private void CbxSpanU1_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (_bBusy)
      {
        return;
      }
      try
      {
        _bBusy = true;
        double span = GetEntryValue(cbxSpanU);
        if (!double.IsNaN(span) && _channel_U1 != null)
        {
          _channel_U1.Span = span;
          this.SetVoltageSpanAndUnits(span, _channel_U1.ScalingUnits);
        }
      }
      finally
      {
        _bBusy = false;
      }
    }

    /// <summary>
    /// Voltage counterpart of CbxSpanI_Validated.
    /// </summary>
    private void CbxSpanU_Validated(object sender, EventArgs e)
    {
      if (_bBusy)
      {
        return;
      }
      try
      {
        if (_channel_U1 == null)
        {
          return;
        }
        double span = GetEntryValue(cbxSpanU);
        if (double.IsNaN(span))
        {
          cbxSpanU.Text = FloatingPoint.ConvertDoubleToStringDecAcc(_channel_U1.Span, 0, _channel_U1.ScalingUnits) + _channel_U1.ScalingUnits;
          return;
        }

        if (span != _channel_U1.Span)
        {
          _channel_U1.Span = span;
          this.SetVoltageSpanAndUnits(span, _channel_U1.ScalingUnits);
        }
      }
      finally
      {
        _bBusy = false;
      }
    }

    private void CbxKeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyData == System.Windows.Forms.Keys.Enter)
      {
        Helper.EnterKeyHandler.FakeTab();
      }
    }

    #endregion Events
    
    #region DataIO

    /// <summary>
    /// Without a Digitizer node nothing changes. Assigning through the properties lets
    /// UpdateDigitizer reapply visibility.
    /// </summary>
    internal void LoadFromXml(XmlNode xmlNode)
    {
      XmlNode node = XmlHelper.GetNode(xmlNode, "Digitizer");
      if (node != null)
      {
        this.ShowCurrentSpan = XmlHelper.GetElement(node, "ShowCurrentSpan", this._showCurrentSpan);
        this.AllowSpanEdit = XmlHelper.GetElement(node, "AllowSpanEdit", this._allowSpanEdit);
      }
    }

    internal void SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
    {
      XmlNode node = XmlTools.XmlHelper.CreateNode(xmlDoc, xmlNode, "Digitizer");
      XmlHelper.CreateAndFillElement(xmlDoc, node, "ShowCurrentSpan", this._showCurrentSpan);
      XmlHelper.CreateAndFillElement(xmlDoc, node, "AllowSpanEdit", this._allowSpanEdit);
    }

    #endregion DataIO


    /// <summary>
    /// Sets visibility from the flags alone. When the current panel is hidden, its inner controls
    /// are left unchanged. DoUpdateControls, called through UpdateControl, then adjusts for channel
    /// presence and acquisition state.
    /// </summary>
    private void UpdateDigitizer()
    {
      pnlCurrent.Visible = _showCurrentSpan;
      if (pnlCurrent.Visible == true)
      {
        cbxSpanI.Visible = _allowSpanEdit;
        lblCurrentInputSpan.Visible = !cbxSpanI.Visible;
      }
      cbxSpanU.Visible = _allowSpanEdit;
      lblVoltageInputSpan.Visible = !cbxSpanU.Visible;
      UpdateControl();
    }

    #endregion UI


    /// <summary>
    /// With no tracked recorder, the first enabled recorder in _groupAll is passed through
    /// RecorderAdded by hand. Only that recorder is searched for I1 and U1 here. When a recorder is
    /// already tracked, only the display is refreshed.
    /// </summary>
    private void ForceUpdate()
    {
      if (m_Recorder == null)
      {
        if (this._groupAll != null && this._groupAll.Recorders != null && this._groupAll.Recorders.Count > 0)
        {
          for (int rCount = 1; rCount <= _groupAll.Recorders.Count; rCount++)
          {
            CtrlRecorder rec = _groupAll.Recorders[rCount];
            if (rec.Enabled == true)
            {
              this.RecorderAdded(this, _groupAll.Recorders[rCount]);
              break;
            }
          }
        }
      }
      else
      {
        this.UpdateControl();
      }
    }

    private void DigitizerControl_Load(object sender, EventArgs e)
    {
      if (this.IsInDesignMode == false)
      {
        this.ForceUpdate();
      }
    }

    #region CleanUp

    /// <summary>
    /// Unhooks in order: I1, U1, the group, the recorder and the all-recorders group, dropping each
    /// reference as it goes. After this the control no longer reacts to acquisition events, and
    /// _bDistroyed makes later calls return at once.
    /// </summary>
    public void CleanUp()
    {
      if (_bDistroyed) return;

      if (this._channel_I1 != null)
      {
        this.UnhookChannelI1();
      }
      this._channel_I1 = null;
      this._channel_I2 = null;
      this._channel_I3 = null;


      if (this._channel_U1 != null)
      {
        this.UnhookChannelU1();
      }
      this._channel_U1 = null;
      this._channel_U2 = null;
      this._channel_U3 = null;

      if ((_group != null))
      {
        this.UnHookGroup();
      }

      if (m_Recorder != null)
      {
        this.UnHookfromRecorder();
      }

      m_Recorder = null;

      if (_groupAll != null)
      {
        this.UnHookfromGroupAll();
      }
      this._groupAll = null;
      _aqcSystem = null;
      _bDistroyed = true;
    }

    /// <summary>
    /// CleanUp runs on every Dispose call, including one with disposing false; components are
    /// released only when disposing is true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      CleanUp();
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion CleanUp

    #region Windows Form Designer generated code

    private TransparentLinedLabel tllDataStorage;
    private Label label1;
    private Label lblSamplerate;
    private Label lblMainCurentLabel;
    private Label lblCurrentInputSpan;
    private Label lblVoltageInputSpan;
    private Label label5;
    /// <summary>
    /// Both combos use DropDownList style, so users pick listed values, yet the Validated handlers
    /// still parse Text.
    /// </summary>
    private ComboBox cbxSpanI;
    private ComboBox cbxSpanU;
    private Panel pnlCurrent;
    private IContainer components;

    /// <summary>
    /// Generated layout. The current-span label, caption and combo sit in pnlCurrent, so
    /// UpdateDigitizer can hide them together. Each combo is wired to its SelectedIndexChanged,
    /// KeyDown and Validated handlers, and Load triggers ForceUpdate.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigitizerControl));
      this.tllDataStorage = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
      this.label1 = new System.Windows.Forms.Label();
      this.lblSamplerate = new System.Windows.Forms.Label();
      this.lblMainCurentLabel = new System.Windows.Forms.Label();
      this.lblCurrentInputSpan = new System.Windows.Forms.Label();
      this.lblVoltageInputSpan = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.cbxSpanI = new System.Windows.Forms.ComboBox();
      this.cbxSpanU = new System.Windows.Forms.ComboBox();
      this.pnlCurrent = new System.Windows.Forms.Panel();
      this.pnlCurrent.SuspendLayout();
      this.SuspendLayout();
      // 
      // tllDataStorage
      // 
      resources.ApplyResources(this.tllDataStorage, "tllDataStorage");
      this.tllDataStorage.ForeColor = System.Drawing.Color.White;
      this.tllDataStorage.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
      this.tllDataStorage.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
      this.tllDataStorage.Name = "tllDataStorage";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.ForeColor = System.Drawing.Color.White;
      this.label1.Name = "label1";
      // 
      // lblSamplerate
      // 
      resources.ApplyResources(this.lblSamplerate, "lblSamplerate");
      this.lblSamplerate.BackColor = System.Drawing.Color.Transparent;
      this.lblSamplerate.ForeColor = System.Drawing.Color.White;
      this.lblSamplerate.Name = "lblSamplerate";
      // 
      // lblMainCurentLabel
      // 
      resources.ApplyResources(this.lblMainCurentLabel, "lblMainCurentLabel");
      this.lblMainCurentLabel.ForeColor = System.Drawing.Color.White;
      this.lblMainCurentLabel.Name = "lblMainCurentLabel";
      // 
      // lblCurrentInputSpan
      // 
      resources.ApplyResources(this.lblCurrentInputSpan, "lblCurrentInputSpan");
      this.lblCurrentInputSpan.BackColor = System.Drawing.Color.Transparent;
      this.lblCurrentInputSpan.ForeColor = System.Drawing.Color.White;
      this.lblCurrentInputSpan.Name = "lblCurrentInputSpan";
      // 
      // lblVoltageInputSpan
      // 
      resources.ApplyResources(this.lblVoltageInputSpan, "lblVoltageInputSpan");
      this.lblVoltageInputSpan.BackColor = System.Drawing.Color.Transparent;
      this.lblVoltageInputSpan.ForeColor = System.Drawing.Color.White;
      this.lblVoltageInputSpan.Name = "lblVoltageInputSpan";
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.ForeColor = System.Drawing.Color.White;
      this.label5.Name = "label5";
      // 
      // cbxSpanI
      // 
      resources.ApplyResources(this.cbxSpanI, "cbxSpanI");
      this.cbxSpanI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbxSpanI.FormattingEnabled = true;
      this.cbxSpanI.Name = "cbxSpanI";
      this.cbxSpanI.SelectedIndexChanged += new System.EventHandler(this.CbxSpanI1_SelectedIndexChanged);
      this.cbxSpanI.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CbxKeyDown);
      this.cbxSpanI.Validated += new System.EventHandler(this.CbxSpanI_Validated);
      // 
      // cbxSpanU
      // 
      resources.ApplyResources(this.cbxSpanU, "cbxSpanU");
      this.cbxSpanU.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbxSpanU.FormattingEnabled = true;
      this.cbxSpanU.Name = "cbxSpanU";
      this.cbxSpanU.SelectedIndexChanged += new System.EventHandler(this.CbxSpanU1_SelectedIndexChanged);
      this.cbxSpanU.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CbxKeyDown);
      this.cbxSpanU.Validated += new System.EventHandler(this.CbxSpanU_Validated);
      // 
      // pnlCurrent
      // 
      resources.ApplyResources(this.pnlCurrent, "pnlCurrent");
      this.pnlCurrent.Controls.Add(this.lblCurrentInputSpan);
      this.pnlCurrent.Controls.Add(this.lblMainCurentLabel);
      this.pnlCurrent.Controls.Add(this.cbxSpanI);
      this.pnlCurrent.Name = "pnlCurrent";
      // 
      // DigitizerControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.SteelBlue;
      this.Controls.Add(this.pnlCurrent);
      this.Controls.Add(this.cbxSpanU);
      this.Controls.Add(this.lblVoltageInputSpan);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.lblSamplerate);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.tllDataStorage);
      this.Name = "DigitizerControl";
      this.Load += new System.EventHandler(this.DigitizerControl_Load);
      this.pnlCurrent.ResumeLayout(false);
      this.pnlCurrent.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
