/*
 * Lists the resources held in one manifest resource of an assembly. Resolve reads either a
 * compiled .resources file, turning each supported entry into one or more resource items through
 * ResourceItem.GetResourceItem, or a single embedded image file. Filter then picks the items of
 * one type for display.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Perception.UserKeys
{
    public class ResourceContainer
    {
        private string m_strName = string.Empty;
        public string Name {
            get {
                return m_strName;
            }
        }

        private List<IResourceItem> m_Items;
        public List<IResourceItem> Items {
            get {
                return m_Items;
            }
        }

        public ResourceContainer(string name) {
            m_strName = name;
            m_Items = new List<IResourceItem>();
        }

        public void Resolve(Assembly assembly, string name) {
            // Resolve always starts from a fresh list, so an earlier call's items are dropped and
            // lists taken from Items before the call are not updated.
            m_Items = new List<IResourceItem>();
            Stream stream = assembly.GetManifestResourceStream(name);
            if (stream == null) {
                return;
            }

            ResourceLocation location = assembly.GetManifestResourceInfo(name).ResourceLocation;
            // Resources that are not embedded in this assembly, e.g. ones held in another
            // assembly, give an empty list.
            if ((location & ResourceLocation.Embedded) != ResourceLocation.Embedded) {
                return;
            }

            if (name.EndsWith(".resources")) {
                IResourceReader resourceReader = new ResourceReader(stream);
                IDictionaryEnumerator enumerator = resourceReader.GetEnumerator();

                while (enumerator.MoveNext()) {
                    string strType = string.Empty;
                    string strKey = enumerator.Key.ToString();
                    byte[] arrBytes = null;
                    ((ResourceReader)resourceReader).GetResourceData(strKey, out strType, out arrBytes);
                    // Returns null for entry types other than string, icon, image list and image,
                    // and those entries are skipped.
                    List<IResourceItem> items = ResourceItem.GetResourceItem(strKey, enumerator.Value, stream);
                    if (items != null) {
                        for(int i = 0; i < items.Count; i++) {
                            Items.Add(items[i]);
                        }
                    }
                }

                return;
            }

            // Case-sensitive suffix test, so "LOGO.PNG" is not matched and yields no item; a
            // standalone image gets index -1.
            if (name.EndsWith(".bmp")|| name.EndsWith(".png")|| name.EndsWith(".jpg") || name.EndsWith(".gif") || name.EndsWith("jpeg")) {
                Image image = System.Drawing.Image.FromStream(stream);
                ImageResourceItem imageResourceItem = new ImageResourceItem(name, image, -1);
                Items.Add(imageResourceItem);
                return;
            }
        }

        /// <summary>
        /// Returns a new list, so changing it does not change Items.
        /// </summary>
        public List<IResourceItem> Filter(ResourceType type) {
            return Items.Where(c => c.ResourceType == type).ToList();
        }

        public override string ToString() {
            return Name;
        }
    }
}
