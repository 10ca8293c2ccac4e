namespace Perception.Controls.Extended_Controls
{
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
}
