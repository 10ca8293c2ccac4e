using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PerceptionDriver;
using Perception.Driver.Base;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Common;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.Driver.CommonAPI
{
  /// <summary>
  /// Base recorder that exposes one connector of the mainframe as a recorder, with one DrvChannel
  /// per connector channel that CreateChannel accepts.
  /// </summary>
  public abstract class DrvRecorder : RecorderBase
  {
    #region constructor and destructor
    
    /// <summary>
    /// Returning null skips that index, so NumChannels can be lower than the connector's channel
    /// count.
    /// </summary>
    protected abstract DrvChannel CreateChannel(int channelIndex);

    public DrvRecorder(DrvMainframe mainframeBase, int recorderIndex)
      : base(mainframeBase)
    {
      m_DrvMainframe = mainframeBase;

      #region Construct the channels
      RecorderIndex = recorderIndex;
      m_RecorderName = "Recorder " + CommonHelper.GetNameFromNumber(recorderIndex + 1);

      // The connector must be fetched before GetChannelCount and CreateChannel run, because both
      // read it.
      m_Connector = m_DrvMainframe.GetConnector(recorderIndex);

      int channelCount = GetChannelCount();

      for (int i = 0; i < channelCount; i++)
      {
        // CreateChannel is virtual and runs inside this base constructor, so derived-class fields
        // and constructor bodies have not run yet when it is called.
        DrvChannel drvChannel = CreateChannel(i);
        if (null != drvChannel)
        {
          m_Channels.Add(drvChannel);
        }
      }       

      #endregion Construct the channels

      // The connector is assigned to the device only after all channels exist.
      m_DrvMainframe.Device.AssignConnector(m_Connector);
    }

    protected virtual int GetChannelCount()
    {
      return m_Connector.ChannelCount;
    }

    /// <summary>
    /// Counts the created channels, not the connector's channels.
    /// </summary>
    public override int NumChannels
    {
      get { return m_Channels.Count; }
    }

    #endregion constructor

    #region Recorder members

    internal DrvMainframe CommonMainframe
    {
      get { return m_DrvMainframe; }
    }

    internal IConnector GetConnector()
    {
      return m_Connector;
    }

    internal IChannel GetChannel(int channelIndex)
    {
      return m_Connector.GetChannel(channelIndex);
    }

    #endregion Recorder members

    /// <summary>
    /// Index of this recorder in the recorders collection.
    /// </summary>
    public int RecorderIndex { get; private set; }
    
    #region Recorder Capabilities

    /// <summary>
    /// Read the settings block.
    /// </summary>
    protected override void ReadCommonSettingsEx(ref string Name, ref int NameConflict, 
      ref string GroupName, ref int GroupNameConflict, ref bool Enabled, ref int EnabledConflict, 
      ref PlazaSampleWidth SampleWidth, ref int SampleWidthConflict)
    {
      Name = m_RecorderName;
      NameConflict = 0;
      // Advertises three sample widths at once as a flag combination.
      SampleWidth = PlazaSampleWidth.plspw32bitFloat | PlazaSampleWidth.plspwSingle | PlazaSampleWidth.plspwVariable;
    }

    /// <summary>
    /// Read the info block.
    /// </summary>
    protected override void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, 
      ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, 
      ref string SoftwareVersion, ref int SoftwareVersionConflict)
    {
      PhysicalName = m_RecorderName;
      PhysicalNameConflict = 0;

      SerialNumber = string.Empty;
      SerialNumberConflict = 0;

      Type = m_DrvMainframe.ModuleType;
      TypeConflict = 0;

      SoftwareVersion = m_DrvMainframe.FirmwareVersion;
      SoftwareVersionConflict = 0;
    }

    /// <summary>
    /// Read the storage block settings.
    /// </summary>
    protected override void ReadStorageSettings(ref PlazaStorageMode StorageMode, ref int StorageModeConflict,
      ref PlazaRecordingMode RecordingMode, ref int RecordingModeConflict, ref double RecordingTimeHistory, ref int RecordingTimeHistoryConflict,
      ref double PostTriggerRecordingTime, ref int PostTriggerRecordingTimeConflict,
      ref DrvStorageRateSelection StorageRateSelection, ref int StorageRateSelectionConflict)
    {
      StorageMode = PlazaStorageMode.plstStructured;
      RecordingMode = PlazaRecordingMode.plrmContinuous;
      // Ten seconds of history and two seconds after the trigger are the defaults reported here;
      // the double capabilities allow 1 to 5184000 and 0 to 10 seconds.
      RecordingTimeHistory = 10;
      PostTriggerRecordingTime = 2;
      StorageRateSelection = DrvStorageRateSelection.LowHigh;
      StorageModeConflict = 0;
      RecordingModeConflict = 0;
      RecordingTimeHistoryConflict = 0;
      PostTriggerRecordingTimeConflict = 0;
      StorageRateSelectionConflict = 0;
    }

    /// <summary>
    /// Read the sweep block settings.
    /// </summary>
    protected override void ReadSweepSettings(ref int SweepLength, ref int LengthConflict,
      ref double TriggerPosition, ref int PositionConflict, ref double Delay, ref int DelayConflict, ref PlazaSweepMode Mode, ref int ModeConflict,
      ref bool SweepCountEnabled, ref int SweepCountEnabledConflict, ref int SweepCount, ref int SweepCountConflict,
      ref int SlowSweepLength, ref int SlowLengthConflict, ref double SlowTriggerPosition, 
      ref int SlowPositionConflict,
      ref PlazaRecordingTriggerMode recordingTriggerMode, ref int recordingTriggerModeConflict)
    {
      double anlgHighSampleRate = 0;
      int anlgHighSampleRateKey = 0;
      double anlgLowSampleRate = 0;
      int anlgLowSampleRateKey = 0;
      PlazaClockSource clkSource = PlazaClockSource.plcsInternal;
      int clkSourceConflict = 0;
      int externalClockDivider = 1;
      int externalClockDividerConflict = 0;

      // Sweep lengths are derived from the current sample rates, so they follow whatever
      // ReadTimebaseSettings reports.
      ReadTimebaseSettings(ref anlgHighSampleRate, ref anlgHighSampleRateKey, ref anlgLowSampleRate, ref anlgLowSampleRateKey, 
        ref clkSource, ref clkSourceConflict, ref externalClockDivider, ref externalClockDividerConflict);

      //Length = 500 ms.
      SweepLength = (int)(0.5 * anlgHighSampleRate);
      // At the 1000 Hz defaults both sweep lengths come to 500 samples; at 2500 Hz they would be
      // 1250.
      TriggerPosition = 20;
      Delay = 0;
      Mode = PlazaSweepMode.plswmFast;
      SweepCount = 1;
      SweepCountEnabled = false;

      SlowSweepLength = (int)(0.5 * anlgLowSampleRate);
      SlowTriggerPosition = 20;      
      recordingTriggerMode = PlazaRecordingTriggerMode.plrtmAnalog;

      LengthConflict = 0;
      PositionConflict = 0;
      DelayConflict = 0;
      ModeConflict = 0;
      SweepCountEnabledConflict = 0;
      SweepCountConflict = 0;
      SlowLengthConflict = 0;
      SlowPositionConflict = 0;
      recordingTriggerModeConflict = 0;
    }
   
    /// <summary>
    /// Read the timebase block settings.
    /// </summary>
    protected override void ReadTimebaseSettings(ref double HighSamplingFrequency, 
      ref int HighSamplingFrequencyConflict, ref double LowSamplingFrequency, ref int LowSamplingFrequencyConflict,
      ref PlazaClockSource ClkSource, ref int ClkSourceConflict, ref int ExternalClockDivider, ref int ExternalClockDividerConflict)
    {
      // These 1000 Hz values are what the host sees when the recorder has no channels.
      HighSamplingFrequency = 1000;
      HighSamplingFrequencyConflict = 0;
      LowSamplingFrequency = 1000;
      LowSamplingFrequencyConflict = 0;
      ClkSource = PlazaClockSource.plcsInternal;
      ClkSourceConflict = 0;
      ExternalClockDivider = 1;
      ExternalClockDividerConflict = 0;

      if (m_Channels.Count < 1)
      {
        return;
      }

      // The first channel's rate stands for the whole recorder, so all channels are expected to
      // share one rate.
      DrvChannel ch = m_Channels[0] as DrvChannel;
      HighSamplingFrequency = ch.GetSampleRate(true);
      LowSamplingFrequency = ch.GetSampleRate(false);
    }

    /// <summary>
    /// Read the trigger bus settings.
    /// </summary>
    protected override void ReadTriggerBusSettings(ref PlazaTriggerBusMode MasterSlaveBusMode,
      ref int MasterSlaveBusModeConflict, ref PlazaTriggerBusMode TriggerBus1Mode, ref int TriggerBus1ModeConflict,
      ref PlazaTriggerBusMode TriggerBus2Mode, ref int TriggerBus2ModeConflict,
      ref PlazaTriggerBusMode TriggerBus3Mode, ref int TriggerBus3ModeConflict, ref bool ExternalTriggerInEnabled,
      ref int ExternalTriggerInModeConflict, ref bool ExternalTriggerOutEnabled,
      ref int ExternalTriggerOutEnabledConflict, ref bool AutoTriggerEnabled, ref int AutoTriggerEnabledConflict,
      ref bool AlarmOutEnabled, ref int AlarmOutEnabledConflict)
    {
      MasterSlaveBusMode = PlazaTriggerBusMode.plbmNone;
      MasterSlaveBusModeConflict = 0;

      TriggerBus1Mode = PlazaTriggerBusMode.plbmNone;
      TriggerBus1ModeConflict = 0;

      TriggerBus2Mode = PlazaTriggerBusMode.plbmNone;
      TriggerBus2ModeConflict = 0;

      TriggerBus3Mode = PlazaTriggerBusMode.plbmNone;
      TriggerBus3ModeConflict = 0;

      ExternalTriggerInEnabled = false;
      ExternalTriggerInModeConflict = 0;

      ExternalTriggerOutEnabled = false;
      ExternalTriggerOutEnabledConflict = 0;

      AutoTriggerEnabled = false;
      AutoTriggerEnabledConflict = 0;

      AlarmOutEnabled = false;
      AlarmOutEnabledConflict = 0;
    }

    protected override void ReadCalibrationInfo(ref DateTime CalibrationDate, ref int CalibrationDateConflict, 
      ref DateTime VerificationDate, ref int VerificationDateConflict, ref string CalibrationLab, 
      ref int CalibrationLabConflict, ref string VerificationLab, ref int VerificationLabConflict)
    {
      // Both dates are reported as the current time on every read.
      DateTime now = DateTime.Now;
      CalibrationDate = now;
      CalibrationDateConflict = 0;
      VerificationDate = now;
      VerificationDateConflict = 0;
      CalibrationLab = string.Empty;
      CalibrationLabConflict = 0;
      VerificationLab = string.Empty;
      VerificationLabConflict = 0;
    }


    /// <summary>
    /// Gets the recorder's integer capabilities.
    /// </summary>
    /// <param name="caps">Enumeration to get the capabilities for.</param>
    /// <param name="Usage">Usage of setting - read-only, read-write</param>
    /// <param name="iLower">Minimum Value</param>
    /// <param name="iUpper">Maximum Value</param>
    /// <param name="iStepSize">Step size</param>
    /// <param name="iValueList">Other List Values in range</param>
    /// <param name="iValueUsageList">Array of enabled flags for the valid values in the list.</param>
    protected override void GetIntegerCapabilities(Recorder_IntCaps caps, out PlazaSettingUsage Usage,
      out int iLower, out int iUpper, out int iStepSize, out int[] iValueList,
      out PlazaEntryEnabled[] iValueUsageList)
    {
      // Null here means the capability is unsupported, which ends in
      // GetUnsupportedIntegerCapabilities.
      Capabilities capabilities = null;
      switch (caps)
      {
        case Recorder_IntCaps.SweepMode:
          capabilities = GetSweepModeCapabilities();
          break;

        case Recorder_IntCaps.StorageMode:
          capabilities = GetStorageModeCapabilities();
          break;

        case Recorder_IntCaps.RecordingMode:
          capabilities = GetRecordingModeCapabilities();
          break;

        case Recorder_IntCaps.SweepCount:
          capabilities = GetSweepCountCapabilities();
          break;

        case Recorder_IntCaps.SweepLength:
        // The fast and slow variants share one capability object, so they always report the same
        // range.
        case Recorder_IntCaps.SweepLengthSlowRate:
          capabilities = GetSweepLengthCapabilities();
          break;

        case Recorder_IntCaps.TriggerPosition:
        case Recorder_IntCaps.TriggerPositionSlowRate:
          capabilities = GetTriggerPositionCapabilities();
          break;

        case Recorder_IntCaps.SlowRateTriggerBus1Mode:
        case Recorder_IntCaps.SlowRateTriggerBus2Mode:
        case Recorder_IntCaps.SlowRateTriggerBus3Mode:
        case Recorder_IntCaps.HighSamplingRateTriggerBus1Mode:
        case Recorder_IntCaps.HighSamplingRateTriggerBus2Mode:
        case Recorder_IntCaps.HighSamplingRateTriggerBus3Mode:
        case Recorder_IntCaps.ExternalTriggerInMode:
          break;

        case Recorder_IntCaps.MAX_VALUE:
          break;
      }

      PlazaSettingType typeClass;
      PlazaEntryType typeAtoms;

      if (null != capabilities)
      {
        capabilities.GetCapabilities<int>(out typeClass, out Usage, out iLower, out iUpper, out iStepSize, out typeAtoms, 
          out iValueList, out iValueUsageList);
      }
      else
      {
        GetUnsupportedIntegerCapabilities(out Usage, out iLower, out iUpper, out iStepSize, out iValueList, out iValueUsageList);
      }
    }

    private Capabilities GetRecordingModeCapabilities()
    {
      return _sRecordingModeCapabilities;
    }

    private Capabilities GetStorageModeCapabilities()
    {
      return _sStorageModeCapabilities;
    }

    private Capabilities GetSweepCountCapabilities()
    {
      return _sSweepCountCapabilities;
    }

    private Capabilities GetSweepLengthCapabilities()
    { 
      return _sSweepLengthCapabilities;
    }

    private Capabilities GetTriggerPositionCapabilities()
    {
      return _sTriggerPositionCapabilities;
    }

    private Capabilities GetSweepModeCapabilities()
    {
      return _sSweepModeCapabilities;
    }

    /// <summary>
    /// Gets the recorder's double capabilities.
    /// </summary>
    /// <param name="dblCaps">Enumeration to get the capabilities for.</param>
    /// <param name="Usage">Usage of setting - read-only, read-write</param>
    /// <param name="dLower">Minimum Value</param>
    /// <param name="dUpper">Maximum Value</param>
    /// <param name="dStepSize">Step size</param>
    /// <param name="dValueList">Other List Values in range</param>
    /// <param name="dValueUsageList">Array of enabled flags for the valid values in the list.</param>
    protected override void GetDoubleCapabilities(Recorder_DoubleCaps dblCaps,
      out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize,
      out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList)
    {
      // The unsupported values are filled first so every case that sets only some outputs leaves
      // the rest at their unsupported defaults.
      GetUnsupportedDoubleCapabilities(out Usage, out dLower, out dUpper, out dStepSize, 
        out dValueList, out dValueUsageList);

      switch (dblCaps)
      {
        case Recorder_DoubleCaps.HighSamplingFrequency:
        case Recorder_DoubleCaps.LowSamplingFrequency:
          Usage = PlazaSettingUsage.PlazaUsageReadonly;
          dLower = 0;
          dUpper = 1000000;
          dStepSize = 1;
          dValueList = new double[] { 1000 };
          dValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled };
          break;

        case Recorder_DoubleCaps.RecordingTimeHistory:
          Usage = PlazaSettingUsage.PlazaUsageRW;
          dLower = 1.0;     //1 sec
          // 5184000 seconds is 60 days.
          dUpper = 5184000; //60 days = 60*24*3600
          dStepSize = 1;
          break;
        case Recorder_DoubleCaps.RecordingTimeHistoryLowRate:
          Usage = PlazaSettingUsage.PlazaUsageRW;
          // Unlike the high-rate history, the low-rate history may be zero.
          dLower = 0; //0 sec
          dUpper = 5184000; //60 days = 60*24*3600
          dStepSize = 1;
          break;
        case Recorder_DoubleCaps.PostTriggerRecordingTime:
          Usage = PlazaSettingUsage.PlazaUsageRW;
          dLower = 0;
          dUpper = 10;
          dStepSize = 1;
          break;

        default:
          break;
      }
    }

    protected override void GetStringCapabilities(Recorder_StringCaps strCaps, 
      out PlazaSettingUsage Usage, out int iLower, out int iUpper, out string[] strValueList,
      out PlazaEntryEnabled[] strValueUsageList)
    {
      GetUnsupportedStringCapabilities(out Usage, out iLower, out iUpper, out strValueList,
        out strValueUsageList);
    }

    protected override void GetBooleanCapabilities(Recorder_BooleanCaps boolCaps,
      out PlazaSettingUsage Usage, out bool[] bValueList, out PlazaEntryEnabled[] bValueUsageList)
    {
      // Only ExternalTriggerIn becomes read-write; its value lists stay as the unsupported call
      // left them.
      GetUnsupportedBooleanCapabilities(out Usage, out bValueList, out bValueUsageList);

      switch (boolCaps)
      {
        case Recorder_BooleanCaps.ExternalTriggerIn:
          Usage = PlazaSettingUsage.PlazaUsageRW;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// The SimultaneousExecuteInternal method provides the Desktop Analyzer with an opportunity to synchronize acquisition operations between
    /// two or more recorder drivers. After the user requests simultaneous operation (for example, by selecting multiple recorders in the Devices
    /// window and starting Capture), the method will be called for each driver with one of the following commands: plcmdAcqStart, plcmdAcqStop,
    /// and plcmdAcqStartStop. If the driver advertises the ability to write real-time streaming data through the StreamingWriter::Write method
    /// in the StartAcquisition method, plcmdAcqStop can also be received.
    /// 
    /// If the driver receives one of these commands, it must not return from this function until the initiated process has actually started or stopped.
    /// This is required because only one command is sent sequentially across all recorder drivers in a loop. For example, if you call simply call
    /// Prepare or Orchestrate for each driver, there is no guarantee that the acquisition has actually started or stopped by the time the method returns.
    /// Therefore, you must either return nominally immediately and then set the ReportAcquisitionState method to
    /// plhHardwareArmed or plhAcquisitionRunning when it has actually started/stopped, or you can return at the end of the command after it
    /// has already started/stopped. You can return general information in the Error reference parameter, which the Desktop Analyzer will use in a
    /// warning or error message to the user.
    /// 
    /// In this method, the input Expected parameter contains the acquisition state that was
    /// expected to be in effect AFTER the commanded operation completes. The parameter should be set to the current (observed) state, except for the case where the command
    /// has been accepted. In this case, the observed state is usually what was in effect prior to the command (for a plcmdAcqStart, the observed state used to be
    /// plhHardwareDisarmed), so it is recommended that you set the observed state to be the expected one (for example, set Expected=plhHardwareArmed).
    /// </summary>
    protected override void SimultaneousExecuteInternal(ref PlazaAcquisitionState Expected,
      PlazaAcquisitionCommand command)
    {
    }

    #endregion Recorder Capabilities

    /// <summary>
    /// Called to get the (optional) data blocks from the device.
    /// </summary>
    /// <param name="blocks">The data blocks.</param>
    public override void GetDataBlocks(out DataBlock[] blocks)
    {
      // Null, not an empty array, is what signals that no data arrived in this call.
      blocks = null;
      
      if (!Enabled)
      {
        return;
      }

      if (m_Channels.Count <= 0)
      {
        return;
      }

      foreach (DrvChannel channel in m_Channels)
      {
        if ((null != channel) && (channel.IsEnabled()))
        {
          DataBlock[] chData = channel.GetData();
          if (blocks == null)
          {
            blocks = chData;
          }
          else if (null != chData)
          {
            // Concat copies into a new array for each further channel.
            blocks = blocks.Concat(chData).ToArray();
          }
        }
      }

      if(blocks == null)
      {
        // The warning shows once per recording; OnRecordingStart clears the flag so the next
        // recording can warn again.
        m_nNoDataCount++;
        // With NO_DATA_AFTER_INTERVALS at 20, the user is warned on the 20th consecutive call
        // without data.
        if (m_nNoDataCount >= NO_DATA_AFTER_INTERVALS && !m_bNoDataShown)
        {
          NotificationManager.NotifyUser(NotificationType.ErrorMessage, NotifyType.ModuleDeviceError, "ManagedDriver",
            "Not receiving data from devices", "Not receiving data from devices");
          m_bNoDataShown = true;
        }
      }
      else
      {
        // Any data resets the streak but does not clear the shown flag.
        m_nNoDataCount = 0;
      }
    }

    /// <summary>
    /// Called when the host is about to start a recording. The function should
    /// return true if the device is ready to output data at the corresponding rates, and
    /// false otherwise. When the host receives true from this function it will then
    /// call the StartAcquisition function, return false from this function if required
    /// and the host will then return an error to the user saying the recording could not be started.
    /// </summary>
    /// <returns>True if device can perform the recording, False otherwise.</returns>
    protected override bool OnRecordingStart()
    {
      // Reset before each recording so a streak from the last run does not trigger an early
      // warning.
      m_nNoDataCount = 0;
      m_bNoDataShown = false;
      return PrepareAcquisition();
    }

    /// <summary>
    /// Called when the host has finished a recording.
    /// </summary>
    protected override void OnRecordingStop()
    {
      StopAcquisition();
    }

    protected override bool DoControlAcquisition(PlazaAcquisitionCommand Cmd)
    {
      if (!Enabled)
      {
        return false;
      }

      // A special command is treated the same as Arm.
      if (Cmd == PlazaAcquisitionCommand.plcmdAcqSpecial)
      {
        Cmd = PlazaAcquisitionCommand.plcmdAcqArm;
      }

      switch (Cmd)
      {
        case PlazaAcquisitionCommand.plcmdAcqArm:
        case PlazaAcquisitionCommand.plcmdAcqStart:
          //Start only if it has already not started.      
          if (m_AcquisitionState != PlazaAcquisitionState.plhHardwareArmed && m_AcquisitionState != PlazaAcquisitionState.plhAcquisitionRunning)
          {
            OnPrepareStartAcquisition(); //Start all the channels.
          }
          break;
        default:
          break;
      }     
      
      // Returns true for every command once the recorder is enabled, including ones it does
      // nothing for.
      return true;
    }

    private void OnPrepareStartAcquisition()
    {
      foreach (DrvChannel channel in m_Channels)
      {
        if (channel.IsEnabled())
        {
          channel.PrepareAcquisition();                
        }
      }

      // Runs after all channels are prepared.
      StartAcquisitionTime();
    }

    private bool PrepareAcquisition()
    {
      return true;
    }

    private void StopAcquisition()
    {
      foreach (DrvChannel channel in m_Channels)
      {
        if (channel.IsEnabled())
        {
          channel.StopAcquisition();
        }
      }

      ResetAcquisitionTime();
    }

    internal virtual void StartAcquisitionTime()
    {
      if (!Enabled || m_Channels.Count <= 0)
      {
        return;
      }

      foreach (ChannelBase chBase in m_Channels)
      {
        DrvChannel channel = chBase as DrvChannel;
        // Only the first enabled channel is told; the break stops after it.
        if (null != channel && channel.IsEnabled())
        {
          channel.StartAcquisitionTime();
          break;
        }
      }
    }


    internal virtual void ResetAcquisitionTime()
    {
      if (!Enabled || m_Channels.Count <= 0)
      {
        return;
      }

      foreach (ChannelBase chBase in m_Channels)
      {
        DrvChannel channel = chBase as DrvChannel;
        if (null != channel && channel.IsEnabled())
        {
          channel.ResetAcquisitionTime();
          break;
        }
      }
    }

    internal bool HasEnabledChannel()
    {
      if (!Enabled)
      {
        return false;
      }

      foreach (ChannelBase chBase in m_Channels)
      {
        if (chBase.IsEnabled())
        {
          return true;
        }
      }

      return false;
    }

    public virtual long SamplesWrittenPerSecond
    {
      get
      {
        //Return the numbers of samples per second.
        return (long)(m_Channels.Count * (1 / SampleInterval));
      }
    }

    protected override void PostLoad()
    {
      base.PostLoad();
      UpdateRecorderInCommonAPI();
    }

    protected void UpdateRecorderInCommonAPI()
    {
      // Skipped while settings are being reloaded, so the connector is not reassigned mid-reload.
      if (ReloadingSettings)
      {
        return;
      }

      CommonMainframe.Device.AssignConnector(m_Connector);
    }

    private int m_nNoDataCount;
    private bool m_bNoDataShown;
    private const int NO_DATA_AFTER_INTERVALS = 20;

    private string m_RecorderName;
    protected DrvMainframe m_DrvMainframe;

    protected Perception.CommonApi.APIWrapper.Interfaces.IConnector m_Connector;

    /// <summary>
    /// Only the first three recording modes are offered; the last entry is listed but marked not
    /// available.
    /// </summary>
    private static Capabilities _sRecordingModeCapabilities = new Capabilities(
      2,
      PlazaSettingType.pltypRestrictedInt,
      PlazaSettingUsage.PlazaUsageRW,
      0, 3, 1,
      PlazaEntryType.pleAtomIntArray,
      new int[] { (int)PlazaRecordingMode.plrmContinuous, (int)PlazaRecordingMode.plrmTriggeredPostTriggerThenSaveHistory, (int)PlazaRecordingMode.plrmTriggered, (int)PlazaRecordingMode.plrmTriggeredPreviousData },
      new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryDisabled });

    private static Capabilities _sStorageModeCapabilities = new Capabilities(
       1,
       PlazaSettingType.pltypRestrictedInt,
       PlazaSettingUsage.PlazaUsageRW,
       0, 3, 1,
       PlazaEntryType.pleAtomIntArray,
       new int[] { (int)PlazaStorageMode.plstNone , (int)PlazaStorageMode.plstUnstructured, (int)PlazaStorageMode.plstStructured, (int)PlazaStorageMode.plstMemory},
       new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled , PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled});

    private static Capabilities _sSweepCountCapabilities = new Capabilities(
      32,
      PlazaSettingType.pltypRestrictedInt,
      PlazaSettingUsage.PlazaUsageRW,
      0, 10000, 1,
      PlazaEntryType.pleAtomIntArray, null, null);

    private static Capabilities _sSweepLengthCapabilities = new Capabilities(
        1,
        PlazaSettingType.pltypRestrictedInt,
        PlazaSettingUsage.PlazaUsageRW,
        0, 10000000, 1,
        PlazaEntryType.pleAtomIntArray,
        null, null);

    private static Capabilities _sTriggerPositionCapabilities = new Capabilities(
        2,
        PlazaSettingType.pltypRestrictedInt,
        PlazaSettingUsage.PlazaUsageRW,
        0, 100, 1,
        PlazaEntryType.pleAtomIntArray,
        null, null);

    private static Capabilities _sSweepModeCapabilities = new Capabilities(
      8,
      PlazaSettingType.pltypRestrictedInt,
      PlazaSettingUsage.PlazaUsageRW,
      0, 100, 1,
      PlazaEntryType.pleAtomIntArray,
      new PlazaSweepMode[] { PlazaSweepMode.plswmIndeterminate , PlazaSweepMode.plswmFast, PlazaSweepMode.plswmSlow },
      new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled , PlazaEntryEnabled.PlazaEntryEnabled, PlazaEntryEnabled.PlazaEntryEnabled });
  }
}
