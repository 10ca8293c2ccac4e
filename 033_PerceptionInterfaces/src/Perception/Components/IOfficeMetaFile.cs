namespace Perception.Components
{
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>
    /// A component that draws itself into a metafile for a report.
    /// </summary>
    public interface IOfficeMetaFile
    {
        SizeF SizeInMM { get; }

        /// <summary>
        /// Draws into metafile within ImageRectangle (millimetres).
        /// </summary>
        bool RenderMetafile(RectangleF ImageRectangle, Metafile metafile);
    }
}
