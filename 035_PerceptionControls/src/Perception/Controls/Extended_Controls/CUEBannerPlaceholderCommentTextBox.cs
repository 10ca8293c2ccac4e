namespace Perception.Controls.Extended_Controls
{
    using System.Windows.Forms;

    /// <summary>
    /// A placeholder comment box that shows a grey hint while it is empty and has no focus.
    /// </summary>
    public class CUEBannerPlaceholderCommentTextBox : PlaceholderCommentTextBox
    {
        private readonly Label m_Banner;

        public CUEBannerPlaceholderCommentTextBox()
        {
            m_Banner = CueBanner.Create(this);
            m_Banner.TextAlign = System.Drawing.ContentAlignment.TopLeft;
        }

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
