namespace Perception.Components
{
    using System.Drawing;

    /// <summary>
    /// A component that gives its picture as a bitmap for printing.
    /// </summary>
    public interface IOfficeImage
    {
        Bitmap GetBitmap(bool bPrinting);
    }
}
