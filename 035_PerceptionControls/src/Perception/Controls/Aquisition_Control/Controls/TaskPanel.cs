/*
 * Base panel for the acquisition controls: a clickable caption docked at the top and a Content
 * panel filling the rest, where subclasses add their controls. Collapsing remembers the current
 * height and shrinks the panel to the caption; expanding restores a height. The caption text is
 * rebuilt whenever Text or Collapsed changes, prefixed by a glyph that differs between the two
 * states.
 */
namespace Perception.Controls.Aquisition_Control.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Perception.Controls.Extended_Controls;

    /// <summary>
    /// A panel of a task pane: a caption line with a fold glyph, and the content below it, which
    /// a click on the caption (or Collapsed) folds away.
    /// </summary>
    public class TaskPanel : UserControl
    {
        private readonly TransparentLinedLabel m_Caption = new TransparentLinedLabel();
        private int m_ExpandedHeight;
        private bool m_Collapsed;

        public TaskPanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            m_Caption.Dock = DockStyle.Top;
            m_Caption.Height = 20;
            m_Caption.Cursor = Cursors.Hand;
            m_Caption.Click += (s, e) => Collapsed = !Collapsed;
            Content = new Panel { Dock = DockStyle.Fill, BackColor = Color.Transparent };
            Controls.Add(Content);
            Controls.Add(m_Caption);
            UpdateCaption();
        }

        /// <summary>
        /// The panel's content goes here.
        /// </summary>
        protected Panel Content { get; }

        public bool Collapsed
        {
            get { return m_Collapsed; }
            set
            {
                if (m_Collapsed == value)
                    return;
                // The height is remembered only on collapse, so changes to Height while collapsed
                // are not what expanding restores.
                if (value)
                    m_ExpandedHeight = Height;
                m_Collapsed = value;
                Content.Visible = !value;
                // Expanding takes the larger of the remembered height and the caption plus the
                // content's preferred height. For example, remembered 70, caption 20 and content
                // 40 gives 70.
                Height = value ? m_Caption.Height : Math.Max(m_ExpandedHeight, m_Caption.Height + Content.PreferredSize.Height);
                UpdateCaption();
            }
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                UpdateCaption();
            }
        }

        private void UpdateCaption()
        {
            m_Caption.Text = (m_Collapsed ? "\u25B8 " : "\u25BE ") + Text;
        }
    }
}
