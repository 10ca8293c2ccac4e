/*
 * A fixed dialog that hosts a GenericSettingsCurrent control and two buttons that save or load the
 * default generic settings through the Preferences singleton. The constructor builds the designer
 * controls, caches the setup, recolors the description label and enables the settings control only
 * while the hardware manager reports an Idle acquisition state. It then attaches the button
 * handlers. Disposal clears the cached setup and detaches those handlers. Escape closes the dialog
 * with Cancel, while btnClose returns OK through its designer DialogResult.
 */
#region using

using System;
using System.Windows.Forms;
using Perception.Controls.Extended_Controls;
using Perception.Common.Helpers;
using Perception.Core.ExtensionMethods;
using Perception.DXperience;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

#endregion using

namespace Perception.PowerWizard
{
    public class GenericSettingsForm :
        PerceptionForm
    {
        #region construction, destruction and initialization

        #region public

        public GenericSettingsForm(IPWSetup powerWizardSetup)
        {
            // Must run first, because every later step reads or writes controls that are created
            // here.
            InitializeComponent();

            // The setup is cached before SetupUI, which is passed the cached field rather than the
            // constructor argument.
            SetPowerWizardSetup(powerWizardSetup);
            InitUI();
            SetupUI(_powerWizardSetup);
            HookUIControls();

            // The Disposed handler undoes what the constructor did: it drops the cached setup and
            // removes the click handlers attached above.
            Disposed += OnDisposed;
        }

        #endregion public

        #region private

        private void OnDisposed(
            object sender,
            EventArgs e)
        {
            // After this the disposed form no longer holds a reference to the setup object.
            SetPowerWizardSetup(null);
            UnhookUIControls();
        }

        /// <summary>
        /// These colors replace the black border color that InitializeComponent assigns to
        /// lblDescription. The assignment goes through the InvokeOnUI extension.
        /// </summary>
        private void InitUI()
        {
            //Optics
            this.InvokeOnUI(new Action(() =>
            {
                lblDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
                lblDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;
            }));
        }

        /// <summary>
        /// Cache the power wizard setup.
        /// </summary>
        /// <param name="powerWizardSetup">The power wizard setup that needs to be cached.</param>
        private void SetPowerWizardSetup(IPWSetup powerWizardSetup)
        {
            _powerWizardSetup = powerWizardSetup;
        }

        private void SetupUI(IPWSetup powerWizardSetup)
        {
            // A null setup or hardware manager compares unequal to Idle, so it disables editing
            // just like a running acquisition.
            genericSettingsCurrent.Enabled =
                powerWizardSetup?.PowerWizardHardwareManager?.AcquisitionState ==
                PWAcquisitionState.Idle;
        }

        private void HookUIControls()
        {
            // The handlers are attached in code, not in the designer, so that UnhookUIControls can
            // remove exactly these delegates when the form is disposed.
            btnSaveDefaults.Click += btnSaveDefaults_Click;
            btnLoadDefaults.Click += btnLoadDefaults_Click;
        }

        private void UnhookUIControls()
        {
            btnSaveDefaults.Click -= btnSaveDefaults_Click;
            btnLoadDefaults.Click -= btnLoadDefaults_Click;
        }

        private void btnSaveDefaults_Click(
            object sender,
            EventArgs e)
        {
            // No exception from this call is caught here. Saving or loading affects only the
            // Preferences singleton, not the cached setup.
            Preferences.Instance.SaveDefaultGenerics();
        }

        private void btnLoadDefaults_Click(
            object sender,
            EventArgs e)
        {
            Preferences.Instance.LoadDefaultGenerics();
        }

        /// <summary>
        /// Close this window when the user presses Escape.
        /// </summary>
        /// <param name="keyData"> What key was pressed.</param>
        /// <returns>True if the key was processed.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Masking with Keys.KeyCode strips the modifier bits, so Shift+Escape or Ctrl+Escape
            // also cancel and close the dialog.
            if ((keyData & Keys.KeyCode) == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
                return true;
            }
            // Every other key keeps the normal dialog handling, such as Tab navigation between
            // controls.
            return base.ProcessDialogKey(keyData);
        }

        #endregion private

        #endregion construction, destruction and initialization

        #region fields, properties and events

        /// <summary>
        /// The setup passed to the constructor; only SetupUI reads it, and the field is set back to
        /// null on disposal.
        /// </summary>
        private IPWSetup _powerWizardSetup;

        #endregion fields, properties and events

        #region methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed;
        /// otherwise, false.
        /// </param>
        protected override void Dispose(
            bool disposing)
        {
            // The components container owns the tooltip, so the tooltip is released only on the
            // managed disposing path.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion methods

        #region component designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(
                typeof(GenericSettingsForm));
            btnClose = new System.Windows.Forms.Button();
            toolTip = new System.Windows.Forms.ToolTip(components);
            btnSaveDefaults = new System.Windows.Forms.Button();
            btnLoadDefaults = new System.Windows.Forms.Button();
            lblDescription = new BorderedLabel();
            genericSettingsCurrent = new GenericSettingsCurrent();
            SuspendLayout();
            // 
            // btnClose
            // 
            resources.ApplyResources(btnClose, "btnClose");
            btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnClose.Name = "btnClose";
            btnClose.UseVisualStyleBackColor = true;
            // 
            // btnSaveDefaults
            // 
            resources.ApplyResources(btnSaveDefaults, "btnSaveDefaults");
            btnSaveDefaults.Name = "btnSaveDefaults";
            btnSaveDefaults.UseVisualStyleBackColor = true;
            // 
            // btnLoadDefaults
            // 
            resources.ApplyResources(btnLoadDefaults, "btnLoadDefaults");
            btnLoadDefaults.Name = "btnLoadDefaults";
            btnLoadDefaults.UseVisualStyleBackColor = true;
            // 
            // lblDescription
            // 
            resources.ApplyResources(lblDescription, "lblDescription");
            lblDescription.BorderColor = System.Drawing.Color.Black;
            lblDescription.Name = "lblDescription";
            // 
            // genericSettingsCurrent
            // 
            resources.ApplyResources(genericSettingsCurrent, "genericSettingsCurrent");
            genericSettingsCurrent.Name = "genericSettingsCurrent";
            // 
            // GenericSettingsForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Window;
            Controls.Add(genericSettingsCurrent);
            Controls.Add(lblDescription);
            Controls.Add(btnLoadDefaults);
            Controls.Add(btnSaveDefaults);
            Controls.Add(btnClose);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "GenericSettingsForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            ResumeLayout(false);
        }

        #endregion component designer generated code

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Its DialogResult is OK, so clicking it ends a modal ShowDialog with OK without any click
        /// handler.
        /// </summary>
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button btnSaveDefaults;
        private System.Windows.Forms.Button btnLoadDefaults;
        private BorderedLabel lblDescription;
        private GenericSettingsCurrent genericSettingsCurrent;
    }
}
