namespace Perception.PowerWizard {
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Perception.Common.ExtensionMethods;
	using Perception.Controls.RTFDB;
	using Perception.Core.Conversion;
	using Perception.Core.Property;
	using Perception.PowerWizard.Data;
	using Perception.PowerWizard.Properties;
	using Perception.RTFormulaDatabase;

	using Perception.Common.Helpers;

	/// <summary>
	///  Displays the deploy control.
	/// </summary>
	internal partial class DeployControl : UserControl {
		/// <summary>
		/// Initializes a new instance of the <see cref="DeployControl"/> class.
		/// </summary>
		public DeployControl() {
			this.InitializeComponent();

			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, false);

			this.InitUI();
			this.SetupUI();

			this.Disposed += this.OnDisposed;
			// This subscription is to a shared instance and is removed again in OnDisposed.
			PropertyChanged.HookPropertyChanged(Preferences.Instance, this.OnPreferencesPropertyChanged);

			this.HookUIControls();
		}

		/// <summary>
		///  Gets the create parameters with composited painting enabled.
		/// </summary>
		protected override CreateParams CreateParams {
			get {
				CreateParams createParams = base.CreateParams;
				createParams.ExStyle |= 0x02000000; // WS_EX_COMPOSITED
				return createParams;
			}
		}

		/// <summary>
		/// Handles the DeployControl's Disposed event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event arguments.</param>
		private void OnDisposed(object sender, EventArgs e) {
			// Preferences.Instance and the provider instance outlive this control. Their handlers
			// must be removed here, or they keep the disposed control alive and keep calling into
			// it.
			PropertyChanged.UnhookPropertyChanged(Preferences.Instance, this.OnPreferencesPropertyChanged);
			this.UnHookUIControls();
		}

		/// <summary>
		/// Setup the control UI.
		/// </summary>
		private void SetupUI() {
			//This method invokes the UI to reset the panel's UI components
			UIInvokers.InvokeOnUI(this, () => {
				this.SetVisibilityUI(Preferences.Instance);
				// The current load is read at construction, so the label does not stay empty until
				// the first change event.
				this.UpdateResourceUsageUI();
			});
		}

		/// <summary>
		///  Initialize the user interface.
		/// </summary>
		private void InitUI() {
			//This method invokes the UI to reset the panel's UI components
			UIInvokers.InvokeOnUI(this, () => {
				this.tllDeploy.ForeColor = global::System.Drawing.Color.White;
				this.tllDeploy.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
				this.tllDeploy.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;

				this.toolTip.SetToolTip(this.lblCPULoad, Resources.IDS_TOOLTIP_CPU_LOAD);
			});
		}

		/// <summary>
		/// Update the resource usage instance of CPU Load.
		/// </summary>
		private void UpdateResourceUsageUI() {
			//This method invokes the UI to reset the panel's UI components
			UIInvokers.InvokeOnUI(this, () => {
				// The value stays NaN when the provider returns no list, or when no entry has a
				// MainFrame or usages.
				double cpuLoad = double.NaN;

				var rtfdbResourceInformation = RTFDBResourceInformationProvider.Instance.GetList();
				if (rtfdbResourceInformation != null) {
					foreach (var kvp in rtfdbResourceInformation) {
						var rtFormulas = kvp.Key;
						// Entries whose formulas have no MainFrame are left out of the maximum.
						if (rtFormulas?.MainFrame == null) {
							continue;
						}

						var resourceUsageList = kvp.Value;
						if (resourceUsageList != null) {
							foreach (var resourceUsage in resourceUsageList) {
								// NaN marks that no value has been seen yet, so the first usage is
								// always taken. After that only larger values replace it. For
								// example, loads of 12.5, 40.25 and 7 give 40.25.
								if (double.IsNaN(cpuLoad) || (resourceUsage.CPULoad > cpuLoad)) {
									cpuLoad = resourceUsage.CPULoad;
								}
							}
						}
					}
				}

				this.lblCPULoad.Text = this.FormatCPULoad(cpuLoad);
			});
		}

		/// <summary>
		///  Format the CPU load value with decimal places.
		/// </summary>
		/// <param name="cpuLoad">The value to format.</param>
		/// <returns>The formatted value.</returns>
		private string FormatCPULoad(double cpuLoad) {
			return FloatingPoint.ConvertDoubleToStringDecAccTrimmed(cpuLoad, 2, "%") + "%";
		}

		/// <summary>
		/// Call whenever the power wizard setup changes.
		/// </summary>
		/// <param name="preferences">The preferences.</param>
		private void SetVisibilityUI(Preferences preferences) {
			//This method invokes the UI to reset the panel's UI components
			UIInvokers.InvokeOnUI(this, () => {
				// The panel is hidden when there are no preferences or when ShowResourceUsage is
				// false.
				this.Visible = preferences?.ShowResourceUsage ?? false;
			});
		}

		/// <summary>
		/// Hook the UI controls.
		/// </summary>
		private void HookUIControls() {
			RTFDBResourceInformationProvider.Instance.RTFDBResourceInformationChanged += this.RTFDBResourceInformationProvider_ResourceInformationChanged;

			this.lblCPULoad.Click += this.OnCPULoad_Click;
		}

		/// <summary>
		/// Unhook the UI controls.
		/// </summary>
		private void UnHookUIControls() {
			RTFDBResourceInformationProvider.Instance.RTFDBResourceInformationChanged -= this.RTFDBResourceInformationProvider_ResourceInformationChanged;

			this.lblCPULoad.Click -= this.OnCPULoad_Click;
		}

		/// <summary>
		/// Handle the RTFDBResourceInformationProvider's RTFDBResourceInformationChanged event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event data.</param>
		private void RTFDBResourceInformationProvider_ResourceInformationChanged(object sender, EventArgs e) {
			// The event carries no data, so the whole maximum is recomputed from the provider's
			// current list.
			this.UpdateResourceUsageUI();
		}

		/// <summary>
		/// Handle the CPU Load label's Click event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event data.</param>
		private void OnCPULoad_Click(object sender, System.EventArgs e) {
			RTFDBResourceInformationProvider.Instance.ShowOrActivateDetails(this);
		}

		/// <summary>
		/// Handles the Preferences instance's PropertyChanged event.
		/// </summary>
		/// <param name="sender">The event sender. Typically a Preferences instance.</param>
		/// <param name="e">The event data. Contains the name of the property.</param>
		private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e) {
			switch(e.PropertyName) {
				case nameof(Preferences.ShowResourceUsage):
					// Visibility is reapplied from Preferences.Instance, not from the sender.
					this.SetVisibilityUI(Preferences.Instance);
					break;

				default:
					break;
			}
		}
	}
}
