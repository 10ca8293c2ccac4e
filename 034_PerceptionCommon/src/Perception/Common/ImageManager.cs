namespace Perception.Common
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The one image list of the main window's menus, tool bars, docking panes and tabs. An image is
    /// named by a member of one of the program's image enums; GetIndex gives its index in the list and
    /// adds it on first use (a blank 16 x 16 image: the image files are not part of the program here).
    /// </summary>
    public sealed class ImageManager
    {
        private static readonly ImageManager s_Instance = new ImageManager();
        private readonly ImageList m_ImageList = new ImageList();

        private ImageManager()
        {
            m_ImageList.ColorDepth = ColorDepth.Depth32Bit;
            m_ImageList.ImageSize = new Size(16, 16);
        }

        public static ImageManager Instance
        {
            get { return s_Instance; }
        }

        public ImageList ImageList
        {
            get { return m_ImageList; }
        }

        public int GetIndex(Enum image)
        {
            string key = image.GetType().Name + "." + image;
            lock (m_ImageList)
            {
                int index = m_ImageList.Images.IndexOfKey(key);
                if (index < 0)
                {
                    m_ImageList.Images.Add(key, new Bitmap(16, 16));
                    index = m_ImageList.Images.IndexOfKey(key);
                }
                return index;
            }
        }
    }
}
