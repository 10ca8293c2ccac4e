using System.Windows.Forms;

namespace Perception.Cloud.GUI
{
	/// <summary>
	/// The first page of the wizard: upload the program's diagnostics data or files of one's own choice.
	/// </summary>
	public partial class DataTypeForm : Form
	{
		public enum UploadDataType
		{
			None,
			CustomData,
			PerceptionData
		}

		public DataTypeForm(string title)
		{
			InitializeComponent();
			Text = title;
		}

		public UploadDataType SelectedDataType
		{
			get
			{
				if (rbPerceptionData.Checked)
				{
					return UploadDataType.PerceptionData;
				}
				return rbCustomData.Checked ? UploadDataType.CustomData : UploadDataType.None;
			}
		}

		/// <summary>
		/// Selects the diagnostics data when perceptionData is set, else the custom files.
		/// </summary>
		public void SetRadioButton(bool perceptionData)
		{
			rbPerceptionData.Checked = perceptionData;
			rbCustomData.Checked = !perceptionData;
		}
	}
}
