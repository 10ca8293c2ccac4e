/*
 * Shows a sheet name for editing and, when focus leaves the edited box, refuses a changed name
 * that the program's sheet manager says is not unique. Escape cancels and closes the dialog.
 */
using System.Windows.Forms;

namespace Perception.Dialogs
{
    /// <summary>
    /// Dialog to enter a new sheet name.
    /// </summary>
    internal partial class RenameSheetDialog : Perception.DXperience.PerceptionForm
    {
        /// <summary>
        /// The starting name; leaving it unchanged is always accepted.
        /// </summary>
        string m_strOriginalSheetName = string.Empty;

        public RenameSheetDialog(string sheetName)
        {
            InitializeComponent();

            SheetName = sheetName;
        }

        /// <summary>The new sheet name.</summary>
        public string SheetName
        {
            get { return edtSheetName.Text; }
            private set
            {
                m_strOriginalSheetName = value;
                edtSheetName.Text = value;
            }
        }

        private void edtSheetName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// When there is no program or no sheet manager, any name counts as unique.
        /// </summary>
        private bool IsUniqueSheetName(string Name)
        {
           var program = Common.ProgramProvider.Program;
            if (program == null) return true;

            ISheetManager sheetManager = program.SheetManager;
            if (sheetManager == null) return true;

            return sheetManager.IsUniqueName(Name);
        }

        private void edtSheetName_Validating_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The check is skipped when the text still equals the original name, so it is not
            // rejected as a duplicate of itself.
            if (edtSheetName.Text != m_strOriginalSheetName)
            {
                if (!IsUniqueSheetName(edtSheetName.Text))
                {
                    MessageBox.Show(Perception.Properties.Resources.IncorrectSheetName,
                    Application.ProductName);
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Escape sets Cancel and closes through BeginInvoke, so the close runs after this key
        /// handling returns.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((keyData & Keys.KeyCode) == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
                this.BeginInvoke((MethodInvoker)this.Close);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
    }
}
