namespace Perception.Scripting
{
   partial class SetActiveTracePropertiesForm
   {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose( bool disposing )
      {
         if( disposing && ( components != null ) )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( SetActiveTracePropertiesForm ) );
         this.btnCancel = new System.Windows.Forms.Button();
         this.btnOK = new System.Windows.Forms.Button();
         this.label1 = new System.Windows.Forms.Label();
         this.cmbPaneName = new System.Windows.Forms.ComboBox();
         this.cmbPageName = new System.Windows.Forms.ComboBox();
         this.lblPane = new System.Windows.Forms.Label();
         this.lblPages = new System.Windows.Forms.Label();
         this.cmbDisplayName = new System.Windows.Forms.ComboBox();
         this.lblDisplay = new System.Windows.Forms.Label();
         this.cmbTraceName = new System.Windows.Forms.ComboBox();
         this.lblFilter = new System.Windows.Forms.Label();
         this.SuspendLayout();
         // 
         // btnCancel
         // 
         resources.ApplyResources( this.btnCancel, "btnCancel" );
         this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.btnCancel.Name = "btnCancel";
         // 
         // btnOK
         // 
         resources.ApplyResources( this.btnOK, "btnOK" );
         this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.btnOK.Name = "btnOK";
         // 
         // label1
         // 
         resources.ApplyResources( this.label1, "label1" );
         this.label1.Name = "label1";
         // 
         // cmbPaneName
         // 
         resources.ApplyResources( this.cmbPaneName, "cmbPaneName" );
         this.cmbPaneName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cmbPaneName.FormattingEnabled = true;
         this.cmbPaneName.Name = "cmbPaneName";
         this.cmbPaneName.SelectionChangeCommitted += new System.EventHandler( this.cmbPaneName_SelectionChangeCommitted );
         // 
         // cmbPageName
         // 
         resources.ApplyResources( this.cmbPageName, "cmbPageName" );
         this.cmbPageName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cmbPageName.FormattingEnabled = true;
         this.cmbPageName.Name = "cmbPageName";
         this.cmbPageName.SelectionChangeCommitted += new System.EventHandler( this.cmbPageName_SelectionChangeCommitted );
         // 
         // lblPane
         // 
         resources.ApplyResources( this.lblPane, "lblPane" );
         this.lblPane.Name = "lblPane";
         // 
         // lblPages
         // 
         resources.ApplyResources( this.lblPages, "lblPages" );
         this.lblPages.Name = "lblPages";
         // 
         // cmbDisplayName
         // 
         resources.ApplyResources( this.cmbDisplayName, "cmbDisplayName" );
         this.cmbDisplayName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cmbDisplayName.FormattingEnabled = true;
         this.cmbDisplayName.Name = "cmbDisplayName";
         this.cmbDisplayName.SelectionChangeCommitted += new System.EventHandler( this.cmbDisplayName_SelectionChangeCommitted );
         // 
         // lblDisplay
         // 
         resources.ApplyResources( this.lblDisplay, "lblDisplay" );
         this.lblDisplay.Name = "lblDisplay";
         // 
         // cmbTraceName
         // 
         resources.ApplyResources( this.cmbTraceName, "cmbTraceName" );
         this.cmbTraceName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cmbTraceName.FormattingEnabled = true;
         this.cmbTraceName.Name = "cmbTraceName";
         this.cmbTraceName.SelectionChangeCommitted += new System.EventHandler( this.cmbTraceName_SelectionChangeCommitted );
         // 
         // lblFilter
         // 
         resources.ApplyResources( this.lblFilter, "lblFilter" );
         this.lblFilter.Name = "lblFilter";
         // 
         // SetActiveTracePropertiesForm
         // 
         this.AcceptButton = this.btnOK;
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
         this.CancelButton = this.btnCancel;
         resources.ApplyResources( this, "$this" );
         this.Controls.Add( this.lblFilter );
         this.Controls.Add( this.cmbTraceName );
         this.Controls.Add( this.cmbPaneName );
         this.Controls.Add( this.cmbPageName );
         this.Controls.Add( this.lblPane );
         this.Controls.Add( this.lblPages );
         this.Controls.Add( this.cmbDisplayName );
         this.Controls.Add( this.lblDisplay );
         this.Controls.Add( this.label1 );
         this.Controls.Add( this.btnOK );
         this.Controls.Add( this.btnCancel );
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "SetActiveTracePropertiesForm";
         this.ShowIcon = false;
         this.ResumeLayout( false );
         this.PerformLayout();

      }

      #endregion

      private System.Windows.Forms.Button btnCancel;
      private System.Windows.Forms.Button btnOK;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.ComboBox cmbPaneName;
      private System.Windows.Forms.ComboBox cmbPageName;
      private System.Windows.Forms.Label lblPane;
      private System.Windows.Forms.Label lblPages;
      private System.Windows.Forms.ComboBox cmbDisplayName;
      private System.Windows.Forms.Label lblDisplay;
      private System.Windows.Forms.ComboBox cmbTraceName;
      private System.Windows.Forms.Label lblFilter;
   }
}
