/*
 * A modal dialog that lets the user edit a diagram's optional analysis settings in an
 * OptionalAnalysisDataGridView and applies them on OK. The constructor builds the designer
 * controls, stores the diagram, recolours the description label, then hands the diagram to the
 * grid and decides whether the grid is editable. Disposal clears the stored diagram and detaches
 * the OK handler that the constructor attached.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Core.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.DXperience;
using Perception.Controls.Extended_Controls;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
	public class OptionalAnalysisSettingsForm : PerceptionForm
	{
		#region Data

		private IPWDiagram _diagram;
		private System.ComponentModel.IContainer components;
		private Button btnOk;
		private Button btnCancel;
		private BorderedLabel lblDescription;
		private OptionalAnalysisDataGridView optionalAnalysisDataGridView;

		#endregion

		#region Constructor / Destructor

		public OptionalAnalysisSettingsForm(IPWHardwareManager hardwareManager, IPWDiagram diagram)
		{
			InitializeComponent();

			SetDiagram(diagram);			
			InitUI();
			SetupUI(hardwareManager, _diagram);
			HookUIControls();

			Disposed += OnDisposed;
		}

		void OnDisposed(object sender, System.EventArgs e)
		{
			SetDiagram(null);
			UnhookUIControls();
		}

		#endregion

		#region Methods

		private void InitUI()
		{	
			this.InvokeOnUI(() =>
			{
				lblDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
				lblDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;
			});
		}
		
		private void SetDiagram(IPWDiagram diagram)
		{
			_diagram = diagram;
		}

		private void SetupUI(IPWHardwareManager hardwareManager, IPWDiagram diagram)
		{
			// A null hardware manager, or any acquisition state other than Idle, leaves the grid
			// disabled so its settings can only be viewed.
			optionalAnalysisDataGridView.Enabled = hardwareManager != null && hardwareManager.AcquisitionState == PWAcquisitionState.Idle;

			optionalAnalysisDataGridView.SetDiagram(diagram);
		}
		
		#endregion

		#region UI Methods

		private void HookUIControls()
		{
			this.btnOk.Click += btnOk_Click;
		}

		private void UnhookUIControls()
		{
			this.btnOk.Click -= btnOk_Click;
		}

		/// <summary>
		/// btnOk has DialogResult OK, so the form closes after this handler runs and the grid's
		/// edits are applied first; Cancel has no handler, so nothing is applied on that path.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{	
			this.optionalAnalysisDataGridView.Apply();
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Masking with KeyCode drops modifier bits, so Shift+Escape or Ctrl+Escape also cancel
			// the dialog.
			if ((keyData & Keys.KeyCode) == Keys.Escape)
			{
				this.DialogResult = DialogResult.Cancel;
				this.Close();
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionalAnalysisSettingsForm));
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.lblDescription = new BorderedLabel();
			this.optionalAnalysisDataGridView = new OptionalAnalysisDataGridView();
			SuspendLayout();
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// lblDescription
			// 
			resources.ApplyResources(this.lblDescription, "lblDescription");
			this.lblDescription.BorderColor = System.Drawing.Color.Black;
			this.lblDescription.Name = "lblDescription";
			// 
			// optionalAnalysisDataGridView
			// 
			resources.ApplyResources(this.optionalAnalysisDataGridView, "optionalAnalysisDataGridView");
			this.optionalAnalysisDataGridView.Name = "optionalAnalysisDataGridView";
			// 
			// OptionalAnalysisSettingsForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.optionalAnalysisDataGridView);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionalAnalysisSettingsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			ResumeLayout(false);
		}

		#endregion		
	}
}
