using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
   /// <summary>
   /// A named point in the diagram that owns one measurement method and tracks its users and cycle
   /// links.
   /// </summary>
   public interface IPWMeasurementPoint
   {
      string Name { get; set; }
      bool Enabled { get; set; }

      void CreateMeasurementMethod(IPWMeasurementMethodInfo measurementMethodInfo, IPWHardwareManager powerwizardChannelManager);
      IPWMeasurementMethod MeasurementMethod { get; }

      void GenerateFormulas(bool rtfdb);

      IPWCycleProvider CycleProvider { get; set; }

      /// <summary>
      /// Pair BeginDefer with EndDefer so that changes made in between are handled together.
      /// </summary>
      void BeginDefer();
      void EndDefer();
      IPWBlockConnector Parent { get; }
      bool Valid { get; }
      IReadOnlyCollection<string> InvalidReasons { get; }

      string Identifier
      {
         get;
      }

      /// <summary>
      /// The name the point is shown with ("Block.Connector").
      /// </summary>
      string MeasurementPointName { get; }

      /// <summary>
      /// The name of the point in a classic eDrive setup, or null.
      /// </summary>
      string LegacyMPName { get; }

      /// <summary>
      /// True when the point only acquires its channels (no measurement method).
      /// </summary>
      bool IsDAQ { get; }

      /// <summary>
      /// Both calls return an int; the meaning of the value is set by the implementation.
      /// </summary>
      int RegisterUser(IPWMeasurementPointUser measurementPointUser);

      int UnregisterUser(IPWMeasurementPointUser measurementPointUser);

      IReadOnlyList<IPWMeasurementPointUser> RegisteredUsers { get; }

      bool RemoveAllCycleProviderLinks();
      /// <summary>
      /// True if other users take their cycle from this point; they are returned in
      /// cycleProviderUsers.
      /// </summary>
      bool IsCycleProviderLinkSource(out IList<IPWCycleProviderUser> cycleProviderUsers);
      void ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig);


      IPWMainMeterSetup MainMetersSetup { get; }
   }
}
