namespace Perception.Controls
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A menu item that can copy itself, so one set of menu items can be handed to several menus
    /// (a context menu and the program's dynamic menu). The copy takes text, image, state, tag
    /// and the Click handlers; sub-items are cloned as well.
    /// </summary>
    public class ClonableToolStripMenuItem : ToolStripMenuItem
    {

        private EventHandler m_Click;

        public ClonableToolStripMenuItem()
        {
        }

        public ClonableToolStripMenuItem(string text)
            : base(text)
        {
        }

        /// <summary>
        /// Click handlers are kept here as well, so that a clone can be given the same handlers.
        /// </summary>
        public new event EventHandler Click
        {
            add { m_Click += value; }
            remove { m_Click -= value; }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            m_Click?.Invoke(this, e);
        }

        public ClonableToolStripMenuItem Clone()
        {
            ClonableToolStripMenuItem clone = new ClonableToolStripMenuItem(Text);
            clone.Name = Name;
            clone.Image = Image;
            clone.ImageScaling = ImageScaling;
            clone.Enabled = Enabled;
            clone.Available = Available;
            clone.Checked = Checked;
            clone.CheckOnClick = CheckOnClick;
            clone.CheckState = CheckState;
            clone.ShortcutKeys = ShortcutKeys;
            clone.ShowShortcutKeys = ShowShortcutKeys;
            clone.ShortcutKeyDisplayString = ShortcutKeyDisplayString;
            clone.ToolTipText = ToolTipText;
            clone.Tag = Tag;
            clone.m_Click = m_Click;
            foreach (ToolStripItem item in DropDownItems)
            {
                if (item is ClonableToolStripMenuItem clonable)
                    clone.DropDownItems.Add(clonable.Clone());
                else if (item is ToolStripSeparator)
                    clone.DropDownItems.Add(new ToolStripSeparator());
            }
            return clone;
        }
    }
}
