namespace Perception.Controls.Extended_Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A text box that shows a grey hint (the cue banner) while it is empty and has no focus.
    /// The hint is a label laid over the text area; clicking it focuses the box.
    /// </summary>
    public class CUEBannerTextBox : TextBox
    {
        private readonly Label m_Banner;

        public CUEBannerTextBox()
        {
            m_Banner = CueBanner.Create(this);
        }

        /// <summary>
        /// The hint shown while the box is empty.
        /// </summary>
        public string CUEBannerText
        {
            get { return m_Banner.Text; }
            set
            {
                m_Banner.Text = value ?? string.Empty;
                CueBanner.Update(this, m_Banner);
            }
        }
    }

    /// <summary>
    /// The hint label shared by the cue-banner text boxes.
    /// </summary>
    internal static class CueBanner
    {
        internal static Label Create(TextBox owner)
        {
            Label banner = new Label();
            banner.AutoSize = false;
            banner.Dock = DockStyle.Fill;
            banner.ForeColor = SystemColors.GrayText;
            banner.BackColor = SystemColors.Window;
            banner.UseMnemonic = false;
            banner.TextAlign = ContentAlignment.MiddleLeft;
            banner.Click += (s, e) => owner.Focus();
            banner.Visible = false;
            owner.Controls.Add(banner);
            EventHandler update = (s, e) => Update(owner, banner);
            owner.TextChanged += update;
            owner.GotFocus += update;
            owner.LostFocus += update;
            owner.EnabledChanged += update;
            owner.FontChanged += update;
            return banner;
        }

        internal static void Update(TextBox owner, Label banner)
        {
            banner.Font = owner.Font;
            banner.Visible = owner.TextLength == 0 && !owner.Focused && banner.Text.Length > 0;
        }
    }
}
