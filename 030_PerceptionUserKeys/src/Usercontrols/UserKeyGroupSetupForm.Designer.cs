namespace Perception.UserKeys.Usercontrols
{
    partial class UserKeyGroupSetupForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.GroupBox gbAction;
        private System.Windows.Forms.Label lblButtonImage;
        private System.Windows.Forms.Label lblButtonText;
        private System.Windows.Forms.TextBox tbButtonHelpText;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbButtonText;
        private Perception.Controls.Extended_Controls.CUEBannerTextBox tbGroupName;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.ToolTip toolTip1;
        private Perception.Controls.ImageComboBox imageSelector;
        private System.Windows.Forms.Label lblUserKeys;
        private Perception.Controls.RefreshingListBox lbUserKeys;
        private UserKeyControl userKeyPreview;
        private System.Windows.Forms.Button btnDuplicate;
        private Perception.Controls.Extended_Controls.BorderedLabel lblDescription;
        private Perception.AcquisitionControls.LinedLabel llPreview;
        private Perception.AcquisitionControls.LinedLabel llSeparator;
        private System.Windows.Forms.Label label2;
        private Perception.Controls.Search.SearchControl searchControl;
        private System.Windows.Forms.Button btnConfigure;
        private System.Windows.Forms.Label lblAction;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnMacroManager;
        private System.Windows.Forms.SplitContainer splitContainer;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CleanUp();

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserKeyGroupSetupForm));
            this.lblName = new System.Windows.Forms.Label();
            this.gbAction = new System.Windows.Forms.GroupBox();
            this.lblAction = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnConfigure = new System.Windows.Forms.Button();
            this.searchControl = new Perception.Controls.Search.SearchControl();
            this.label2 = new System.Windows.Forms.Label();
            this.llPreview = new Perception.AcquisitionControls.LinedLabel();
            this.userKeyPreview = new UserKeyControl();
            this.imageSelector = new Perception.Controls.ImageComboBox();
            this.tbButtonHelpText = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbButtonText = new System.Windows.Forms.TextBox();
            this.lblButtonText = new System.Windows.Forms.Label();
            this.lblButtonImage = new System.Windows.Forms.Label();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnDuplicate = new System.Windows.Forms.Button();
            this.lblUserKeys = new System.Windows.Forms.Label();
            this.lbUserKeys = new Perception.Controls.RefreshingListBox();
            this.tbGroupName = new Perception.Controls.Extended_Controls.CUEBannerTextBox();
            this.lblDescription = new Perception.Controls.Extended_Controls.BorderedLabel();
            this.llSeparator = new Perception.AcquisitionControls.LinedLabel();
            this.btnMacroManager = new System.Windows.Forms.Button();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.gbAction.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.BackColor = System.Drawing.Color.Transparent;
            this.lblName.Name = "lblName";
            // 
            // gbAction
            // 
            this.gbAction.Controls.Add(this.lblAction);
            this.gbAction.Controls.Add(this.label3);
            this.gbAction.Controls.Add(this.btnConfigure);
            this.gbAction.Controls.Add(this.searchControl);
            this.gbAction.Controls.Add(this.label2);
            this.gbAction.Controls.Add(this.llPreview);
            this.gbAction.Controls.Add(this.userKeyPreview);
            this.gbAction.Controls.Add(this.imageSelector);
            this.gbAction.Controls.Add(this.tbButtonHelpText);
            this.gbAction.Controls.Add(this.label1);
            this.gbAction.Controls.Add(this.tbButtonText);
            this.gbAction.Controls.Add(this.lblButtonText);
            this.gbAction.Controls.Add(this.lblButtonImage);
            resources.ApplyResources(this.gbAction, "gbAction");
            this.gbAction.Name = "gbAction";
            this.gbAction.TabStop = false;
            // 
            // lblAction
            // 
            resources.ApplyResources(this.lblAction, "lblAction");
            this.lblAction.BackColor = System.Drawing.SystemColors.ControlDark;
            this.lblAction.ForeColor = System.Drawing.SystemColors.Window;
            this.lblAction.Name = "lblAction";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnConfigure
            // 
            resources.ApplyResources(this.btnConfigure, "btnConfigure");
            this.btnConfigure.Name = "btnConfigure";
            this.toolTip1.SetToolTip(this.btnConfigure, resources.GetString("btnConfigure.ToolTip"));
            this.btnConfigure.Click += new System.EventHandler(this.btnConfigure_Click);
            // 
            // searchControl
            // 
            resources.ApplyResources(this.searchControl, "searchControl");
            this.searchControl.CategorySeperator = '\0';
            this.searchControl.Name = "searchControl";
            this.searchControl.SearchControlInfoProvider = null;
            this.searchControl.SearchText = "Type (part of) the action name or click down arrow";
            this.searchControl.ShowDropDown = true;
            this.toolTip1.SetToolTip(this.searchControl, resources.GetString("searchControl.ToolTip"));
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Name = "label2";
            // 
            // llPreview
            // 
            resources.ApplyResources(this.llPreview, "llPreview");
            this.llPreview.CaptionPosition = default;
            this.llPreview.Name = "llPreview";
            // 
            // userKeyPreview
            // 
            resources.ApplyResources(this.userKeyPreview, "userKeyPreview");
            this.userKeyPreview.Name = "userKeyPreview";
            this.userKeyPreview.SetupMode = true;
            // 
            // imageSelector
            // 
            this.imageSelector.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.imageSelector.CustomImages = new System.Drawing.Image[0];
            this.imageSelector.ForeColor = System.Drawing.SystemColors.ControlText;
            this.imageSelector.Images = null;
            resources.ApplyResources(this.imageSelector, "imageSelector");
            this.imageSelector.MoreImagesText = "&More Images...";
            this.imageSelector.Name = "imageSelector";
            this.imageSelector.NoImageText = "&No Image";
            this.imageSelector.Value = null;
            this.imageSelector.ValueChanged += new Perception.Controls.ImagePicker.ValueChangedEventHandler(this.imageSelector_ValueChanged);
            // 
            // tbButtonHelpText
            // 
            resources.ApplyResources(this.tbButtonHelpText, "tbButtonHelpText");
            this.tbButtonHelpText.Name = "tbButtonHelpText";
            this.toolTip1.SetToolTip(this.tbButtonHelpText, resources.GetString("tbButtonHelpText.ToolTip"));
            this.tbButtonHelpText.Validated += new System.EventHandler(this.tbButtonHelpText_Validated);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // tbButtonText
            // 
            resources.ApplyResources(this.tbButtonText, "tbButtonText");
            this.tbButtonText.Name = "tbButtonText";
            this.tbButtonText.Validated += new System.EventHandler(this.tbButtonText_Validated);
            // 
            // lblButtonText
            // 
            resources.ApplyResources(this.lblButtonText, "lblButtonText");
            this.lblButtonText.BackColor = System.Drawing.Color.Transparent;
            this.lblButtonText.Name = "lblButtonText";
            // 
            // lblButtonImage
            // 
            resources.ApplyResources(this.lblButtonImage, "lblButtonImage");
            this.lblButtonImage.Name = "lblButtonImage";
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Image = Perception.UserKeys.Properties.Resources.DispSetup_AddPage_24x24;
            this.btnAdd.Name = "btnAdd";
            this.toolTip1.SetToolTip(this.btnAdd, resources.GetString("btnAdd.ToolTip"));
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Image = Perception.UserKeys.Properties.Resources.DispSetup_DelPage_24x24;
            this.btnDelete.Name = "btnDelete";
            this.toolTip1.SetToolTip(this.btnDelete, resources.GetString("btnDelete.ToolTip"));
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnDuplicate
            // 
            resources.ApplyResources(this.btnDuplicate, "btnDuplicate");
            this.btnDuplicate.Image = Perception.UserKeys.Properties.Resources.DispSetup_Duplicate_24x24;
            this.btnDuplicate.Name = "btnDuplicate";
            this.toolTip1.SetToolTip(this.btnDuplicate, resources.GetString("btnDuplicate.ToolTip"));
            this.btnDuplicate.Click += new System.EventHandler(this.btnDuplicate_Click);
            // 
            // lblUserKeys
            // 
            resources.ApplyResources(this.lblUserKeys, "lblUserKeys");
            this.lblUserKeys.Name = "lblUserKeys";
            // 
            // lbUserKeys
            // 
            resources.ApplyResources(this.lbUserKeys, "lbUserKeys");
            this.lbUserKeys.FormattingEnabled = true;
            this.lbUserKeys.Name = "lbUserKeys";
            // 
            // tbGroupName
            // 
            resources.ApplyResources(this.tbGroupName, "tbGroupName");
            this.tbGroupName.CUEBannerText = "Enter the name of the user keys window";
            this.tbGroupName.Name = "tbGroupName";
            this.tbGroupName.Validated += new System.EventHandler(this.tbGroupName_Validated);
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.BorderColor = System.Drawing.Color.Black;
            this.lblDescription.Name = "lblDescription";
            // 
            // llSeparator
            // 
            resources.ApplyResources(this.llSeparator, "llSeparator");
            this.llSeparator.Name = "llSeparator";
            // 
            // btnMacroManager
            // 
            resources.ApplyResources(this.btnMacroManager, "btnMacroManager");
            this.btnMacroManager.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnMacroManager.Name = "btnMacroManager";
            this.btnMacroManager.Click += new System.EventHandler(this.btnMacroManager_Click);
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.lblUserKeys);
            this.splitContainer.Panel1.Controls.Add(this.lbUserKeys);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.gbAction);
            // 
            // UserKeyGroupSetupForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.btnMacroManager);
            this.Controls.Add(this.llSeparator);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.btnDuplicate);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.tbGroupName);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lblName);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserKeyGroupSetupForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.gbAction.ResumeLayout(false);
            this.gbAction.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
