/*
 * Stateless helpers that the imaged button controls call to paint and to size captions. Paint
 * layers the background, the overlay and the caption in that order. ImageRoom and TextRoom place
 * the overlay and the caption by cutting the client rectangle with the same padding.
 * LargestFittingSize steps a font down, testing it through Fits, and ApplyLinkedSize gives a group
 * of controls one common size.
 */
namespace Perception.Controls.Extended_Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Perception.EngineCommon.WarningDialogs;

    /// <summary>
    /// Draws the imaged buttons: the state's button image stretched over the control, the overlay
    /// image centred in the room ImagePadding leaves, the caption in the bottom padding (or over
    /// the whole button when there is none). Also sizes the caption font to fit.
    /// </summary>
    internal static class ImagedButtonPainter
    {
        /// <summary>
        /// Floor of the font search, in points; LargestFittingSize returns no less, even when the
        /// control font is smaller.
        /// </summary>
        private const float c_MinFontSize = 6f;

        internal static void Paint(Graphics g, Control control, Image background, Image overlay, Padding imagePadding, Color foreColor, Font font)
        {
            Rectangle client = control.ClientRectangle;
            // Without a background image the system button face is drawn instead, inactive when
            // the control is disabled.
            if (background != null)
                g.DrawImage(background, client);
            else
                ControlPaint.DrawButton(g, client, control.Enabled ? ButtonState.Normal : ButtonState.Inactive);

            Rectangle imageRoom = ImageRoom(client, imagePadding);
            if (overlay != null && imageRoom.Width > 0 && imageRoom.Height > 0)
            {
                Size size = overlay.Size;
                // The overlay is only shrunk, never enlarged: a 64x64 image in a 40x30 room gets
                // scale 0.469, so it is drawn 30x30, 5 pixels in from the room's left.
                float scale = Math.Min(1f, Math.Min(imageRoom.Width / (float)size.Width, imageRoom.Height / (float)size.Height));
                int w = (int)(size.Width * scale);
                int h = (int)(size.Height * scale);
                Rectangle target = new Rectangle(imageRoom.Left + (imageRoom.Width - w) / 2, imageRoom.Top + (imageRoom.Height - h) / 2, w, h);
                if (control.Enabled)
                    g.DrawImage(overlay, target);
                else
                    ControlPaint.DrawImageDisabled(g, overlay, target.X, target.Y, Color.Transparent);
            }

            if (!string.IsNullOrEmpty(control.Text))
            {
                // Wraps words, unlike the one-line measure in Fits; NoPrefix shows an ampersand as
                // itself, and disabled text is grey.
                TextRenderer.DrawText(g, control.Text, font, TextRoom(client, imagePadding), control.Enabled ? foreColor : SystemColors.GrayText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
            }
        }

        internal static Rectangle ImageRoom(Rectangle client, Padding padding)
        {
            return new Rectangle(client.Left + padding.Left, client.Top + padding.Top,
                client.Width - padding.Horizontal, client.Height - padding.Vertical);
        }

        internal static Rectangle TextRoom(Rectangle client, Padding padding)
        {
            // With no bottom padding the caption may cover the whole button; otherwise a 60-high
            // button with Bottom 20 gets the strip from y 40.
            if (padding.Bottom <= 0)
                return client;
            return new Rectangle(client.Left, client.Bottom - padding.Bottom, client.Width, padding.Bottom);
        }

        /// <summary>
        /// The largest size, not above the control's own font, at which each text fits on one line
        /// of the text room.
        /// </summary>
        internal static float LargestFittingSize(Control control, Padding padding, IEnumerable<string> texts)
        {
            Rectangle room = TextRoom(control.ClientRectangle, padding);
            float size = control.Font.SizeInPoints;
            List<string> all = texts.Where(t => !string.IsNullOrEmpty(t)).ToList();
            // Tries the control size first, then half-point steps (9, 8.5, 8 …), stopping at the
            // first size that fits every text; an empty list fits at once, and if nothing fits the
            // loop ends at 6 without testing it.
            while (size > c_MinFontSize)
            {
                using (Font font = new Font(control.Font.FontFamily, size, control.Font.Style))
                {
                    if (all.All(t => Fits(t, font, room)))
                        break;
                }
                size -= 0.5f;
            }
            return Math.Max(size, c_MinFontSize);
        }

        /// <summary>
        /// Gives every linked control the smallest of their fitting sizes.
        /// </summary>
        internal static void ApplyLinkedSize(IFontMeasure self, IList<IFontMeasure> linked)
        {
            // A null or empty list means self alone; a list that leaves self out does not resize
            // it. Sizes 9, 7.5 and 8 give all three controls 7.5.
            IEnumerable<IFontMeasure> all = linked != null && linked.Count > 0 ? linked : new[] { self };
            float size = all.Min(c => c.GetLargestFittingFontSize());
            foreach (IFontMeasure control in all)
                control.ApplyFontSize(size);
        }

        private static bool Fits(string text, Font font, Rectangle room)
        {
            // Unbounded size and SingleLine give the text's one-line extent, which must fit both
            // the width and the height of the room.
            Size size = TextRenderer.MeasureText(text, font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
            return size.Width <= room.Width && size.Height <= room.Height;
        }
    }
}
