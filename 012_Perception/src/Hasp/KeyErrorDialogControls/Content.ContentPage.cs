/*
 * Fits a message block to its wrapped text and shows or hides the link row below it. Setting the
 * text or the maximum width measures the label before and after the change and adds the difference
 * to the control's own height. SetWidth caps the width first, so the label wraps within it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Hasp.KeyErrorDialogControls
{
    internal partial class Content : UserControl
    {
        /// <summary>
        /// Holds the link panel's height while an empty URL collapses it to zero, so that a later
        /// non-empty URL can restore it.
        /// </summary>
        private int m_iUrlPanelHeight;

        public string MessageText
        {
            get
            {
                return lblText.Text;
            }
            set
            {
                int height = lblText.Height;

                lblText.Text = value;

                // If the label grows from 20 to 52 pixels, the control grows by 32.
                Height += lblText.Height - height;
            }
        }

        public string URL
        {
            get
            {
                return lnkLabel.Text;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    pnlURL.Visible = false;
                    m_iUrlPanelHeight = pnlURL.Height;
                    pnlURL.Height = 0;
                }
                else
                {
                    // The constructor's null URL saves the designer height here.
                    if (pnlURL.Height == 0 && m_iUrlPanelHeight > 0)
                    {
                        pnlURL.Height = m_iUrlPanelHeight;
                    }
                    lnkLabel.Text = value;
                    pnlURL.Visible = true;
                }
            }
        }

        public void SetWidth(int width)
        {
            MaximumSize = new Size(width, Int32.MaxValue);
            Width = width;
        }

        public override Size MaximumSize
        {
            get
            {
                return base.MaximumSize;
            }
            set
            {
                base.MaximumSize = value;

                int height = lblText.Height;
                // A width of zero means no limit, so the label is left as it is.
                if (base.MaximumSize.Width > 0)
                    lblText.MaximumSize = new Size(base.MaximumSize.Width, Int32.MaxValue);
                Height += lblText.Height - height;
            }
        }


        public Content()
        {
            InitializeComponent();
            URL = null;
        }
    }
}
