/*
 * Stores settings as child elements under XML nodes and reads them back. The writers turn a value
 * into text through ToText and then either append a new element or update an existing one. The
 * readers find the first element child of the given name with GetNode and parse its text. They
 * return the caller's default when the element is missing or its text cannot be parsed. The text
 * is culture-independent, so a value written on one machine reads back the same on another. The
 * document passed in must own the parent, because new elements are created from it.
 */
namespace Perception.XmlTools
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// Settings kept as child elements of XML nodes: CreateAndFillElement writes a value as the
    /// text of a child element, GetElement reads it back and gives the default when the element
    /// is missing or cannot be read. Numbers are written in the invariant culture, colours as
    /// ARGB numbers, fonts through their converter, images as base64 PNG.
    /// </summary>
    public static class XmlHelper
    {
        #region Nodes

        /// <summary>
        /// A new child element of that name under the parent; under a document, whose one root can't be
        /// repeated, its existing root of that name is reused.
        /// </summary>
        public static XmlNode CreateNode(XmlDocument xmlDoc, XmlNode xmlParent, string strName)
        {
            // An existing child is reused only when the parent is a document; under an element,
            // every call appends another element even if one of that name exists.
            XmlNode node = xmlParent is XmlDocument ? GetNode(xmlParent, strName) : null;
            if (node == null)
            {
                node = xmlDoc.CreateElement(strName);
                xmlParent.AppendChild(node);
            }
            return node;
        }

        private static XmlNode GetOrCreateNode(XmlDocument xmlDoc, XmlNode xmlParent, string strName)
        {
            // Lets the replace methods overwrite the value in the first matching element instead
            // of adding a duplicate.
            return GetNode(xmlParent, strName) ?? CreateNode(xmlDoc, xmlParent, strName);
        }

        /// <summary>
        /// The child node of that name under the parent (for a document, its root element of that
        /// name), or null.
        /// </summary>
        public static XmlNode GetNode(this XmlNode xmlParent, string strName)
        {
            if (xmlParent == null || string.IsNullOrEmpty(strName))
            {
                return null;
            }
            // Matches by qualified name, prefix included, and returns the first match; comments,
            // text and other non-element children are skipped.
            foreach (XmlNode child in xmlParent.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && child.Name == strName)
                {
                    return child;
                }
            }
            return null;
        }

        public static bool ContainsElement(XmlNode xmlNode, string ElementName)
        {
            return GetNode(xmlNode, ElementName) != null;
        }

        #endregion

        #region Writing

        public static void CreateAndFillElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, object ElementValue)
        {
            // Always appends, so writing the same name twice leaves two elements, and the readers
            // see only the first.
            AddElement(xmlDoc, xmlNodeParent, ElementName, ToText(ElementValue));
        }

        public static void CreateAndFillElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, double ElementValue)
        {
            AddElement(xmlDoc, xmlNodeParent, ElementName, ToText(ElementValue));
        }

        public static void CreateAndFillElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, Color ElementValue)
        {
            AddElement(xmlDoc, xmlNodeParent, ElementName, ToText(ElementValue));
        }

        public static void CreateAndFillElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, Font ElementFont)
        {
            AddElement(xmlDoc, xmlNodeParent, ElementName, ToText(ElementFont));
        }

        public static void CreateAndFillElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, Image aImage)
        {
            AddElement(xmlDoc, xmlNodeParent, ElementName, ToText(aImage));
        }

        /// <summary>
        /// Bitmap derives from Image, so both overloads end in the same PNG encoding.
        /// </summary>
        public static void CreateAndFillElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, Bitmap aBitmap)
        {
            AddElement(xmlDoc, xmlNodeParent, ElementName, ToText(aBitmap));
        }

        /// <summary>
        /// As CreateAndFillElement, but an element of that name that is there already gets the
        /// new value instead of a second element.
        /// </summary>
        public static void CreateOrReplaceElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, object ElementValue)
        {
            // Setting InnerText replaces all child content of the existing element, not only its
            // text.
            GetOrCreateNode(xmlDoc, xmlNodeParent, ElementName).InnerText = ToText(ElementValue);
        }

        public static void CreateOrReplaceElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, double ElementValue)
        {
            GetOrCreateNode(xmlDoc, xmlNodeParent, ElementName).InnerText = ToText(ElementValue);
        }

        private static void AddElement(XmlDocument xmlDoc, XmlNode parent, string name, string text)
        {
            XmlElement element = xmlDoc.CreateElement(name);
            element.InnerText = text;
            parent.AppendChild(element);
        }

        private static string ToText(object value)
        {
            // Null is stored as an empty element. Every reader except the string one treats that
            // as missing, and the string reader returns an empty string.
            if (value == null)
            {
                return string.Empty;
            }
            if (value is Color)
            {
                // ToArgb packs alpha, red, green and blue into one signed int; opaque red,
                // 0xFFFF0000, is written as -65536, and the Color reader's int branch turns it
                // back into a colour.
                return ((Color)value).ToArgb().ToString(CultureInfo.InvariantCulture);
            }
            if (value is Font)
            {
                // The converter writes a culture-independent string with the font's name, size and
                // style, which the Font reader parses with the same converter.
                return TypeDescriptor.GetConverter(typeof(Font)).ConvertToInvariantString(value);
            }
            Image image = value as Image;
            if (image != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    // Saving as PNG keeps the pixels without loss, whatever the image's own
                    // format, and base64 turns the bytes into legal element text.
                    image.Save(stream, ImageFormat.Png);
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
            // The "R" round-trip format keeps every digit so the value reads back exactly, and the
            // invariant culture always uses a dot as the decimal separator.
            if (value is double)
            {
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            }
            if (value is float)
            {
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            }
            // Everything else, int and bool included, goes through Convert with the invariant
            // culture; bool becomes "True" or "False", which bool.TryParse accepts.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Reading

        public static string GetElement(XmlNode xmlNode, string ElementName, string strElementValue)
        {
            XmlNode node = GetNode(xmlNode, ElementName);
            // Unlike the other readers, this one returns an empty string for an existing but empty
            // element instead of the default.
            return node == null ? strElementValue : node.InnerText;
        }

        public static bool GetElement(XmlNode xmlNode, string ElementName, bool bElementValue)
        {
            bool value;
            // bool.TryParse ignores case and surrounding white space. A missing element gives null
            // text, which fails to parse, so the default is returned.
            return bool.TryParse(GetText(xmlNode, ElementName), out value) ? value : bElementValue;
        }

        public static char GetElement(XmlNode xmlNode, string ElementName, char cElementValue)
        {
            string text = GetText(xmlNode, ElementName);
            // Only the first character of the text is returned, and the rest is ignored.
            return string.IsNullOrEmpty(text) ? cElementValue : text[0];
        }

        public static short GetElement(XmlNode xmlNode, string ElementName, short sElementValue)
        {
            short value;
            // NumberStyles.Integer allows a sign and surrounding white space but no thousands
            // separator. A value outside the short range, such as "40000", fails to parse and
            // gives the default.
            return short.TryParse(GetText(xmlNode, ElementName), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : sElementValue;
        }

        public static int GetElement(XmlNode xmlNode, string ElementName, int iElementValue)
        {
            int value;
            return int.TryParse(GetText(xmlNode, ElementName), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : iElementValue;
        }

        public static double GetElement(XmlNode xmlNode, string ElementName, double dElementValue)
        {
            double value;
            // NumberStyles.Float accepts exponents such as "1E-05", which the "R" format can
            // write, but no thousands separators.
            return double.TryParse(GetText(xmlNode, ElementName), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : dElementValue;
        }

        public static float GetElement(XmlNode xmlNode, string ElementName, float dElementValue)
        {
            float value;
            return float.TryParse(GetText(xmlNode, ElementName), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : dElementValue;
        }

        public static Color GetElement(XmlNode xmlNode, string ElementName, Color dElementValue)
        {
            string text = GetText(xmlNode, ElementName);
            int argb;
            // The number written by ToText is tried first, and a known colour name such as "Red"
            // is also accepted. Anything else, including a name that FromName does not know, gives
            // the default.
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out argb))
            {
                return Color.FromArgb(argb);
            }
            if (!string.IsNullOrEmpty(text))
            {
                Color named = Color.FromName(text);
                if (named.IsKnownColor)
                {
                    return named;
                }
            }
            return dElementValue;
        }

        public static Font GetElement(XmlNode xmlNode, string ElementName, Font dElementValue)
        {
            string text = GetText(xmlNode, ElementName);
            if (string.IsNullOrEmpty(text))
            {
                return dElementValue;
            }
            try
            {
                // Parsing uses the same converter as the writer. A malformed string raises one of
                // the caught exception types and falls back to the default, while other exceptions
                // still propagate.
                return (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(text) ?? dElementValue;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is FormatException)
            {
                return dElementValue;
            }
        }

        public static Bitmap GetElement(XmlNode xmlNode, string ElementName, Bitmap strElementValue)
        {
            Image image = ReadImage(xmlNode, ElementName);
            // The result is a new Bitmap made from the decoded image.
            return image == null ? strElementValue : new Bitmap(image);
        }

        public static Image GetElement(XmlNode xmlNode, string ElementName, Image strElementValue)
        {
            return ReadImage(xmlNode, ElementName) ?? strElementValue;
        }

        private static string GetText(XmlNode xmlNode, string name)
        {
            // Returns null when the element is missing, which every TryParse above treats as a
            // failed parse.
            return GetNode(xmlNode, name)?.InnerText;
        }

        private static Image ReadImage(XmlNode xmlNode, string name)
        {
            string text = GetText(xmlNode, name);
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            try
            {
                // Text that is not valid base64 throws FormatException, and bytes that are not an
                // image throw ArgumentException. Both are caught and give null, so the caller's
                // default is used.
                using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(text)))
                using (Image image = Image.FromStream(stream))
                {
                    // Copying into a new Bitmap lets the stream and the decoded image be disposed
                    // here, since an image from Image.FromStream needs its stream kept open for as
                    // long as it is used.
                    return new Bitmap(image);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException)
            {
                return null;
            }
        }

        #endregion
    }
}
