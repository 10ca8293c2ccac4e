/*
 * Lists optional formula groups a measurement method can select. Each carries a
 * LocalizedDescription that looks up its display text by key in Resources.
 */
using Perception.Core.Binding;
using Perception.PowerWizard.Interfaces.Properties;

namespace Perception.PowerWizard.Interfaces
{
   public enum PWOptionalFormulas
   {
      /// <summary>
      /// Each key is PWOptionalFormulas_ followed by the member name, e.g. PhiAndCosPhi uses
      /// PWOptionalFormulas_PhiAndCosPhi.
      /// </summary>
      [LocalizedDescription("PWOptionalFormulas_PhiAndCosPhi", typeof(Resources))]
      PhiAndCosPhi,
      [LocalizedDescription("PWOptionalFormulas_FundamentalRMS", typeof(Resources))]
      FundamentalRMS,
      [LocalizedDescription("PWOptionalFormulas_SpaceVectors", typeof(Resources))]
      SpaceVectors,
      [LocalizedDescription("PWOptionalFormulas_AnglesToFirstVoltage", typeof(Resources))]
      AnglesToFirstVoltage,
      [LocalizedDescription("PWOptionalFormulas_HarmonicAnlysis", typeof(Resources))]
      HarmonicAnlysis,
      [LocalizedDescription("PWOptionalFormulas_ApparentPower", typeof(Resources))]
      ApparentPower
   }

}
