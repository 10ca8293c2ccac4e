using System.ComponentModel;

namespace Perception.Sheets.HPHV.Formulas
{
    partial class HPHVTabbedUserkeyContainer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designed Code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HPHVTabbedUserkeyContainer));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.userKeyContainer1 = new Perception.Sheets.HPHV.Formulas.UserKeyContainer();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.userKeyContainer2 = new Perception.Sheets.HPHV.Formulas.UserKeyContainer();
            this.tllDataStorage = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.userKeyContainer1);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            // 
            // userKeyContainer1
            // 
            resources.ApplyResources(this.userKeyContainer1, "userKeyContainer1");
            this.userKeyContainer1.GroupName = "SwitchgearGroup";
            this.userKeyContainer1.ID = 1;
            this.userKeyContainer1.Name = "userKeyContainer1";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.userKeyContainer2);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            // 
            // userKeyContainer2
            // 
            this.userKeyContainer2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.userKeyContainer2, "userKeyContainer2");
            this.userKeyContainer2.GroupName = "SwitchgearGroup";
            this.userKeyContainer2.ID = 2;
            this.userKeyContainer2.Name = "userKeyContainer2";
            // 
            // tllDataStorage
            // 
            resources.ApplyResources(this.tllDataStorage, "tllDataStorage");
            this.tllDataStorage.ForeColor = System.Drawing.Color.White;
            this.tllDataStorage.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(50)))), ((int)(((byte)(95)))));
            this.tllDataStorage.LineShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(137)))), ((int)(((byte)(201)))));
            this.tllDataStorage.Name = "tllDataStorage";
            // 
            // HPHVTabbedUserkeyContainer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tllDataStorage);
            this.Controls.Add(this.tabControl1);
            this.Name = "HPHVTabbedUserkeyContainer";
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private UserKeyContainer userKeyContainer1;
        private UserKeyContainer userKeyContainer2;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllDataStorage;
    }
}
