/*
 * Represents a string resource entry, shown as its name and text and exported by copying the text
 * to the clipboard.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Perception.UserKeys
{
    public class StringResourceItem : ResourceItem
    {
        public override ResourceType ResourceType {
            get {
                return ResourceType.String;
            }
        }

        public string Text {
            get {
                if (Value != null) {
                    return Value.ToString();
                }

                return string.Empty;
            }
        }

        public StringResourceItem(string name, object value) : base(name, value) {
        }

        public override void Save() {
            // Empty or null text leaves the clipboard untouched.
            if (!string.IsNullOrEmpty(Text)) {
                Clipboard.SetText(Text);
            }
        }

        public override void Draw(Graphics graphics, System.Drawing.Font font, Rectangle bound) {
            // Drawn as "Name-->Text" and wrapped within the bound, e.g. "Title-->Hello".
            graphics.DrawString(Name + "-->" + Text, font, Brushes.Black, bound);
        }
    }
}
