/*
 * Declares the central hardware access point. It exposes an observable read-only channel
 * collection, resolves channels by ID, and lists or creates configuration setups from
 * requirements. It also keeps registered IPWHardwareProvider instances, whose acquisition,
 * sample-rate, trigger and naming members it repeats.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWHardwareManager
   {
      ReadOnlyObservableCollection<IPWChannel> Channels { get; }

      IPWChannel GetChannelFromID(IPWChannelID identifier);
      IReadOnlyList<IPWConfigSetupInfo> GetPossibleConfigurations(IPWConfigurationSetupRequirements request);
      IPWConfigSetupInfo CreateEmptyConfiguration(IPWConfigurationSetupRequirements request, IPWHardwareProvider provider);
      IReadOnlyList<IPWChannel> GetAvailableChannels(IPWConfigSetupInfo setupInfo, PWChannelType type, int Phase);

      /// <summary>
      /// Registering and unregistering each return a bool that callers can check.
      /// </summary>
      bool RegisterChannelProvider(IPWHardwareProvider provider);
      bool UnregisterChannelProvider(IPWHardwareProvider provider);

      IReadOnlyList<IPWHardwareProvider> Providers { get; }
      IPWHardwareProvider GetProviderByType(Type provider_type);

      /// <summary>
      /// The dictionary is passed by ref in both calls, so an implementation may fill or replace
      /// the caller's instance.
      /// </summary>
      void GetConfig(ref Dictionary<string, string> hwConfig);
      void SetConfig(ref Dictionary<string, string> hwConfig);

      PWAcquisitionState AcquisitionState { get; set; }

      IReadOnlyList<double> AvailableAcquisitionSampleRatesFast { get; }
      double AcquisitionSampleRateFast { get; set; }
      IReadOnlyList<double> AvailableAcquisitionSampleRatesSlow { get; }
      double AcquisitionSampleRateSlow { get; set; }

      void GenerateTrigger();
      /// <summary>
      /// The name is passed by ref, so any adjustment is written back to the caller's variable.
      /// </summary>
      void MakeValidName(ref string name);

      bool RealTimeFormulaDatabaseInitialized { get; }
   }
}
