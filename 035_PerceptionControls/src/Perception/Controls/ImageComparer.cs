namespace Perception.Controls
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Compares images by their pixels: two images are equal when both are null, or when they
    /// have the same size and the same PNG encoding of their pixels.
    /// </summary>
    public class ImageComparer : IEqualityComparer<Image>
    {
        public static bool AreEqual(Image x, Image y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null || x.Size != y.Size)
                return false;
            return Pixels(x).SequenceEqual(Pixels(y));
        }

        public bool Equals(Image x, Image y)
        {
            return AreEqual(x, y);
        }

        public int GetHashCode(Image obj)
        {
            return obj == null ? 0 : obj.Size.GetHashCode();
        }

        private static byte[] Pixels(Image image)
        {
            using (Bitmap copy = new Bitmap(image))
            using (MemoryStream stream = new MemoryStream())
            {
                copy.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
