using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Perception.Cloud.GUI
{
	/// <summary>
	/// The page that asks for the contact data sent with a report. Upload gives OK, Back gives No.
	/// </summary>
	public partial class CustomerDataForm : Form
	{
		public CustomerDataForm(string title)
		{
			InitializeComponent();
			Text = title;
		}

		/// <summary>
		/// The fields filled in, under the metadata keys ContactAddress, SELDAVIKReference and Description.
		/// </summary>
		public List<MetadataEntry> Metadata
		{
			get
			{
				return new[]
				{
					new MetadataEntry("ContactAddress", txtContactAddress.Text.Trim()),
					new MetadataEntry("SELDAVIKReference", txtReference.Text.Trim()),
					new MetadataEntry("Description", txtDescription.Text.Trim())
				}.Where(entry => entry.Value.Length > 0).ToList();
			}
		}
	}
}
