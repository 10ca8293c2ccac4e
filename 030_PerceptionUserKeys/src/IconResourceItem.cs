/*
 * Wraps an Icon taken from a resource so it can be listed, drawn and exported. The constructor
 * measures the icon once by saving it to a memory stream. Draw prints that size next to the icon,
 * and Save asks the user for a file through a dialog.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Perception.UserKeys
{
    public class IconResourceItem : ResourceItem
    {
        /// <summary>
        /// Byte size of the icon as written by Icon.Save, measured once in the constructor; stays 0
        /// when Value is not an Icon.
        /// </summary>
        private int m_nLength;

        public override ResourceType ResourceType {
            get {
                return ResourceType.Icon;
            }
        }

        public Icon Icon {
            get {
                return Value as Icon;
            }
        }

        public int Height {
            get {
                if (Icon != null) {
                    return Icon.Height;
                }

                return 0;
            }
        }

        public int Width {
            get {
                if (Icon != null) {
                    return Icon.Width;
                }

                return 0;
            }
        }

        public override int BoundHeight {
            get {
                return Height;
            }
        }

        /// <summary>
        /// Size in kilobytes for display, e.g. 2238 bytes gives 2238 / 1024 = 2.19, which Draw
        /// prints as "2.19 K".
        /// </summary>
        public double Length {
            get {
                return (double)m_nLength / 1024;
            }
        }

        public IconResourceItem(string name, object value) : base(name, value) {
            if (Icon != null) {
                using (MemoryStream ms = new MemoryStream())
                {
                    Icon.Save(ms);
                    m_nLength = System.Convert.ToInt32(ms.Length);
                }
            }
        }

        /// <summary>
        /// Does nothing for a non-icon value or when the dialog is cancelled; FileMode.Create
        /// overwrites an existing file of the chosen name.
        /// </summary>
        public override void Save() {
            if (Icon == null) {
                return;
            }

            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.FileName = Name + ".ico";
                saveFileDialog.Filter = "Icon Files |*.ico";
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    using (FileStream fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write))
                    {
                        Icon.Save(fileStream);
                        fileStream.Flush();
                    }
                }
            }
        }

        public override void Draw(Graphics graphics, System.Drawing.Font font, Rectangle bound) {
            Rectangle rectIcon = new Rectangle(bound.X, bound.Y, Width, Height);
            // The text starts one pixel right of the icon, which is drawn at its own size rather
            // than scaled to the bound.
            Rectangle rectName = new Rectangle(bound.X + Width + 1, bound.Y, bound.Width - Width, bound.Height);
            graphics.DrawIcon(Icon, rectIcon);
            graphics.DrawString(Length.ToString("0.00") + " K", font, Brushes.Black, rectName);
        }
    }
}
