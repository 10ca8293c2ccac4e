namespace Perception.Components
{
    using System.Drawing;

    /// <summary>
    /// A component that gives its picture as a bitmap.
    /// </summary>
    public interface IImage
    {
        Bitmap GetBitmap();
    }
}
