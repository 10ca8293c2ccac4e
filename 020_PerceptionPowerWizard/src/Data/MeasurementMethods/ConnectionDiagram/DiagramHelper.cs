/*
 * Static drawing and layout helpers for connection-diagram controls: shared pixel sizes and
 * colors, label and combo box styling, width measurement for lining up columns of controls, and
 * GDI+ routines that paint probe hooks, arrows, axle rotation marks and solid, dashed or gradient
 * lines. Composite routines cut child rectangles from the caller's rectangle and pass them down.
 * DrawProbeConnectionAndArrow, for instance, feeds an arc, a vertical bar and a right arrow in
 * turn. Every arrow routine draws its shaft with DrawLine, which fills a rectangle, so lines have
 * no pen caps. Routines that switch to anti-aliasing put the caller's SmoothingMode back before
 * they return.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    [ExcludeFromCodeCoverage]
    class DiagramHelper
    {
        #region Constants

        /// <summary>
        /// Despite the region name these are writable static fields, not const, so an assignment
        /// anywhere changes every drawing done after it.
        /// </summary>
        internal static int LINE_MARGIN = 8;
        /// <summary>
        /// Thickness in pixels of every arrow shaft and of the probe arc's pen.
        /// </summary>
        internal static int PEN_WIDTH = 2;
        internal static int LINE_HEIGHT = 4;
        internal static int LINE_HEIGHT_GROUND = 2;
        /// <summary>
        /// Height of a right arrow's box and so of its head; ARROW_WIDTH / 2 is 4 in integer
        /// division, the offset used to meet the shaft with the bar above it.
        /// </summary>
        internal static int ARROW_WIDTH = 9;
        internal static int ARROW_MARGIN = 3;

        internal static int PROBE_CONNECTION_HEIGHT = 39;
        internal static int POWER_SOURCE_LINE_MARGIN = 30;

        internal static Color GROUND = Color.FromArgb(0, 0, 0);
        internal static Color BLACK = Color.FromArgb(0, 0, 0);
        internal static Color NEUTRAL_GRAY = Color.FromArgb(180, 193, 204);
        internal static Color DARK_GRAY = Color.FromArgb(51, 61, 71);
        internal static Color ALARM_BLUE = Color.FromArgb(44, 144, 220);
        internal static Color MACHINE_GRAY = Color.FromArgb(91, 104, 113);
        internal static Color MELON_ORANGE = Color.FromArgb(242, 108, 79);

        internal static int AXLE_PEN_WIDTH = 4;
        internal static int AXLE_HEIGHT = 8;
        internal static int AXLE_ROTATION_HEIGHT = 24;
        internal static Color AXLE_BLUE_LIGHT = Color.FromArgb(44, 144, 220);
        internal static Color AXLE_BLUE_DARK = Color.FromArgb(44, 144, 220);

        #endregion

        #region Internals

        /// <summary>
        /// Gives the name label gray text on a transparent background and the channel label white
        /// text on a gray fill; either argument may be null and is then skipped.
        /// </summary>
        internal static void InitLabels(Label connectionLabel, Label connectionChannelLabel)
        {
            if (null != connectionLabel)
            {
                connectionLabel.ForeColor = MACHINE_GRAY;
                connectionLabel.BackColor = Color.Transparent;
            }

            if (null != connectionChannelLabel)
            {
                connectionChannelLabel.ForeColor = Color.White;
                connectionChannelLabel.BackColor = MACHINE_GRAY;
            }
        }

        /// <summary>
        /// Uses the same label styling as InitLabels. DropDownList lets the user only pick listed
        /// entries, never type free text. Null arguments are skipped.
        /// </summary>
        internal static void InitControls(Label connectionLabel, ComboBox connectionChannelComboBox)
        {
            if (null != connectionLabel)
            {
                connectionLabel.ForeColor = MACHINE_GRAY;
                connectionLabel.BackColor = Color.Transparent;
            }

            if (null != connectionChannelComboBox)
            {
                connectionChannelComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            }
        }

        /// <summary>
        /// Returns the widest preferred width among the controls, never less than nMinSize; a null
        /// array or null entries leave the running value unchanged. Example: nMinSize 0, a label
        /// preferring 50 and a combo whose text measures 80 with a 17-pixel scroll bar gives 97.
        /// </summary>
        internal static int GetMaxWidthFromControls(int nMinSize, params Control[] controls)
        {
            int nMaxWidth = nMinSize;

            if (null != controls)
            {
                foreach (Control control in controls)
                {
                    if (control is Label && (control as Label).PreferredWidth > nMaxWidth)
                    {
                        nMaxWidth = control.PreferredSize.Width;
                        continue;
                    }

                    if (control is ComboBox)
                    {
                        // A combo is sized from the measured text of its current selection only,
                        // not its list items, plus the system vertical scroll bar width.
                        int verticalScrollbarWidth = SystemInformation.VerticalScrollBarWidth;
                        nMaxWidth = Math.Max(TextRenderer.MeasureText(control.Text, control.Font).Width + verticalScrollbarWidth, nMaxWidth);
                        continue;
                    }

                    if (null != control && control.PreferredSize.Width > nMaxWidth)
                    {
                        nMaxWidth = control.PreferredSize.Width;
                    }
                }
            }

            return nMaxWidth;
        }

        /// <summary>
        /// Draws a hook at the top-left that drops to a right-pointing arrow along the bottom. With
        /// rectangle (100, 50, 40, 39), the 8×10 arc sits at (96, 50) and straddles the left edge.
        /// The 2-pixel bar starts at (100, 60) and is 39 - 10 - 4 = 25 tall, ending at y 85. The
        /// arrow box is (100, 81, 36, 9); its shaft lies at y 85, meeting the bar's foot, and its
        /// head tip is at x 136.
        /// </summary>
        internal static void DrawProbeConnectionAndArrow(Graphics graphics, Rectangle rectangle, Color color)
        {
            Rectangle rectangleArc = new Rectangle(new Point(rectangle.Left - 4, rectangle.Top),
                new Size(8, 10));
            DrawProbeConnection(graphics, rectangleArc, color);

            Rectangle rectangleLine = new Rectangle(rectangleArc.Left + rectangleArc.Width / 2, rectangleArc.Bottom,
                PEN_WIDTH, rectangle.Height - rectangleArc.Height - (ARROW_WIDTH / 2));
            DrawLine(graphics, rectangleLine, color);

            Rectangle rectangleArrow = new Rectangle(rectangleLine.Left, rectangleLine.Bottom - (ARROW_WIDTH / 2),
                rectangle.Width - rectangleArc.Width / 2, ARROW_WIDTH);
            DrawArrowRight(graphics, rectangleArrow, color, Color.Transparent, color);
        }

        /// <summary>
        /// Two anti-aliased arcs leave gaps at the bottom (75° to 110°) and at the right (340° to
        /// 15°, angles clockwise from the x axis). A filled triangle, 13 pixels wide and 12 high,
        /// stands on the bottom edge just right of centre, over the bottom gap.
        /// </summary>
        internal static void DrawAxleRotation(Graphics graphics, Rectangle rectangle, Color colorConnection)
        {
            SmoothingMode previousSmoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen penConnection = new Pen(colorConnection, AXLE_PEN_WIDTH))
            {
                // outer top/left
                graphics.DrawArc(penConnection, rectangle, 110, 230);

                // outer bottom/right
                graphics.DrawArc(penConnection, rectangle, 15, 60);
            }

            Point[] points = new Point[4];
            points[0] = points[3] = new Point(rectangle.Left + rectangle.Width / 2 - 3, rectangle.Bottom);
            points[1] = new Point(points[0].X + 7, points[0].Y - 12);
            points[2] = new Point(points[0].X + 13, points[0].Y);
            using (Brush brush = new SolidBrush(colorConnection))
            {
                graphics.FillPolygon(brush, points);
            }

            graphics.SmoothingMode = previousSmoothingMode;
        }

        #endregion

        #region Privates

        /// <summary>
        /// The 270° arc starts at 45° and leaves the quarter around 0° open, so the hook opens to
        /// the right.
        /// </summary>
        private static void DrawProbeConnection(Graphics graphics, Rectangle rcConnection, Color colorConnection)
        {
            SmoothingMode previousSmoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen penConnection = new Pen(colorConnection, PEN_WIDTH))
            {
                graphics.DrawArc(penConnection, rcConnection, 45, 270);
            }
            graphics.SmoothingMode = previousSmoothingMode;
        }

        /// <summary>
        /// Draws a centred shaft PEN_WIDTH wide, an optional dot at the top and an optional head at
        /// the bottom; passing Color.Transparent as colorStart or colorEnd omits that end. Each end
        /// that is drawn shortens the shaft by Width / 2, so a 9×40 box with both ends gets a shaft
        /// starting at Top + 4, 32 tall.
        /// </summary>
        internal static void DrawArrowDown(Graphics graphics, Rectangle rcArrow, Color colorLine, Color colorStart, Color colorEnd)
        {
            Point location = new Point(rcArrow.Left + rcArrow.Width / 2, rcArrow.Top + ((Color.Transparent == colorStart) ? 0 : rcArrow.Width / 2));
            Size size = new Size(PEN_WIDTH, rcArrow.Height - ((Color.Transparent == colorStart) ? 0 : rcArrow.Width / 2) - ((Color.Transparent == colorEnd) ? 0 : rcArrow.Width / 2));
            Rectangle rcLine = new Rectangle(location, size);
            DrawLine(graphics, rcLine, colorLine);

            SmoothingMode previousSmoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            if (Color.Transparent != colorStart)
            {
                Rectangle circleView = new Rectangle(rcArrow.Location, new Size(rcArrow.Width, rcArrow.Width));
                using (Brush brushStart = new SolidBrush(colorStart))
                {
                    graphics.FillEllipse(brushStart, circleView);
                }
            }
            if (Color.Transparent != colorEnd)
            {
                // The flat tip is the shaft's own width, from rcLine.Left to rcLine.Right - 1 on
                // the bottom edge; the 12-pixel head spans the full box width above it.
                Point[] points = new Point[5];
                points[0] = points[4] = new Point(rcLine.Left, rcArrow.Bottom);
                points[1] = new Point(rcArrow.Left, points[0].Y - 12);
                points[2] = new Point(rcArrow.Right, points[0].Y - 12);
                points[3] = new Point(rcLine.Right - 1, rcArrow.Bottom);
                using (Brush brushEnd = new SolidBrush(colorEnd))
                {
                    graphics.FillPolygon(brushEnd, points);
                }
            }
            graphics.SmoothingMode = previousSmoothingMode;
        }

        /// <summary>
        /// Mirror of DrawArrowDown, with the head at the top and the start dot at the bottom; the
        /// shaft's position and length come from the same computation.
        /// </summary>
        internal static void DrawArrowUp(Graphics graphics, Rectangle rcArrow, Color colorLine, Color colorStart, Color colorEnd)
        {
            Point location = new Point(rcArrow.Left + rcArrow.Width / 2, rcArrow.Top + ((Color.Transparent == colorStart) ? 0 : rcArrow.Width / 2));
            Size size = new Size(PEN_WIDTH, rcArrow.Height - ((Color.Transparent == colorStart) ? 0 : rcArrow.Width / 2) - ((Color.Transparent == colorEnd) ? 0 : rcArrow.Width / 2));
            Rectangle rcLine = new Rectangle(location, size);
            DrawLine(graphics, rcLine, colorLine);

            SmoothingMode previousSmoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            if (Color.Transparent != colorStart)
            {
                Rectangle circleView = new Rectangle(rcArrow.X, rcArrow.Bottom - rcArrow.Width, rcArrow.Width, rcArrow.Width);
                using (Brush brushStart = new SolidBrush(colorStart))
                {
                    graphics.FillEllipse(brushStart, circleView);
                }
            }
            if (Color.Transparent != colorEnd)
            {
                Point[] points = new Point[5];
                points[0] = points[4] = new Point(rcLine.Left, rcArrow.Top);
                points[1] = new Point(rcArrow.Left, points[0].Y + 12);
                points[2] = new Point(rcArrow.Right, points[0].Y + 12);
                points[3] = new Point(rcLine.Right - 1, rcArrow.Top);
                using (Brush brushEnd = new SolidBrush(colorEnd))
                {
                    graphics.FillPolygon(brushEnd, points);
                }
            }
            graphics.SmoothingMode = previousSmoothingMode;
        }

        /// <summary>
        /// Horizontal version: the box's Height sets the dot diameter and the shaft's offsets, and
        /// the shaft runs centred vertically. Within this class only DrawProbeConnectionAndArrow
        /// calls it.
        /// </summary>
        private static void DrawArrowRight(Graphics graphics, Rectangle rcArrow, Color colorLine, Color colorStart, Color colorEnd)
        {
            Point location = new Point(rcArrow.Left + ((Color.Transparent == colorStart) ? 0 : rcArrow.Height / 2), rcArrow.Top + rcArrow.Height / 2);
            Size size = new Size(rcArrow.Width - ((Color.Transparent == colorStart) ? 0 : rcArrow.Height / 2) - ((Color.Transparent == colorEnd) ? 0 : rcArrow.Height / 2), PEN_WIDTH);
            Rectangle rcLine = new Rectangle(location, size);
            DrawLine(graphics, rcLine, colorLine);

            SmoothingMode previousSmoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            if (Color.Transparent != colorStart)
            {
                Rectangle circleView = new Rectangle(rcArrow.Location, new Size(rcArrow.Height, rcArrow.Height));
                using (Brush brushStart = new SolidBrush(colorStart))
                {
                    graphics.FillEllipse(brushStart, circleView);
                }
            }
            if (Color.Transparent != colorEnd)
            {
                Point[] points = new Point[5];
                // The head's tip is flush with rcArrow.Right and its back edge lies 12 pixels to
                // the left, spanning the full box height.
                points[0] = points[4] = new Point(rcArrow.Right, rcLine.Top);
                points[1] = new Point(points[0].X - 12, rcArrow.Top);
                points[2] = new Point(points[0].X - 12, rcArrow.Bottom);
                points[3] = new Point(rcArrow.Right, rcLine.Bottom - 1);
                using (Brush brushEnd = new SolidBrush(colorEnd))
                {
                    graphics.FillPolygon(brushEnd, points);
                }
            }
            graphics.SmoothingMode = previousSmoothingMode;
        }

        /// <summary>
        /// Because lines are filled rectangles, the rectangle's width and height give the exact
        /// thickness and length.
        /// </summary>
        internal static void DrawLine(Graphics graphics, Rectangle rectangleLine, Color colorLine)
        {
            using (Brush brushLine = new SolidBrush(colorLine))
            {
                graphics.FillRectangle(brushLine, rectangleLine);
            }
        }

        /// <summary>
        /// Vertical gradient mode blends from top to bottom, shading across the line's thickness
        /// rather than along its length.
        /// </summary>
        internal static void DrawHorizontalPhaseLine(Graphics graphics, Rectangle rcLine, Color colorGradientStart, Color colorGradientEnd)
        {
            using (Brush brushLine = new LinearGradientBrush(rcLine, colorGradientStart, colorGradientEnd, LinearGradientMode.Vertical))
            {
                graphics.FillRectangle(brushLine, rcLine);
            }
        }

        /// <summary>
        /// Draws 10-pixel dashes with 10-pixel gaps, starting at the left edge. The clip cuts the
        /// last dash off at rcLine.Right, so a 45-wide line gets dashes at 0–10, 20–30 and 40–45.
        /// ResetClip then clears all clipping, so a clip region the caller set before this call
        /// does not survive it.
        /// </summary>
        internal static void DrawHorizontalNeutralLine(Graphics graphics, Rectangle rcLine, Color colorGradientStart, Color colorGradientEnd)
        {
            using (Brush brushLine = new LinearGradientBrush(rcLine, colorGradientStart, colorGradientEnd, LinearGradientMode.Vertical))
            {
                graphics.SetClip(rcLine);
                int lineGap = 10;
                Point location = rcLine.Location;
                while (location.X < rcLine.Right)
                {
                    Rectangle rcPiece = new Rectangle(location, new Size(lineGap, rcLine.Height));
                    graphics.FillRectangle(brushLine, rcPiece);
                    location.X = rcPiece.Right + lineGap;
                }
                graphics.ResetClip();
            }
        }

        /// <summary>
        /// Horizontal gradient mode blends from left to right, across a vertical line's thickness.
        /// </summary>
        internal static void DrawVerticalGradientLine(Graphics graphics, Rectangle rcLine, Color colorGradientStart, Color colorGradientEnd)
        {
            using (Brush brushLine = new LinearGradientBrush(rcLine, colorGradientStart, colorGradientEnd, LinearGradientMode.Horizontal))
            {
                graphics.FillRectangle(brushLine, rcLine);
            }
        }
        #endregion
    }
}
