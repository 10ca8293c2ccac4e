namespace Perception.Controls
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Carries the image an image picker now shows (null for none).
    /// </summary>
    public class ImageEventArgs : EventArgs
    {
        public ImageEventArgs(Image image)
        {
            Image = image;
        }

        public Image Image { get; }
    }
}
