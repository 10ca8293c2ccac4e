using Perception.Controls.Extended_Controls;

namespace Perception.PowerWizard
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// @internal
    /// </summary>
    partial class ActiveItemControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActiveItemControl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tlpOtherFunctions = new System.Windows.Forms.TableLayoutPanel();
            this.btnFreezeUnfreeze = new ImagedCheckBox();
            this.btnCreateFDB = new ImagedButton();
            this.btnCopyAsImageToClipboard = new ImagedButton();
            this.tlpNormalModeControls = new System.Windows.Forms.TableLayoutPanel();
            this.btnTorqueShunt = new ImagedButton();
            this.btnCreateMapping = new ImagedButton();
            this.btnCreatePowerResults = new ImagedButton();
            this.tllActiveItem = new TransparentLinedLabel();
            this.tableLayoutPanel.SuspendLayout();
            this.tlpOtherFunctions.SuspendLayout();
            this.tlpNormalModeControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.tlpOtherFunctions, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.tlpNormalModeControls, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.tllActiveItem, 0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // tlpOtherFunctions
            // 
            resources.ApplyResources(this.tlpOtherFunctions, "tlpOtherFunctions");
            this.tlpOtherFunctions.Controls.Add(this.btnFreezeUnfreeze, 0, 0);
            this.tlpOtherFunctions.Controls.Add(this.btnCreateFDB, 0, 0);
            this.tlpOtherFunctions.Controls.Add(this.btnCopyAsImageToClipboard, 0, 0);
            this.tlpOtherFunctions.Name = "tlpOtherFunctions";
            // 
            // btnFreezeUnfreeze
            // 
            resources.ApplyResources(this.btnFreezeUnfreeze, "btnFreezeUnfreeze");
            this.btnFreezeUnfreeze.ImagePadding = new System.Windows.Forms.Padding(0, 8, 0, 30);
            this.btnFreezeUnfreeze.Name = "btnFreezeUnfreeze";
            this.btnFreezeUnfreeze.NormalOverlayImage = global::Perception.PowerWizard.Properties.Resources.freeze_32x32;
            this.btnFreezeUnfreeze.PressedOverlayImage = global::Perception.PowerWizard.Properties.Resources.freeze_white_32x32;
            // 
            // btnCreateFDB
            // 
            resources.ApplyResources(this.btnCreateFDB, "btnCreateFDB");
            this.btnCreateFDB.ImagePadding = new System.Windows.Forms.Padding(0, 8, 0, 30);
            this.btnCreateFDB.Name = "btnCreateFDB";
            this.btnCreateFDB.NormalOverlayImage = global::Perception.PowerWizard.Properties.Resources.button_icon_calcchannel_review_normal_32x32;
            // 
            // btnCopyAsImageToClipboard
            // 
            resources.ApplyResources(this.btnCopyAsImageToClipboard, "btnCopyAsImageToClipboard");
            this.btnCopyAsImageToClipboard.ImagePadding = new System.Windows.Forms.Padding(0, 8, 0, 30);
            this.btnCopyAsImageToClipboard.Name = "btnCopyAsImageToClipboard";
            this.btnCopyAsImageToClipboard.NormalOverlayImage = global::Perception.PowerWizard.Properties.Resources.menu_clipboard_normal_32x32;
            // 
            // tlpNormalModeControls
            // 
            resources.ApplyResources(this.tlpNormalModeControls, "tlpNormalModeControls");
            this.tlpNormalModeControls.Controls.Add(this.btnTorqueShunt, 2, 0);
            this.tlpNormalModeControls.Controls.Add(this.btnCreateMapping, 1, 0);
            this.tlpNormalModeControls.Controls.Add(this.btnCreatePowerResults, 0, 0);
            this.tlpNormalModeControls.Name = "tlpNormalModeControls";
            // 
            // btnTorqueShunt
            // 
            resources.ApplyResources(this.btnTorqueShunt, "btnTorqueShunt");
            this.btnTorqueShunt.ImagePadding = new System.Windows.Forms.Padding(0, 8, 0, 30);
            this.btnTorqueShunt.Name = "btnTorqueShunt";
            this.btnTorqueShunt.NormalOverlayImage = global::Perception.PowerWizard.Properties.Resources.level_func_shunt_normal_32x32;
            // 
            // btnCreateMapping
            // 
            resources.ApplyResources(this.btnCreateMapping, "btnCreateMapping");
            this.btnCreateMapping.ImagePadding = new System.Windows.Forms.Padding(0, 8, 0, 30);
            this.btnCreateMapping.Name = "btnCreateMapping";
            this.btnCreateMapping.NormalOverlayImage = global::Perception.PowerWizard.Properties.Resources.button_icon_sheet_setpoint_normal_32x32;
            // 
            // btnCreatePowerResults
            // 
            resources.ApplyResources(this.btnCreatePowerResults, "btnCreatePowerResults");
            this.btnCreatePowerResults.ImagePadding = new System.Windows.Forms.Padding(0, 8, 0, 30);
            this.btnCreatePowerResults.Name = "btnCreatePowerResults";
            this.btnCreatePowerResults.NormalOverlayImage = global::Perception.PowerWizard.Properties.Resources.button_icon_sheet_result_normal_32x32;
            // 
            // tllActiveItem
            // 
            resources.ApplyResources(this.tllActiveItem, "tllActiveItem");
            this.tllActiveItem.Name = "tllActiveItem";
            // 
            // ActiveItemControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ActiveItemControl";
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.tlpOtherFunctions.ResumeLayout(false);
            this.tlpNormalModeControls.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private ToolTip toolTip;
        private TableLayoutPanel tableLayoutPanel;
        private ImagedButton btnCreateMapping;
        private ImagedButton btnCreatePowerResults;
        private TransparentLinedLabel tllActiveItem;
        private TableLayoutPanel tlpNormalModeControls;
        private ImagedButton btnTorqueShunt;
        private TableLayoutPanel tlpOtherFunctions;
        private ImagedCheckBox btnFreezeUnfreeze;
        private ImagedButton btnCreateFDB;
        private ImagedButton btnCopyAsImageToClipboard;
    }
}
