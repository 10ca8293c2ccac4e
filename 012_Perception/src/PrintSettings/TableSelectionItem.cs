namespace Perception.EngineCommon.Settings
{
	/// <summary>
	/// One table of the settings printout (the acquisition setup, or one mainframe's settings) and
	/// whether it is printed. The print dialog keeps them by name, so a later dialog opens with the
	/// same choice.
	/// </summary>
	public class TableSelectionItem
	{
		public TableSelectionItem(string name, bool selected)
		{
			Name = name;
			Selected = selected;
		}

		public string Name { get; private set; }

		public bool Selected { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
