namespace Perception.Sheets
{
	/// <summary>
	/// A sheet that also copies its content to a file and pastes it from one (Edit > Copy to file,
	/// Paste from file); the menu items follow CommonOption.CopyToFile/PasteFromFile.
	/// </summary>
	public interface ICommonEx : ICommon
	{
		void CopyToFile();

		void PasteFromFile();
	}
}
