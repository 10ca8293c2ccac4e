/*
 * Base for one displayable resource entry, holding its name and loaded value; subclasses for
 * strings, icons and images supply the type, the save action and the drawing. GetResourceItem is
 * the factory that picks the subclass from the runtime type of a value read from a resource file.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace Perception.UserKeys
{
    public abstract class ResourceItem : IResourceItem
    {
        public abstract ResourceType ResourceType {
            get;
        }

        private string m_strName = string.Empty;
        public string Name {
            get {
                return m_strName;
            }

            set {
                m_strName = value;
            }
        }

        private object m_oValue;
        public object Value {
            get {
                return m_oValue;
            }

            set {
                m_oValue = value;
            }
        }

        /// <summary>
        /// Row height used when listing; 15 for text, overridden by icons and images with their
        /// pixel height.
        /// </summary>
        public virtual int BoundHeight {
            get {
                return 15;
            }
        }

        public ResourceItem(string name, object value) {
            m_strName = name;
            m_oValue = value;
        }

        public static List<IResourceItem> GetResourceItem(string name, object value, Stream stream) {
            // Checks run in the order string, Icon, image list, Image; anything else returns null.
            if (value is string)
            {
                StringResourceItem stringResourceItem = new StringResourceItem(name, value);
                return new List<IResourceItem>() { stringResourceItem };
            }

            if (value is Icon) {
                IconResourceItem iconResourceItem = new IconResourceItem(name, value);
                return new List<IResourceItem>() { iconResourceItem };
            }

            if (value is ImageListStreamer) {
                // Each image in the list becomes its own item, all sharing the resource name and
                // told apart by Index 0, 1, 2 and so on.
                List<IResourceItem> imageResourceItems = new List<IResourceItem>();
                using (ImageList imageList = new ImageList())
                {
                    imageList.ImageStream = value as ImageListStreamer;
                    int nIndex = 0;
                    foreach (Image image in imageList.Images) {
                        imageResourceItems.Add(new ImageResourceItem(name, image, nIndex));
                        nIndex++;
                    }
                }

                return imageResourceItems;
            }

            if (value is Image) {
                // A single image gets Index -1 to mark that it came from no list.
                ImageResourceItem imageResourceItem = new ImageResourceItem(name, value, -1);
                return new List<IResourceItem>() { imageResourceItem };
            }

            return null;
        }

        public abstract void Save();

        public abstract void Draw(Graphics graphics, System.Drawing.Font font, Rectangle bound);
    }
}
