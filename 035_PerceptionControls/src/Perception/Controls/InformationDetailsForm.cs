/*
 * Builds a headerless two-column list and refills it from the given delegate once on construction,
 * then on every one-second tick. Callers keep the form that ShowOrActivate returns and pass it
 * back next time, so each caller reuses one window until it is closed and disposed.
 */
namespace Perception.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A small window listing the values behind a status panel (name and value a line), read
    /// anew every second while it is open.
    /// </summary>
    internal class InformationDetailsForm : Form
    {
        private readonly ListView m_List = new ListView();
        private readonly Timer m_Timer = new Timer();
        /// <summary>
        /// Called on the UI thread for every refill; its result is enumerated directly, so it must
        /// not be null.
        /// </summary>
        private readonly Func<IList<KeyValuePair<string, string>>> m_Values;

        internal InformationDetailsForm(string title, Func<IList<KeyValuePair<string, string>>> values)
        {
            m_Values = values;
            Text = title;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(420, 260);
            m_List.Dock = DockStyle.Fill;
            m_List.View = View.Details;
            m_List.Columns.Add(string.Empty, 200);
            m_List.Columns.Add(string.Empty, 180);
            m_List.HeaderStyle = ColumnHeaderStyle.None;
            Controls.Add(m_List);
            m_Timer.Interval = 1000;
            // A Windows Forms timer ticks on the UI thread, so Fill may touch the list directly.
            m_Timer.Tick += (s, e) => Fill();
            m_Timer.Start();
            Fill();
        }

        /// <summary>
        /// Shows the form near the owner, or brings it to the front when it is open already.
        /// </summary>
        internal static InformationDetailsForm ShowOrActivate(InformationDetailsForm form, string title, Func<IList<KeyValuePair<string, string>>> values, Control owner)
        {
            // A closed non-modal form is disposed, so a new one replaces it.
            if (form == null || form.IsDisposed)
            {
                form = new InformationDetailsForm(title, values);
                form.Show(owner?.FindForm());
            }
            else
            {
                form.Activate();
            }
            return form;
        }

        protected override void Dispose(bool disposing)
        {
            // Stops the ticks so that Fill is not called on a disposed list.
            if (disposing)
                m_Timer.Dispose();
            base.Dispose(disposing);
        }

        private void Fill()
        {
            // BeginUpdate holds back repainting until all rows are added again.
            m_List.BeginUpdate();
            m_List.Items.Clear();
            foreach (KeyValuePair<string, string> value in m_Values())
                m_List.Items.Add(new ListViewItem(new[] { value.Key, value.Value }));
            m_List.EndUpdate();
        }
    }
}
