namespace Perception.Common
{
    using System.Drawing;

    /// <summary>
    /// The icons of the program's dialogs: the system's information, question and warning icons and
    /// the program's own icon.
    /// </summary>
    public static class StandardIcons
    {
        public static Icon VistaInformation
        {
            get { return SystemIcons.Information; }
        }

        public static Icon VistaQuestion
        {
            get { return SystemIcons.Question; }
        }

        public static Icon VistaWarning
        {
            get { return SystemIcons.Warning; }
        }

        public static Icon Perception
        {
            get { return SystemIcons.Application; }
        }
    }
}
