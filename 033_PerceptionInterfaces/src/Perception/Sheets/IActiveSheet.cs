namespace Perception.Sheets
{
    using System.Xml;

    /// <summary>
    /// The sheet that configures the workbench for the active recording.
    /// </summary>
    public interface IActiveSheet : ISheet
    {
        void ConfigureWorkbenchV2(XmlDocument SettingsDocument);

        void LoadPreferredDisplaySetup(string Layout);
    }
}
