namespace Perception.PowerWizard.Interfaces
{
    public partial class EmptyDataProvider
    {
        /// <summary>
        /// Stands in for the saved source with this ID; its name is the ID's last '~' part.
        /// </summary>
        public EmptyDataProvider(string id)
        {
            ID = id;
            Name = id?.Substring(id.LastIndexOf('~') + 1);
            Units = string.Empty;
            CreateProperties(id);
        }
    }
}
