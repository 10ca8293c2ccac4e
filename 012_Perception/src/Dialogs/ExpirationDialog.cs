/*
 * Shows how many days the licence has left and offers a reminder choice in a fixed, centred dialog
 * with a single OK button. Callers set DaysLeft before showing it and read DaysReminder after it
 * closes. The label text follows DaysLeft, and the combo's items are built from the same day table
 * that DaysReminder reads back.
 */
using System.Drawing;
using System.Windows.Forms;
using Perception.DXperience;

namespace Perception.Dialogs
{
    /// <summary>
    /// Tells how many days the licence has left (DaysLeft; 0 when it has expired) and asks when to
    /// remind again (DaysReminder, in days from today).
    /// </summary>
    internal class ExpirationDialog : PerceptionForm
    {
        /// <summary>
        /// Days offered for the next reminder. Item i of the combo box stands for entry i, so the
        /// order here is the order shown.
        /// </summary>
        private static readonly int[] s_ReminderDays = { 1, 7, 14, 30 };
        private readonly Label m_lblMessage = new Label { Location = new Point(16, 16), Size = new Size(340, 40) };
        private readonly ComboBox m_cmbReminder = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(150, 64), Width = 100 };
        private int m_nDaysLeft;

        public ExpirationDialog()
        {
            Text = Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(372, 136);
            foreach (int days in s_ReminderDays)
            {
                m_cmbReminder.Items.Add(days == 1 ? "Tomorrow" : "In " + days + " days");
            }
            // A drop-down list can't be cleared by the user, so this preset keeps DaysReminder's
            // index valid.
            m_cmbReminder.SelectedIndex = 0;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(280, 100) };
            Controls.AddRange(new Control[] { m_lblMessage, new Label { Text = "Remind me:", Location = new Point(16, 67), AutoSize = true }, m_cmbReminder, ok });
            AcceptButton = ok;
            DaysLeft = 0;
        }

        public int DaysLeft
        {
            get { return m_nDaysLeft; }
            set
            {
                m_nDaysLeft = value;
                // Zero or a negative value reads as expired; 5 gives "Your licence expires in 5
                // days.".
                m_lblMessage.Text = value <= 0 ? "Your licence has expired." : string.Format("Your licence expires in {0} days.", value);
            }
        }

        public int DaysReminder
        {
            // Maps the chosen item back through the table: item 2 ("In 14 days") returns 14.
            get { return s_ReminderDays[m_cmbReminder.SelectedIndex]; }
        }
    }
}
