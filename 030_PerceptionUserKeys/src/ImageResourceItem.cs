/*
 * Wraps an Image from a resource, either standalone or one entry of an image list, for listing,
 * drawing and PNG export. Its displayed size is the byte length of a PNG encoding made in the
 * constructor, whatever format the image came from.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Perception.UserKeys
{
    public class ImageResourceItem : ResourceItem
    {
        /// <summary>
        /// Byte count of the PNG encoding, measured once at construction.
        /// </summary>
        private int m_nLength;

        public override ResourceType ResourceType {
            get {
                return ResourceType.Image;
            }
        }

        public Image Image {
            get {
                return Value as Image;
            }
        }

        public int Width {
            get {
                if (Image != null) {
                    return Image.Width;
                }

                return 0;
            }
        }

        public int Height {
            get {
                if (Image != null) {
                    return Image.Height;
                }

                return 0;
            }
        }

        /// <summary>
        /// Position of the image within its source image list, or -1 when the image was a
        /// standalone resource.
        /// </summary>
        public int Index {
            get;
            set;
        }

        public override int BoundHeight {
            get {
                return Height;
            }
        }

        public double Length {
            get {
                return (double)m_nLength / 1024;
            }
        }

        public ImageResourceItem(string name, object value, int index) : base(name, value) {
            Index = index;
            // Requires Value to be an Image; the size is taken from a PNG encoding so list images
            // and file images are measured the same way.
            using (MemoryStream ms = new MemoryStream())
            {
                Image.Save(ms, ImageFormat.Png);
                m_nLength = System.Convert.ToInt32(ms.Length);
            }
        }

        /// <summary>
        /// Writes PNG whatever the original format; the dialog has no default file name, and
        /// cancelling writes nothing.
        /// </summary>
        public override void Save() {
            if (Image == null) {
                return;
            }

            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Filter = "Png Files|*.png";
                if (saveFileDialog.ShowDialog() == DialogResult.OK) {
                    Image.Save(saveFileDialog.FileName, ImageFormat.Png);
                }
            }
        }

        public override void Draw(Graphics graphics, System.Drawing.Font font, Rectangle bound) {
            Rectangle rectImage = new Rectangle(bound.X, bound.Y, Width, Height);
            // The size text sits one pixel right of the unscaled image and takes the remaining
            // width of the bound.
            Rectangle rectName = new Rectangle(bound.X + Width + 1, bound.Y, bound.Width - Width, bound.Height);
            graphics.DrawImage(Image, rectImage);
            graphics.DrawString(Length.ToString("0.00") + " K", font, Brushes.Black, rectName);
        }
    }
}
