namespace Perception.Controls.Setup_Controls
{
    /// <summary>
    /// The data source a text placeholder stands for; the placeholder is its name between
    /// percent signs (%name%), as the program's text parser expands it.
    /// </summary>
    public class DataSourceSetup
    {
        public string DataSourceName { get; set; } = string.Empty;

        public string PlaceHolder
        {
            get { return string.IsNullOrEmpty(DataSourceName) ? string.Empty : "%" + DataSourceName + "%"; }
            set { DataSourceName = (value ?? string.Empty).Trim('%'); }
        }
    }
}
