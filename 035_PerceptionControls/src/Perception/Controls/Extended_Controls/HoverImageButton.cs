namespace Perception.Controls.Extended_Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A flat button that swaps image and text colour while the mouse is over it: HotImage and
    /// HotForeColor on hover, NormalImage and NormalForeColor otherwise.
    /// </summary>
    public class HoverImageButton : Button
    {
        private Image m_NormalImage;
        private Image m_HotImage;
        private Color m_NormalForeColor = SystemColors.ControlText;
        private Color m_HotForeColor = SystemColors.HotTrack;
        private bool m_Hot;

        public HoverImageButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
        }

        public Image NormalImage
        {
            get { return m_NormalImage; }
            set { m_NormalImage = value; ApplyState(); }
        }

        public Image HotImage
        {
            get { return m_HotImage; }
            set { m_HotImage = value; ApplyState(); }
        }

        public Color NormalForeColor
        {
            get { return m_NormalForeColor; }
            set { m_NormalForeColor = value; ApplyState(); }
        }

        public Color HotForeColor
        {
            get { return m_HotForeColor; }
            set { m_HotForeColor = value; ApplyState(); }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            m_Hot = true;
            ApplyState();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            m_Hot = false;
            ApplyState();
            base.OnMouseLeave(e);
        }

        private void ApplyState()
        {
            Image image = m_Hot && m_HotImage != null ? m_HotImage : m_NormalImage;
            if (image != null)
                Image = image;
            ForeColor = m_Hot ? m_HotForeColor : m_NormalForeColor;
        }
    }
}
