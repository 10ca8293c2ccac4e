using Xunit;

namespace Perception.PowerWizard.Tests
{
    /// <summary>The engine stand-in on 021's test hardware (a power card, a CAN bus, an MX1601, two GN610B), connected: 021's test Engine, linked.</summary>
    internal sealed class Engine : TALBEVIO.Tests.Engine
    {
    }

    [CollectionDefinition("PowerWizard")]
    public class PowerWizardCollection { }
}
