using System.Windows.Forms;

namespace Perception.Cloud.GUI
{
	/// <summary>
	/// Tells that the connection to the cloud is being checked.
	/// </summary>
	public partial class AzureConnectionCheckForm : Form
	{
		public AzureConnectionCheckForm(string title)
		{
			InitializeComponent();
			Text = title;
		}
	}
}
