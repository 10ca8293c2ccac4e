namespace Perception
{
    /// <summary>
    /// Enums shared by the program's parts.
    /// </summary>
    internal static class SharedEnums
    {
        /// <summary>
        /// Licence options (numbers of SecurityKeyHelper.OptionAllowed) that a loaded workbench
        /// needs: several workbooks, or changing its user mode for development (bits above the
        /// PerceptionOptions bits).
        /// </summary>
        public enum VehicleOptions
        {
            MultipleWorkbooks = (int)PerceptionOptions.MultiWorkbook,
            AllowFlightUnitForDevelopment = 0x02000000,
            AllowSimulatorForDevelopment = 0x04000000,
        }
    }
}
