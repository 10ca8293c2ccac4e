/*
 * Configuration dialog that RTFormulasSaveAction.Configure fills and reads back. It has a file
 * name box, a "do not show" check box, and two radio pairs exposed as IsExcelFileType and
 * RTFormulasFlag. The browse button opens a save dialog in the folder of the current text and puts
 * the chosen path back into the box. The info button shows an RTF help text from resources. OK and
 * Cancel set DialogResult through properties assigned in the designer code, and the caller reads
 * the internal controls after ShowDialog returns.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.Controls.Extended_Controls;
using Perception.DXperience;
using Perception.Properties;
using Perception.RTFormulaDatabase;

namespace Perception.Scripting
{
    internal class RTFormulasSaveConfigDialog : PerceptionForm
    {
        #region Private data

        private Container components;
        private Button btnOK;
        private Button btnCancel;
        private Label label1;
        /// <summary>
        /// Internal so that the owning action can set and read the text directly, before and after
        /// ShowDialog; chkDoNotShow is exposed the same way.
        /// </summary>
        internal TextBox txtFilename;
        private BorderedLabel lblActionDescription;
        private Button btnSaveDialog;
        internal CheckBox chkDoNotShow;
        private RadioButton radioExcel;
        private RadioButton radioASCII;
        private GroupBox groupBox1;
        private RadioButton radioSaveAll;
        private RadioButton radioOnlyRealTimeFormulas;
        private GroupBox groupBox2;
        private Button btnInfo;

        #endregion Private data
        #region Construction and Destruction
        internal RTFormulasSaveConfigDialog(string actionName)
        {
            InitializeComponent();

            lblActionDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
            lblActionDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;

            // The caption is formatted from the action name that the caller passes in.
            Text = string.Format(Resources.IDS_CONFIGURE_SCRIPTACTION_CAPTION, actionName);
        }
        #endregion
        #region Implementation
        /// <summary>
        /// The setter sets both buttons explicitly. The getter reads only radioExcel, so any state
        /// in which it is unchecked reads as the text format.
        /// </summary>
        internal bool IsExcelFileType
        {
            get
            {
                return radioExcel.Checked;
            }
            set
            {
                radioExcel.Checked = value;
                radioASCII.Checked = !value;
            }
        }

        /// <summary>
        /// The mapping is radioOnlyRealTimeFormulas checked to OnlyFormulas, and otherwise
        /// FormulasAndPublishing. The setter uses the same mapping, so a value read back after being
        /// set is unchanged.
        /// </summary>
        internal enumRTFormulasFlag RTFormulasFlag
        {
            get
            {
                if (radioOnlyRealTimeFormulas.Checked)
                {
                    return enumRTFormulasFlag.OnlyFormulas;
                }
                return enumRTFormulasFlag.FormulasAndPublishing;
            }
            set
            {
                if (value == enumRTFormulasFlag.OnlyFormulas)
                {
                    radioOnlyRealTimeFormulas.Checked = true;
                    radioSaveAll.Checked = false;
                }
                else
                {
                    radioOnlyRealTimeFormulas.Checked = false;
                    radioSaveAll.Checked = true;
                }
            }
        }

        #endregion
        #region Event Handler

        private void btnSaveDialog_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                // Path.GetDirectoryName can throw for a path it cannot parse. If it does, the
                // empty catch skips the filter setup as well, but the save dialog still opens.
                try
                {
                    sfd.InitialDirectory = Path.GetDirectoryName(txtFilename.Text);

                    // The filter follows the radio button currently selected in this dialog, not
                    // the setting stored in the action.
                    if (radioExcel.Checked)
                    {
                        sfd.DefaultExt = "xlsx";
                        sfd.Filter = Resources.IDS_RTLoad_EXCELFilter;
                    }
                    else
                    {
                        sfd.DefaultExt = "txt";
                        sfd.Filter = Resources.IDS_RTLoad_ASCIIFilter;
                    }
                }
                catch
                {
                }

                if (sfd.ShowDialog(this) == DialogResult.OK)
                {
                    // Only OK changes the text box; no file is created here.
                    txtFilename.Text = sfd.FileName;
                }
            }
        }

        private void btnInfo_Click(object sender, EventArgs e)
        {
            // The help text is RTF loaded from resources. Any exception while showing it is
            // swallowed, so the configuration dialog stays open.
            var dialog = new RTFInfoForm();
            try
            {
                dialog.RTF = Resources.SavingLoadingRealTimeFormulas;
                dialog.Text = "Saving and Loading of Real Time Data";
                dialog.ShowDialog(this);
            }
            catch
            {
            }
        }
        #endregion
        #region Component Designer generated code		
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container, if one was created, before the base form cleans up.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RTFormulasSaveConfigDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtFilename = new System.Windows.Forms.TextBox();
            this.lblActionDescription = new Perception.Controls.Extended_Controls.BorderedLabel();
            this.btnSaveDialog = new System.Windows.Forms.Button();
            this.chkDoNotShow = new System.Windows.Forms.CheckBox();
            this.radioExcel = new System.Windows.Forms.RadioButton();
            this.radioASCII = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioSaveAll = new System.Windows.Forms.RadioButton();
            this.radioOnlyRealTimeFormulas = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnInfo = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtFilename
            // 
            resources.ApplyResources(this.txtFilename, "txtFilename");
            this.txtFilename.Name = "txtFilename";
            // 
            // lblActionDescription
            // 
            resources.ApplyResources(this.lblActionDescription, "lblActionDescription");
            this.lblActionDescription.BorderColor = System.Drawing.Color.Black;
            this.lblActionDescription.Name = "lblActionDescription";
            // 
            // btnSaveDialog
            // 
            resources.ApplyResources(this.btnSaveDialog, "btnSaveDialog");
            this.btnSaveDialog.Name = "btnSaveDialog";
            this.btnSaveDialog.UseVisualStyleBackColor = true;
            this.btnSaveDialog.Click += new System.EventHandler(this.btnSaveDialog_Click);
            // 
            // chkDoNotShow
            // 
            resources.ApplyResources(this.chkDoNotShow, "chkDoNotShow");
            this.chkDoNotShow.Name = "chkDoNotShow";
            this.chkDoNotShow.UseVisualStyleBackColor = true;
            // 
            // radioExcel
            // 
            resources.ApplyResources(this.radioExcel, "radioExcel");
            this.radioExcel.Checked = true;
            this.radioExcel.Name = "radioExcel";
            this.radioExcel.TabStop = true;
            this.radioExcel.UseVisualStyleBackColor = true;
            // 
            // radioASCII
            // 
            resources.ApplyResources(this.radioASCII, "radioASCII");
            this.radioASCII.Name = "radioASCII";
            this.radioASCII.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioSaveAll);
            this.groupBox1.Controls.Add(this.radioOnlyRealTimeFormulas);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // radioSaveAll
            // 
            resources.ApplyResources(this.radioSaveAll, "radioSaveAll");
            this.radioSaveAll.Name = "radioSaveAll";
            this.radioSaveAll.UseVisualStyleBackColor = true;
            // 
            // radioOnlyRealTimeFormulas
            // 
            resources.ApplyResources(this.radioOnlyRealTimeFormulas, "radioOnlyRealTimeFormulas");
            this.radioOnlyRealTimeFormulas.Checked = true;
            this.radioOnlyRealTimeFormulas.Name = "radioOnlyRealTimeFormulas";
            this.radioOnlyRealTimeFormulas.TabStop = true;
            this.radioOnlyRealTimeFormulas.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radioASCII);
            this.groupBox2.Controls.Add(this.radioExcel);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // btnInfo
            // 
            resources.ApplyResources(this.btnInfo, "btnInfo");
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.UseVisualStyleBackColor = true;
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // RTFormulasSaveConfigDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnInfo);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.chkDoNotShow);
            this.Controls.Add(this.btnSaveDialog);
            this.Controls.Add(this.lblActionDescription);
            this.Controls.Add(this.txtFilename);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RTFormulasSaveConfigDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
