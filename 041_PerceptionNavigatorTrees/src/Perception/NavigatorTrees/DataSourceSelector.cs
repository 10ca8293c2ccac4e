namespace Perception.NavigatorTrees
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using DataSrcManager;
    using Perception.Controls.Extended_Controls;

    /// <summary>
    /// A box for the name of a data source of the data pool, or a fixed value. While the user types, a list
    /// under the box offers the pool's data sources (of the types Filter lets through) whose names contain
    /// the text; the button opens the list of all of them. Picking a name, Enter, or leaving the box after a
    /// change raises DataSourceSelected. With BlockSearchResultListOnNumericalInput a number typed in opens
    /// no list: it is a value, not a name. The list lies on the selector's form, below the box (above it
    /// where the form has no room below).
    /// </summary>
    public class DataSourceSelector : UserControl
    {
        private readonly CUEBannerTextBox m_Text = new CUEBannerTextBox();
        private readonly Button m_Button = new Button();
        private readonly ListBox m_List = new ListBox();
        private bool m_Setting;
        private bool m_Changed;

        public DataSourceSelector()
        {
            m_Button.Dock = DockStyle.Right;
            m_Button.Width = 20;
            m_Button.Paint += Button_Paint;
            m_Button.TabStop = false;
            m_Button.Click += Button_Click;

            m_Text.Dock = DockStyle.Fill;
            m_Text.TextChanged += Text_TextChanged;
            m_Text.KeyDown += Text_KeyDown;
            m_Text.Leave += Text_Leave;

            m_List.IntegralHeight = false;
            m_List.Visible = false;
            m_List.TabStop = false;
            m_List.MouseClick += (s, e) => Pick();
            m_List.KeyDown += List_KeyDown;
            m_List.Leave += Text_Leave;

            Controls.Add(m_Text);
            Controls.Add(m_Button);
            Size = new Size(200, m_Text.PreferredHeight);
        }

        /// <summary>Raised when the user picked or entered a data source name or value.</summary>
        public event EventHandler DataSourceSelected;

        /// <summary>The data source name or value in the box.</summary>
        [DefaultValue("")]
        public string DataSourceName
        {
            get { return m_Text.Text.Trim(); }
            set
            {
                m_Setting = true;
                try
                {
                    m_Text.Text = value ?? string.Empty;
                }
                finally
                {
                    m_Setting = false;
                }
                m_Changed = false;
            }
        }

        /// <summary>The hint shown while the box is empty.</summary>
        [DefaultValue("")]
        public string CUEBannerText
        {
            get { return m_Text.CUEBannerText; }
            set { m_Text.CUEBannerText = value; }
        }

        /// <summary>The kinds of pool entries offered; Invalid (nothing set) offers all.</summary>
        [DefaultValue(PoolEntryType.Invalid)]
        public PoolEntryType Filter { get; set; }

        /// <summary>When set, a number in the box opens no list.</summary>
        [DefaultValue(false)]
        public bool BlockSearchResultListOnNumericalInput { get; set; }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (!Enabled)
            {
                CloseList();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_List.Parent?.Controls.Remove(m_List);
                m_List.Dispose();
            }
            base.Dispose(disposing);
        }

        private static bool IsNumber(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value)
                || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>The pool's data source names of the filtered kinds that contain the text.</summary>
        private string[] Matches(string text)
        {
            Array names;
            new DataManagerClass().PoolEntries.GetNames("*", Filter, out names);
            return names.Cast<string>()
                .Where(n => text.Length == 0 || n.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(n => n, StringComparer.OrdinalIgnoreCase)
                .ToArray();
        }

        private bool ListVisible
        {
            get { return m_List.Visible; }
        }

        private void CloseList()
        {
            m_List.Visible = false;
        }

        private void ShowList(string text)
        {
            string[] matches = Matches(text);
            Form form = FindForm();
            if (matches.Length == 0 || !Enabled || form == null || Parent == null)
            {
                CloseList();
                return;
            }
            if (m_List.Parent != form)
            {
                form.Controls.Add(m_List);
            }
            m_List.Font = Font;
            m_List.BeginUpdate();
            m_List.Items.Clear();
            m_List.Items.AddRange(matches);
            m_List.EndUpdate();
            int height = Math.Min(matches.Length, 10) * m_List.ItemHeight + 4;
            Point location = form.PointToClient(Parent.PointToScreen(Location));
            int top = location.Y + Height + height <= form.ClientSize.Height || location.Y < height ? location.Y + Height : location.Y - height;
            m_List.Bounds = new Rectangle(location.X, top, Width, height);
            m_List.Visible = true;
            m_List.BringToFront();
        }

        private void Pick()
        {
            if (m_List.SelectedItem == null)
            {
                return;
            }
            DataSourceName = (string)m_List.SelectedItem;
            CloseList();
            m_Text.Focus();
            m_Text.SelectionStart = m_Text.TextLength;
            DataSourceSelected?.Invoke(this, EventArgs.Empty);
        }

        private void Commit()
        {
            CloseList();
            if (m_Changed)
            {
                m_Changed = false;
                DataSourceSelected?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Button_Click(object sender, EventArgs e)
        {
            if (ListVisible)
            {
                CloseList();
                return;
            }
            ShowList(string.Empty);
            m_Text.Focus();
        }

        /// <summary>Draws the button's down arrow (a text would not fit the box's height).</summary>
        private void Button_Paint(object sender, PaintEventArgs e)
        {
            int x = m_Button.Width / 2;
            int y = m_Button.Height / 2 - 1;
            Brush brush = m_Button.Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText;
            e.Graphics.FillPolygon(brush, new[] { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 2) });
        }

        private void Text_TextChanged(object sender, EventArgs e)
        {
            if (m_Setting)
            {
                return;
            }
            m_Changed = true;
            string text = m_Text.Text.Trim();
            if (text.Length == 0 || (BlockSearchResultListOnNumericalInput && IsNumber(text)))
            {
                CloseList();
                return;
            }
            ShowList(text);
        }

        private void Text_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Down:
                    if (ListVisible && m_List.Items.Count > 0)
                    {
                        m_List.SelectedIndex = Math.Min(m_List.SelectedIndex + 1, m_List.Items.Count - 1);
                        e.Handled = true;
                    }
                    break;
                case Keys.Up:
                    if (ListVisible && m_List.SelectedIndex > 0)
                    {
                        m_List.SelectedIndex--;
                        e.Handled = true;
                    }
                    break;
                case Keys.Enter:
                    if (ListVisible && m_List.SelectedItem != null)
                    {
                        Pick();
                    }
                    else
                    {
                        Commit();
                    }
                    e.Handled = e.SuppressKeyPress = true;
                    break;
                case Keys.Escape:
                    CloseList();
                    break;
            }
        }

        private void List_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                Pick();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                CloseList();
                m_Text.Focus();
            }
        }

        /// <summary>The box or the list lost the focus: unless it went from one to the other, the entry is done.</summary>
        private void Text_Leave(object sender, EventArgs e)
        {
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }
            BeginInvoke(new MethodInvoker(delegate
            {
                if (!m_List.Focused && !m_Text.Focused)
                {
                    Commit();
                }
            }));
        }
    }
}
