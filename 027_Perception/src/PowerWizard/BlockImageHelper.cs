/*
 * Prepares block icons for display at two sizes, fitted into 100x100 and 24x24 pixels.
 * GetLargeImage and GetSmallImage accept an image whose Tag may hold a second Image. They return
 * whichever of the two already has the exact target size, or else shrink the wider one.
 * ShrinkImage first calls CropImage, which trims the transparent border from 32-bit ARGB bitmaps
 * and can pad the trimmed box back toward the source's proportions, then resamples into a new
 * Bitmap. Images also convert to and from PNG bytes stored on IPWBlock, and DefaultImages lazily
 * builds a shared list of built-in icons paired with their small versions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    class BlockImageHelper
    {
        /// <summary>
        /// Cache behind DefaultImages: null until the first read, then a list of (original
        /// resource, copy shrunk to fit 24x24) pairs.
        /// </summary>
        static List<Tuple<Image, Image>> _images;
        /// <summary>
        /// Returns the input or its Tag image unchanged when either is exactly 100x100, with the
        /// input checked first. Otherwise the wider candidate is cropped and shrunk to fit 100x100
        /// with aspect ratio kept. Example: a 48x48 image tagged with a 200x100 one picks the
        /// tagged image, which becomes 100x50 if it has no transparent margin. A candidate already
        /// within 100x100 comes back as is, because ShrinkImage returns early for it.
        /// </summary>
        internal static Image GetLargeImage(Image image)
        {
            if (image == null) return null;
            const int MaxWidth = 100, MaxHeight = 100;

            Image original = image;
            // The Tag may carry a second Image; ShrinkImage and CropImage copy Tag onto their
            // results so this link survives resizing.
            Image tagImage =  image.Tag as Image;

            Size shrinkSize = new Size(MaxWidth, MaxHeight);
            if (original != null && original.Size == shrinkSize) return original;
            if (tagImage != null && tagImage.Size == shrinkSize) return tagImage;
            Image firstImage = original;
            if (tagImage != null )
            {
                // A tie keeps the input image; only a strictly wider Tag image replaces it.
                if (tagImage.Size.Width > original.Size.Width) firstImage = tagImage;
            }
            return ShrinkImage(firstImage, MaxWidth, MaxHeight, true);
        }

        

        /// <summary>
        /// Same selection as GetLargeImage with a 24x24 box: an exact 24x24 input or Tag image is
        /// returned unchanged, otherwise the wider of the two is cropped and shrunk.
        /// </summary>
        internal static Image GetSmallImage(Image image)
        {
            if (image == null) return null;
            const int MaxWidth = 24, MaxHeight = 24;
            Image original = image;
            Image tagImage = image.Tag as Image;
            Size shrinkSize = new Size(MaxWidth, MaxHeight);
            if (original != null && original.Size == shrinkSize) return original;
            if (tagImage != null && tagImage.Size == shrinkSize) return tagImage;
            Image firstImage = original;
            if (tagImage != null)
            {
                if (tagImage.Size.Width > original.Size.Width) firstImage = tagImage;
            }
            return ShrinkImage(firstImage, MaxWidth, MaxHeight, true);
        }

        /// <summary>
        /// Decodes the block's stored small-image bytes. Returns false, with image null, when the
        /// block is null, has no bytes, or the bytes fail to decode, because BytesToImage yields
        /// null on any decode exception.
        /// </summary>
        internal static bool TryGeSmallImageFromBlock(IPWBlock block, out Image image)
        {
            image = null;
            if (block == null) return false;
            if (block.SmallImage == null || block.SmallImage.Length <= 0) return false;
            image = BytesToImage(block.SmallImage);
            return image != null;
        }
        /// <summary>
        /// Large-image counterpart of TryGeSmallImageFromBlock, with the same three false cases.
        /// </summary>
        internal static bool TryGetLargeImageFromBlock(IPWBlock block, out Image image)
        {
            image = null;
            if (block == null) return false;
            if (block.LargeImage == null || block.LargeImage.Length <= 0) return false;
            image = BytesToImage(block.LargeImage);
            return image != null;
        }

        /// <summary>
        /// Encodes as PNG whatever the source format, which keeps the alpha channel; a null image
        /// yields null.
        /// </summary>
        internal static byte[] ImageToBytes(Image image)
        {
            if (image == null) return null;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                // Save leaves the position at the end of the data, so the stream is rewound before
                // copying it into the array.
                memoryStream.Position = 0;
                byte[] imageBytes = new byte[memoryStream.Length];
                memoryStream.Read(imageBytes, 0, (int)memoryStream.Length);
                return imageBytes;
            }
        }


        /// <summary>
        /// Used by both Try methods; a null result means Image.FromStream could not decode the
        /// bytes.
        /// </summary>
        private static Image BytesToImage(byte[] imageInBytes)
        {
            // The stream is not disposed here, because the image reads from it for its whole lifetime.
            MemoryStream memStream = new MemoryStream(imageInBytes);
            {
                try
                {
                    return Image.FromStream(memStream);
                }
                catch
                {
                    // Any exception, such as one raised for bytes that are not an image, is turned
                    // into a null result.
                    return null;
                }
            }
        }

        /// <summary>
        /// Built on the first read and then shared; each of the nineteen entries pairs a built-in
        /// resource icon with its shrunk copy from CreateImageTuple. Every caller gets the same
        /// list instance, so a change made to it is seen by all later readers.
        /// </summary>
        internal static List<Tuple<Image, Image>> DefaultImages
        {
            get
            {
                if (_images == null)
                {
                    _images = new List<Tuple<Image, Image>>();
                    _images.Add(CreateImageTuple(Properties.Resources.AC_plug___battery_AA_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.ac_plug_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.ac_plug_rotated_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.battery_AA_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.elec_machine_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.inverter_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.more_inverter_DCDC_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.more_inverter_multi_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.torque_transducer_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.torque_transducer_analog_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.more_cables_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.more_filter_LP_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.more_transformer_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.more_differential_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.more_eAxel_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.ElectricalLoad_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.Generator_100x100));
                    _images.Add(CreateImageTuple(Properties.Resources.eAxle_100x100_links));
                    _images.Add(CreateImageTuple(Properties.Resources.eAxle_100x100_rechts));
                }
                return _images;
            }
        }

        /// <summary>
        /// Item1 is the unchanged resource; Item2 is a copy fitted into 24x24 with aspect ratio
        /// kept.
        /// </summary>
        private static Tuple<Image, Image> CreateImageTuple(Image image)
        {
            Image converted = BlockImageHelper.ShrinkImage(image, 24, 24, true);
            return new Tuple<Image, Image>(image, converted);
        }

        /// <summary>
        /// Helper method to shrink a large icon image to a smaller image
        /// </summary>
        internal static Image ShrinkImage(Image image, int horizontal_pixels, int vertical_pixels, bool keepAspectRatio = false)
        {
            // An image already within both limits is returned unchanged. The test uses the size
            // before cropping, so content that crops to less than the limits is still scaled up to
            // them below.
            if (image == null || image.Height <= vertical_pixels && image.Width <= horizontal_pixels) { return image; }
            // Cropping comes first so the aspect ratio and scale below are measured on the trimmed
            // content, not on the transparent margin.
            image = CropImage(image, keepAspectRatio);

            Rectangle destRect;
            Bitmap destImage;
            // compute new scale factor regarding to requested aspect ratio
            if (keepAspectRatio)
            {
                // With aspect kept, the longer side gets its requested length and the other is
                // scaled by the same factor, truncated toward zero. Example: a cropped 80x160
                // image into 24x24 gives factor 24/160 = 0.15 and width (int)(80 * 0.15) = 12, so
                // the result is 12x24. Without keepAspectRatio the output is exactly the requested
                // size.
                if (image.Height >= image.Width)
                {
                    double factor = (double)vertical_pixels / (double)image.Height;
                    horizontal_pixels = (int)(image.Width * factor);
                }
                else
                {
                    double factor = (double)horizontal_pixels / (double)image.Width;
                    vertical_pixels = (int)(image.Height * factor);
                }
            }

            destRect = new Rectangle(0, 0, horizontal_pixels, vertical_pixels);
            destImage = new Bitmap(horizontal_pixels, vertical_pixels);

            // Keeps the source DPI on the new bitmap so it renders at the same physical scale.
            destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (Graphics graphics = Graphics.FromImage(destImage))
            {
                // SourceCopy writes source pixels, alpha included, instead of blending them onto
                // the blank bitmap.
                graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                using (var wrapMode = new System.Drawing.Imaging.ImageAttributes())
                {
                    // TileFlipXY mirrors pixels past the edges during bicubic sampling, which
                    // keeps a faint border from bleeding in along the edges of the result.
                    wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }

            // Carries the Tag over so the second image attached to the input stays reachable from
            // the result.
            destImage.Tag = image.Tag;

            return destImage;
        }
        /// <summary>
        /// Trims the rows and columns whose pixels all equal Color.Transparent from a 32bpp ARGB
        /// bitmap; any other pixel format is returned unchanged. The bounds come from four GetPixel
        /// scans over the image, so the cost grows with width times height. The result is a new
        /// clone, and the input is not modified.
        /// </summary>
        private static Image CropImage(Image image, bool keepAspectRatio)
        {
            int imageWidth = image.Width;
            int imageHeight = image.Height;
            Bitmap source = image as Bitmap;

            if (source.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb) return image;
            int firstLine = GetFirstNonTransparentLine(source);
            int firstColumn = GetFirstNonTransparentColumn(source);
            int lastLine = GetLastNonTransparentLine(source);
            int lastColumn = GetLastNonTransparentColumn(source);

            // The bounds are inclusive, hence the +1.
            int croppedWidth = lastColumn - firstColumn + 1;
            int croppedHeight = lastLine - firstLine + 1;

            if (keepAspectRatio)
            {
                if (croppedHeight >= croppedWidth && imageHeight > 0)
                {
                    double factor = ((double)croppedHeight / (double)imageHeight);

                    int targetWidth = (int)(imageWidth * factor);
                    // Never negative, so content already wider than the proportional width is not
                    // narrowed. An odd surplus loses one pixel, because each side receives surplus
                    // / 2.
                    targetWidth = Math.Max(0, targetWidth - croppedWidth);

                    firstColumn -= targetWidth / 2;
                    lastColumn += targetWidth / 2;

                    // A window past the left edge is moved right by the overflow, which keeps its
                    // width.
                    if (firstColumn < 0)
                    {
                        lastColumn -= firstColumn;
                        firstColumn = 0;
                    }
                    // When the window is wider than the image, clamping on both sides leaves it
                    // narrower than the target width.
                    if (lastColumn >= imageWidth)
                    {
                        // off to the right, shift to the left if possible
                        firstColumn = Math.Max(0, firstColumn - (lastColumn - imageWidth + 1));
                        lastColumn = imageWidth - 1;
                    }
                }
                else if (imageWidth > 0)
                {
                    // Mirror case for content wider than tall: lines are added above and below
                    // instead of columns, with the same centring and clamping.
                    double factor = ((double)croppedWidth / (double)imageWidth);

                    int targetHeight = (int)(imageHeight * factor);
                    targetHeight = Math.Max(0, targetHeight - croppedHeight);

                    firstLine -= targetHeight / 2;
                    lastLine += targetHeight / 2;

                    if (firstLine < 0)
                    {
                        lastLine -= firstLine;
                        firstLine = 0;
                    }
                    if (lastLine >= imageHeight)
                    {
                        // off the bottom, shift up if possible
                        firstLine = Math.Max(0, firstLine - (lastLine - imageHeight + 1));
                        lastLine = imageHeight - 1;
                    }
                }
            }
            // Clone copies the chosen rectangle into a new bitmap of the same pixel format.
            Bitmap target = source.Clone(
               new Rectangle(firstColumn, firstLine, lastColumn - firstColumn + 1, lastLine - firstLine + 1),
               source.PixelFormat);
            // Tag is copied so that ShrinkImage can pass it on to its own result.
            target.Tag = image.Tag;
            return target;
        }
        /// <summary>
        /// Returns the index of the first row holding a pixel whose ARGB value differs from
        /// Color.Transparent's; if no row has one, the loop ends and bmp.Height is returned.
        /// </summary>
        private static int GetFirstNonTransparentLine(Bitmap bmp)
        {
            var empty = Color.Transparent.ToArgb();
            var result = 0;
            for (result = 0; result < bmp.Height; result++)
                for (int x = 0; x < bmp.Width; x++)
                    if (bmp.GetPixel(x, result).ToArgb() != empty)
                        return result;
            return result;
        }
        /// <summary>
        /// Scans rows upward from the bottom; returns -1 when every pixel equals Color.Transparent.
        /// </summary>
        private static int GetLastNonTransparentLine(Bitmap bmp)
        {
            var empty = Color.Transparent.ToArgb();
            var result = bmp.Height - 1;
            for (result = bmp.Height - 1; result >= 0; result--)
                for (int x = 0; x < bmp.Width; x++)
                    if (bmp.GetPixel(x, result).ToArgb() != empty)
                        return result;
            return result;
        }
        /// <summary>
        /// Column-wise version of GetFirstNonTransparentLine, scanning left to right; returns
        /// bmp.Width when nothing is found.
        /// </summary>
        private static int GetFirstNonTransparentColumn(Bitmap bmp)
        {
            var empty = Color.Transparent.ToArgb();
            var result = 0;
            for (result = 0; result < bmp.Width; result++)
                for (int y = 0; y < bmp.Height; y++)
                    if (bmp.GetPixel(result, y).ToArgb() != empty)
                        return result;
            return result;
        }
        /// <summary>
        /// Scans columns from the right; returns -1 when nothing is found.
        /// </summary>
        private static int GetLastNonTransparentColumn(Bitmap bmp)
        {
            var empty = Color.Transparent.ToArgb();
            var result = bmp.Width - 1;
            for (result = bmp.Width - 1; result >= 0; result--)
                for (int y = 0; y < bmp.Height; y++)
                    if (bmp.GetPixel(result, y).ToArgb() != empty)
                        return result;
            return result;
        }
    }
}
