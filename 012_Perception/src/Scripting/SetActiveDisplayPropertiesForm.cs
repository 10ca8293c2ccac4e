/*
 * A dialog for choosing one display name from a drop-down list that cannot be edited. The caller
 * fills the list with SetDisplays, may preselect an entry through SelectedDisplay, and reads
 * SelectedDisplay after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Perception.Interfaces;
using Perception.UserKeys;
using Win32 = Perception.Win32;
using Ole = Perception.ManagedExport;
using Perception.Components;
using AxTimeDisplayLib;
using Perception.DXperience;

namespace Perception.Scripting {
	internal partial class SetActiveDisplayPropertiesForm : PerceptionForm {
		public SetActiveDisplayPropertiesForm() {
			InitializeComponent();
			Text = string.Format(Properties.Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, Properties.Resources.IDS_ACTION_SETACTIVEDISPLAY_NAME);
		}

		/// <summary>
		/// Both buttons only close the form. The dialog result comes from each button's
		/// DialogResult set in InitializeComponent.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e) {
         Close();
		}

		private void btnCancel_Click(object sender, EventArgs e) {
         Close();
		}

		public void SetDisplays(List<string> displayNames) {
			foreach (string name in displayNames) {
				cmbDisplayName.Items.Add(name);
			}
		}
		#region PROPERTIES
		/// <summary>
		/// Reading returns null when nothing is selected, because the as cast yields null.
		/// </summary>
		internal string SelectedDisplay {
			get {
				return cmbDisplayName.SelectedItem as string;
			}
			set {
				cmbDisplayName.SelectedItem = value;
			}
		}
		#endregion
	}
}
