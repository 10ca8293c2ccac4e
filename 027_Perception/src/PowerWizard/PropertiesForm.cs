/*
 * Drop-down panel that forwards setup to an embedded PropertiesControl and keeps one check box in
 * step with Preferences.ShowSetupOnDoubleClick in both directions. Ticking the box asks for
 * confirmation before the preference is written. Whenever the code sets the box itself, it first
 * detaches the CheckedChanged handler, so no prompt or write-back follows. Disposal detaches the
 * box handler and the preference subscription.
 */
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Core;
using Perception.Core.Property;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.PowerWizard {
	internal partial class PropertiesForm : BaseDropDownControl {
		public PropertiesForm() {
			InitializeComponent();
			BackColor = ColorHelper.SELDAVIK_NEUTRAL_GRAY;

			// The box is set before its handler is attached, so loading the saved value raises no
			// warning.
			cbShowSetupOnDoubleClick.Checked = Preferences.Instance.ShowSetupOnDoubleClick;
			cbShowSetupOnDoubleClick.CheckedChanged += cbShowSetupOnDoubleClick_CheckedChanged;

			PropertyChanged.HookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);

			this.Disposed += OnDisposed;
		}

		private void OnDisposed(object sender, EventArgs e) {
			cbShowSetupOnDoubleClick.CheckedChanged -= cbShowSetupOnDoubleClick_CheckedChanged;
			PropertyChanged.UnhookPropertyChanged(Preferences.Instance, OnPreferencesPropertyChanged);
		}

		internal void SetupControl(IPWSetup powerWizardSetup, PowerWizardUserControl powerWizardSheet, Canvas canvas) {
			propertiesControl.SetupControl(powerWizardSetup, powerWizardSheet, canvas);
		}

		private void cbShowSetupOnDoubleClick_CheckedChanged(object sender, EventArgs e) {
			// The warning appears only when the option is turned on; the preference is written on
			// every change that is not cancelled.
			if (cbShowSetupOnDoubleClick.Checked) {
				string msg = Resources.IDS_DISABLE_AUTOSHOW_PROPERTIES_MESSAGE;
				string caption = Resources.IDS_DISABLE_AUTOSHOW_PROPERTIES_CAPTION;
				if (PerceptionMessageBox.Show(this, msg, caption, PerceptionMessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Cancel) {
					// The tick is reverted with the handler detached, so the revert neither
					// prompts again nor writes; the return then leaves the preference as it was.
					cbShowSetupOnDoubleClick.CheckedChanged -= cbShowSetupOnDoubleClick_CheckedChanged;
					cbShowSetupOnDoubleClick.Checked = false;
					cbShowSetupOnDoubleClick.CheckedChanged += cbShowSetupOnDoubleClick_CheckedChanged;
					return;
				}
			}

			Preferences.Instance.ShowSetupOnDoubleClick = cbShowSetupOnDoubleClick.Checked;
		}

		private void btnClose_Click(object sender, EventArgs e) {
			this.InvokeOnUI(() => HideDropDownControl(this, true));
		}

		private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName == nameof(Preferences.ShowSetupOnDoubleClick)) {
				// A change made elsewhere is copied into the box without passing through the
				// handler, so it neither prompts nor writes the value back to Preferences.
				this.InvokeOnUI(() => {
					cbShowSetupOnDoubleClick.CheckedChanged -= cbShowSetupOnDoubleClick_CheckedChanged;
					cbShowSetupOnDoubleClick.Checked = Preferences.Instance.ShowSetupOnDoubleClick;
					cbShowSetupOnDoubleClick.CheckedChanged += cbShowSetupOnDoubleClick_CheckedChanged;
				});
			}
		}
	}
}
