/*
 * Runs a search box with a popup list of hits. Typing or the arrow button calls ShowHits, which
 * asks the provider for hits, orders them, inserts category headers and lays the list over the
 * form just below the box. Keys and clicks move the selection, which is reported as
 * SelectedListObject. Choosing a hit closes the popup, shows its text through SetText and reports
 * the hit as SelectedObject. SetText sets m_SettingText, so text set in code never starts a
 * search.
 */
namespace Perception.Controls.Search
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Perception.Controls.Extended_Controls;
    using Perception.Controls.NavigatorTrees;

    /// <summary>
    /// A search box: what the user types is handed to the info provider, whose hits show in a
    /// list below the box (grouped by category, sorted when SortContent is set, hits marked OnTop
    /// first). Arrow keys move through the list and tell the provider (SelectedListObject);
    /// Enter or a click chooses a hit (SelectedObject) and shows its text. With ShowDropDown an
    /// arrow button lists every hit. A provider that is also an IDropInfoProvider takes what is
    /// dropped on the box.
    /// </summary>
    public class SearchControl : UserControl
    {
        private readonly CUEBannerTextBox m_TextBox = new CUEBannerTextBox();
        private readonly Button m_DropDownButton = new Button();
        /// <summary>
        /// While shown, the list lives in the form's controls rather than this control's, so it can
        /// reach past the control's bounds.
        /// </summary>
        private readonly ListBox m_List = new ListBox();
        private ISearchControlInfoProvider m_Provider;
        /// <summary>
        /// True while SetText changes the box, so TextBox_TextChanged starts no search.
        /// </summary>
        private bool m_SettingText;
        private char m_CategorySeperator = '\0';

        public SearchControl()
        {
            m_DropDownButton.Dock = DockStyle.Right;
            m_DropDownButton.Width = 20;
            m_DropDownButton.FlatStyle = FlatStyle.System;
            m_DropDownButton.Text = "\u25BE";
            m_DropDownButton.TabStop = false;
            // An empty query lists whatever the provider returns for it.
            m_DropDownButton.Click += (s, e) => ShowHits(string.Empty);

            m_TextBox.Dock = DockStyle.Fill;
            m_TextBox.TextChanged += TextBox_TextChanged;
            m_TextBox.KeyDown += TextBox_KeyDown;
            m_TextBox.DragEnter += TextBox_DragOver;
            m_TextBox.DragOver += TextBox_DragOver;
            m_TextBox.DragDrop += TextBox_DragDrop;

            m_List.BorderStyle = BorderStyle.None;
            m_List.IntegralHeight = false;
            m_List.DrawMode = DrawMode.OwnerDrawFixed;
            m_List.DrawItem += List_DrawItem;
            m_List.SelectedIndexChanged += List_SelectedIndexChanged;
            m_List.MouseClick += (s, e) => ChooseSelected();
            m_List.BorderStyle = BorderStyle.FixedSingle;
            m_List.Visible = false;
            m_List.TabStop = false;
            // Leaving the box closes the popup, except when focus went to the list itself, as it
            // does when the list is clicked.
            m_TextBox.LostFocus += (s, e) => { if (!m_List.Focused) ClosePopup(); };

            Controls.Add(m_TextBox);
            Controls.Add(m_DropDownButton);
            Height = m_TextBox.PreferredHeight;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ISearchControlInfoProvider SearchControlInfoProvider
        {
            get { return m_Provider; }
            set
            {
                m_Provider = value;
                // Drops are accepted only when the provider is also an IDropInfoProvider.
                m_TextBox.AllowDrop = value is IDropInfoProvider;
            }
        }

        /// <summary>
        /// The grey hint shown while the box is empty.
        /// </summary>
        public string SearchText
        {
            get { return m_TextBox.CUEBannerText; }
            set { m_TextBox.CUEBannerText = value; }
        }

        public bool ShowDropDown
        {
            get { return m_DropDownButton.Visible; }
            set { m_DropDownButton.Visible = value; }
        }

        public bool SortContent { get; set; }

        /// <summary>
        /// Splits a hit's category into levels, shown as a path ('\0': the category is shown as is).
        /// </summary>
        public char CategorySeperator
        {
            get { return m_CategorySeperator; }
            set { m_CategorySeperator = value; }
        }

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text
        {
            get { return m_TextBox.Text; }
            // Setting Text goes through SetText, so it never opens the popup.
            set { SetText(value); }
        }

        /// <summary>
        /// Shows the text without searching for it.
        /// </summary>
        public void SetText(string text)
        {
            m_SettingText = true;
            try
            {
                m_TextBox.Text = text ?? string.Empty;
                // The caret moves to the end so that typing continues after the text.
                m_TextBox.SelectionStart = m_TextBox.TextLength;
            }
            finally
            {
                m_SettingText = false;
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // The popup sits on the form, so it has to be hidden by hand when this control is
            // disabled or hidden.
            if (!Enabled)
                ClosePopup();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible)
                ClosePopup();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removed from the form and disposed here, because this control's own disposal
                // doesn't reach it.
                m_List.Parent?.Controls.Remove(m_List);
                m_List.Dispose();
            }
            base.Dispose(disposing);
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            // Only the user's typing searches; text set in code, or set while the box has no
            // focus, does not.
            if (!m_SettingText && m_TextBox.Focused)
                ShowHits(m_TextBox.Text);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Down:
                case Keys.Up:
                    if (!m_List.Visible)
                        ShowHits(m_TextBox.Text);
                    // The first arrow press opens the list and selects an entry at once.
                    MoveSelection(e.KeyCode == Keys.Down ? 1 : -1);
                    e.Handled = true;
                    break;
                case Keys.Enter:
                    if (m_List.Visible)
                        ChooseSelected();
                    // SuppressKeyPress keeps the Enter key from reaching the text box.
                    e.Handled = e.SuppressKeyPress = true;
                    break;
                case Keys.Escape:
                    ClosePopup();
                    e.Handled = true;
                    break;
            }
        }

        private void ShowHits(string query)
        {
            if (m_Provider == null)
                return;
            // A null result counts as no hits; null hits are dropped in the next step.
            List<ISearchControlResultObject> hits = m_Provider.GetObjects(query ?? string.Empty) ?? new List<ISearchControlResultObject>();
            IEnumerable<ISearchControlResultObject> ordered = hits.Where(h => h != null);
            // OnTop hits come first. With SortContent the rest are then sorted by category and
            // text, ignoring case; otherwise the provider's order is kept within each group,
            // because OrderBy is stable.
            if (SortContent)
                ordered = ordered.OrderBy(h => h.OnTop ? 0 : 1).ThenBy(h => h.Category ?? string.Empty, StringComparer.CurrentCultureIgnoreCase).ThenBy(h => h.ToString(), StringComparer.CurrentCultureIgnoreCase);
            else
                ordered = ordered.OrderBy(h => h.OnTop ? 0 : 1);

            m_List.BeginUpdate();
            m_List.Items.Clear();
            string category = null;
            foreach (ISearchControlResultObject hit in ordered)
            {
                // OnTop hits count as having no category, so they get no header.
                string hitCategory = hit.OnTop ? string.Empty : hit.Category ?? string.Empty;
                // A header goes in whenever the category changes, so unsorted hits with categories
                // A, B, A get three headers, while sorted ones get two.
                if (hitCategory.Length > 0 && hitCategory != category)
                    m_List.Items.Add(new CategoryHeader(FormatCategory(hitCategory)));
                category = hitCategory;
                m_List.Items.Add(hit);
            }
            m_List.EndUpdate();

            Form form = FindForm();
            // No hits, or no form to lay the list on, closes the popup.
            if (m_List.Items.Count == 0 || form == null)
            {
                ClosePopup();
                return;
            }
            // The list is laid over the form, below the box, so it may reach past this control.
            if (m_List.Parent != form)
                form.Controls.Add(m_List);
            m_List.ItemHeight = Font.Height + 2;
            // The list is at least 120 wide and at most 12 rows high: 20 entries with a 13-pixel
            // font give rows of 15 and a height of 12 * 15 + 4 = 184.
            m_List.Size = new Size(Math.Max(Width, 120), Math.Min(12, m_List.Items.Count) * m_List.ItemHeight + 4);
            // Screen coordinates translate the point just under this control into the form's
            // coordinates.
            m_List.Location = form.PointToClient(PointToScreen(new Point(0, Height)));
            m_List.Visible = true;
            m_List.BringToFront();
            // Focus stays in the box so the user can keep typing.
            m_TextBox.Focus();
        }

        private void ClosePopup()
        {
            m_List.Visible = false;
        }

        private string FormatCategory(string category)
        {
            if (m_CategorySeperator == '\0')
                return category;
            // With '/' as the separator, "Tools//Video" shows as "Tools > Video", because empty
            // pieces are dropped.
            return string.Join(" > ", category.Split(new[] { m_CategorySeperator }, StringSplitOptions.RemoveEmptyEntries));
        }

        private void MoveSelection(int step)
        {
            int index = m_List.SelectedIndex;
            for (int i = 0; i < m_List.Items.Count; i++)
            {
                // Steps with wrap-around and skips headers; the loop goes at most once around the
                // list. With 5 entries, Down from index 4 goes to index 0.
                index = (index + step + m_List.Items.Count) % m_List.Items.Count;
                if (m_List.Items[index] is ISearchControlResultObject)
                {
                    m_List.SelectedIndex = index;
                    return;
                }
            }
        }

        private void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reports each hit the selection passes over, without choosing it.
            if (m_Provider != null && m_List.SelectedItem is ISearchControlResultObject hit)
                m_Provider.SelectedListObject = hit;
        }

        private void ChooseSelected()
        {
            if (!(m_List.SelectedItem is ISearchControlResultObject hit))
                return;
            // Closed before SetText and the provider call, so the popup is already gone when the
            // provider reacts.
            ClosePopup();
            SetText(hit.ToString());
            if (m_Provider != null)
                m_Provider.SelectedObject = hit;
        }

        private void List_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;
            object item = m_List.Items[e.Index];
            bool header = item is CategoryHeader;
            e.DrawBackground();
            // Only headers get a bold font, which is disposed after drawing; other items use the
            // list's font.
            using (Font font = header ? new Font(e.Font, FontStyle.Bold) : null)
            {
                Rectangle bounds = e.Bounds;
                // Hits under a header are indented by 8 pixels; headers and OnTop hits start at
                // the left edge.
                if (!header && !(item is ISearchControlResultObject hit && hit.OnTop))
                    bounds.X += 8;
                TextRenderer.DrawText(e.Graphics, item.ToString(), font ?? e.Font, bounds, header ? SystemColors.GrayText : e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
            }
        }

        private void TextBox_DragOver(object sender, DragEventArgs e)
        {
            IDropInfoProvider drop = m_Provider as IDropInfoProvider;
            // Both drag enter and drag over set the effect, so it is checked again as the pointer
            // moves.
            e.Effect = drop != null && drop.DropAllowed(e) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void TextBox_DragDrop(object sender, DragEventArgs e)
        {
            IDropInfoProvider drop = m_Provider as IDropInfoProvider;
            // DropAllowed is asked again at the moment of the drop.
            if (drop != null && drop.DropAllowed(e))
                drop.HandleDrop(e);
        }

        private sealed class CategoryHeader
        {
            private readonly string m_Text;

            internal CategoryHeader(string text)
            {
                m_Text = text;
            }

            public override string ToString()
            {
                return m_Text;
            }
        }
    }
}
