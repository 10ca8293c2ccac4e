namespace Perception.Dialogs
{
    /// <summary>
    /// The licence options (SecurityKeyHelper.OptionAllowed numbers) that open the hardware setup
    /// paths of the start dialog: a single mainframe (Setup) or several (PRO), the same options
    /// without which the program starts in free mode.
    /// </summary>
    internal static class SecurityKeyOptions
    {
        public const int Setup = (int)PerceptionOptions.SingleMainframe;

        public const int PRO = (int)PerceptionOptions.MultiMainframe;
    }
}
