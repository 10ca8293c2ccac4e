namespace Perception.Controls.UI_Assets.Graphs
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Drawing shapes shared by the diagram controls.
    /// </summary>
    public static class UIHelpers
    {
        private const int c_DefaultRadius = 8;

        /// <summary>
        /// The outline of the rectangle with rounded corners (radius 8, less for small ones).
        /// The caller disposes the path.
        /// </summary>
        public static GraphicsPath GetRoundedRectangle(Rectangle rectangle)
        {
            int diameter = Math.Min(2 * c_DefaultRadius, Math.Min(rectangle.Width, rectangle.Height));
            GraphicsPath path = new GraphicsPath();
            if (diameter <= 0)
            {
                path.AddRectangle(rectangle);
                return path;
            }
            Rectangle arc = new Rectangle(rectangle.Location, new Size(diameter, diameter));
            path.AddArc(arc, 180, 90);
            arc.X = rectangle.Right - diameter;
            path.AddArc(arc, 270, 90);
            arc.Y = rectangle.Bottom - diameter;
            path.AddArc(arc, 0, 90);
            arc.X = rectangle.Left;
            path.AddArc(arc, 90, 90);
            path.CloseFigure();
            return path;
        }
    }
}
