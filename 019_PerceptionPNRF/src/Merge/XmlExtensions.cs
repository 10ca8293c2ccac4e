/*
 * Small helpers that read, write and copy child elements of XML nodes selected by XPath name, used
 * to merge nodes across separate documents.
 */
using System.Xml;

namespace Perception.PNRF.Merge
{
    public static class XmlExtensions
    {
        public static string GetValue(this XmlNode node, string elementName)
        {
            var cNode = node.SelectSingleNode(elementName);
            // A missing element and an empty one both come back as an empty string.
            if (cNode == null) { return string.Empty; }
            return cNode.InnerText;
        }

        public static void SetValue(this XmlNode node, string elementName, string value)
        {
            var cNode = node.SelectSingleNode(elementName);
            // Does nothing when the element is absent.
            if (cNode != null) { cNode.InnerText = value; }
        }

        public static void MergeNodes(this XmlDocument doc, string name, XmlNodeList items)
        {
            var node = doc.DocumentElement.SelectSingleNode(name);
            MergeNodes(node, items);
        }

        public static void MergeNodes(this XmlNode node, XmlNodeList items)
        {
            foreach (XmlNode item in items)
            {
                node.MergeNode(item);
            }
        }

        public static void MergeNode(this XmlNode node, XmlNode newNode)
        {
            // A node from another XmlDocument can't be appended directly, so it is deep-copied
            // into the target's document first; the source is left untouched.
            var imported = node.OwnerDocument.ImportNode(newNode, true);
            node.AppendChild(imported);
        }
    }
}
