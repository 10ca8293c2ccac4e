namespace Perception
{
    /// <summary>
    /// This sheet's copy of the licence options it asks for. The one public copy (034) lacks the eDrive
    /// integration suite; its value is the next free bit after Beckhoff (0x01000000).
    /// </summary>
    [System.FlagsAttribute()]
    internal enum PerceptionOptions
    {
        eDriveIntegrationSuite = 0x02000000
    }
}
