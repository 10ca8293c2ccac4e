/*
 * Empty marker type passed to the demo channels' base constructor as owner.
 */
using System.Diagnostics.CodeAnalysis;

namespace Perception.PowerWizard.Data.PowerWizardChannels
{
   [ExcludeFromCodeCoverage]
   internal class DemoPowerWizardChannelOwner
   {
   }
}
