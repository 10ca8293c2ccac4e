/*
 * Describes a CAN bus recorder. The constructor switches the connector to its CAN bus type, the
 * channel count comes from the connector, and every index gets an MX471 channel. Sample rates are
 * fixed and read-only at 2500. The no-data timeout is handled only when no enabled channel opts
 * out, and the samples-written estimate is capped by an aggregate limit. Writing the enabled flag
 * sends one activation call covering all channels to the device before the base class stores the
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.Driver.Base;
using PerceptionDriver;

namespace Perception.Driver.CommonAPI
{
	[ComVisible(true)]
	[ComSourceInterfaces(typeof(_IDrvCtrlRecorderEvents))]
	[ClassInterface(ClassInterfaceType.None)]
  public class DrvQuantumRecorder_MX471 : DrvQXRecorder
  {
    #region constructor and destructor

    public DrvQuantumRecorder_MX471(DrvQXMainframe mf, int recorderIndex)
      : base(mf, recorderIndex)
    {
      // This runs after the base constructor has finished, so anything the base constructor does
      // with the connector sees the type it had before this assignment.
      m_Connector.ActiveType = EAdditionalConnectorTypes.CANBUS;
    }

    #endregion constructor and destructor

    #region Recorder Capabilities

    protected override DrvChannel CreateChannel(int Index)
    {
      return new DrvQuantumChannel_MX471(this, Index);
    }

    internal override int GetNumberOfChannels()
    {
      IConnector conn = GetConnector();
      // Without a connector the recorder reports zero channels.
      if (conn != null)
      {
        return conn.ChannelCount;
      }

      return 0;
    }

    public override bool DoHandleNoDataReceivedTimeout
    {
      get
      {
        bool handleTimeout = true;
        // One enabled channel that does not handle the timeout turns handling off for the whole
        // recorder. Disabled channels are ignored, and with no channels the result stays true.
        foreach (ChannelBase ch in m_Channels)
        {
          if (ch.IsEnabled() && (!ch.DoHandleNoDataReceivedTimeout))
          {
            handleTimeout = false;
            break;
          }
        }

        return handleTimeout;
      }
    }

    protected override PlazaIdentificationMethod GetIdentificationSupported()
    {
      return PlazaIdentificationMethod.plimEmbedded;
    }

    /// <summary>
    /// The high sample rates supported by this amplifier.
    /// </summary>
    protected override void GetHighSamplingRateCapabilities(ref PlazaSettingUsage Usage, ref double dLower,
      ref double dUpper, ref double[] dValueList, ref PlazaEntryEnabled[] dValueUsageList)
    {
      // The setting is read-only with a single entry, so both bounds and the only listed value are
      // all 2500.
      Usage = PlazaSettingUsage.PlazaUsageReadonly;
      dLower = 2500;
      dUpper = 2500;
      dValueList = new double[] { 2500 };
      dValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled };
    }

    /// <summary>
    /// The low sample rates supported by this amplifier.
    /// </summary>
    protected override void GetLowSamplingRateCapabilities(ref PlazaSettingUsage Usage, ref double dLower,
      ref double dUpper, ref double[] dValueList, ref PlazaEntryEnabled[] dValueUsageList)
    {
      Usage = PlazaSettingUsage.PlazaUsageReadonly;
      dLower = 2500;
      dUpper = 2500;
      dValueList = new double[] { 2500 };
      dValueUsageList = new PlazaEntryEnabled[] { PlazaEntryEnabled.PlazaEntryEnabled };
    }

    public override long SamplesWrittenPerSecond
    {
      get
      {
        // Each channel counts as 1000 samples per second, capped at 9600 in total. For example, 4
        // channels give 4000, while 12 channels give 12000, which is cut to 9600.
        return Math.Min(MAX_AGGREGATE_RATE, ChannelCount * MAX_ASYNC_SAMPLE_RATE);
      }
    }

    protected override void WriteCommonSettingsEx(PlazaRecCommonSettingItem Mask,
      ref string Name, ref int NameConflict, ref string GroupName, ref int GroupNameConflict,
      ref bool Enabled, ref int EnabledConflict, ref PlazaSampleWidth SampleWidth, ref int SampleWidthConflict)
    {
      // The activation is sent only when the mask includes the enabled item; other setting writes
      // go straight to the base.
      if ((PlazaRecCommonSettingItem.plrcsiItemEnabled == (Mask & PlazaRecCommonSettingItem.plrcsiItemEnabled)))
      {
        //Set the activation of channels.
        List<Perception.CommonApi.APIWrapper.Interfaces.IChannel> canChannels = 
          new List<Perception.CommonApi.APIWrapper.Interfaces.IChannel>();
        // Every channel, enabled or not, is collected, and the single Enabled value is applied to
        // the whole list in one device call.
        foreach (DrvChannel ch in m_Channels)
        {
          canChannels.Add(ch.Channel);
        }

        CommonMainframe.Device.SetCanChannelActivation(canChannels, Enabled);
      }

      // The base call runs for every mask, and always after any device activation above.
      base.WriteCommonSettingsEx(Mask, ref Name, ref NameConflict, ref GroupName, ref GroupNameConflict, ref Enabled,
        ref EnabledConflict, ref SampleWidth, ref SampleWidthConflict);
    }

    #endregion Recorder Capabilities

    const int MAX_ASYNC_SAMPLE_RATE = 1000;  //1000 samples per second for an async. read over asynchronous bank.
    const int MAX_AGGREGATE_RATE = 9600;  //Max speed of the USB.
  }
}
