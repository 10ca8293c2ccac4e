/*
 * Settings page that wraps one TableSetup editor for the default row count, column count and row
 * heading of new tables. The constructor fills the editor from the user settings, and the Setting_
 * properties let the TableSetup settings wrapper read and overwrite those three values without
 * touching storage.
 */
namespace Perception.Settings.Table.Controls
{
    using Perception.Components.Dialog.SetupForms;
    using Perception.Properties;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class TableSetupControl : UserControl
    {
        private IContainer components;
        private Perception.Components.Dialog.SetupForms.TableSetup tableSetup1;

        public TableSetupControl()
        {
            this.InitializeComponent();
            this.Scale(this.AutoScaleFactor);
            // Runs after InitializeComponent, so the stored values replace the designer's initial
            // counts and heading.
            this.SetInitialSettings();
        }

        internal void SetInitialSettings()
        {
            this.tableSetup1.RowCount = Settings.Default.UserTableDefaultRowCount;
            this.tableSetup1.ColumnCount = Settings.Default.UserTableDefaultColumnCount;
            // The stored heading is an int, cast directly to RowHeadingSelection.
            this.tableSetup1.RowHeading = (RowHeadingSelection) Settings.Default.UserTableDefaultRowHeading;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TableSetupControl));
            this.tableSetup1 = new Perception.Components.Dialog.SetupForms.TableSetup();
            base.SuspendLayout();
            this.tableSetup1.ColumnCount = 100;
            resources.ApplyResources(this.tableSetup1, "tableSetup1");
            this.tableSetup1.Name = "tableSetup1";
            this.tableSetup1.RowCount = 0x3e8;
            this.tableSetup1.RowHeading = RowHeadingSelection.Off;
            this.AutoScaleMode = AutoScaleMode.None;
            base.Controls.Add(this.tableSetup1);
            base.Name = "TableSetupControl";
            resources.ApplyResources(this, "$this");
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Pass-through to the editor; a change reaches settings only when TableSetup.Apply copies
        /// it.
        /// </summary>
        internal int Setting_ColumnCount
        {
            get
            {
                return this.tableSetup1.ColumnCount;
            }
            set
            {
                this.tableSetup1.ColumnCount = value;
            }
        }

        internal int Setting_RowCount
        {
            get
            {
                return this.tableSetup1.RowCount;
            }
            set
            {
                this.tableSetup1.RowCount = value;
            }
        }

        internal RowHeadingSelection Setting_RowHeading
        {
            get
            {
                return this.tableSetup1.RowHeading;
            }
            set
            {
                this.tableSetup1.RowHeading = value;
            }
        }
    }
}
