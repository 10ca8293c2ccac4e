/*
 * Keeps an older entry point for XML reading and writing: each static method passes its arguments
 * unchanged to the same-named method of Perception.XmlTools.XmlHelper and returns that method's
 * result, adding no logic of its own. Every member carries the Obsolete attribute, so each call
 * still compiles but draws a compiler warning that points callers to the XmlTools class. No state
 * is kept and no call order is needed. Because this class sits in namespace Perception.UserKeys,
 * code inside that namespace that writes the bare name XmlHelper binds to this class and not the
 * imported one. Code there that wants the XmlTools version must qualify it fully, as the other
 * files do.
 */
using System;
using System.Xml;
using Perception.XmlTools;

namespace Perception.UserKeys
{
    /// <summary>
    /// Helper class for XmlDocument handling
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// Creates an xml node as child of given parent node
        /// </summary>
        /// <param name="xmlDoc">The xml document.</param>
        /// <param name="xmlParent">The parent node</param>
        /// <param name="strName">Name of the child node</param>
        /// <returns>The newly created node
        /// <p>
        /// or </p>
        /// if it already exists, the existing one (and the name is changed to the given one)
        /// </returns>
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static XmlNode CreateNode(XmlDocument xmlDoc, XmlNode xmlParent, string strName)
        {
           // Forwards the same document, parent and name, and returns whatever the XmlTools
           // version returns, as is.
           return Perception.XmlTools.XmlHelper.CreateNode(xmlDoc, xmlParent, strName);
        }
        /// <summary>
        /// Gets a node from the given parent node specified by its name.
        /// </summary>
        /// <param name="xmlParent">The parent.</param>
        /// <param name="strName">Name of the child node.</param>
        /// <returns>The child node or null, if failed</returns>
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static XmlNode GetNode(XmlNode xmlParent, string strName)
        {
            // This is a pure pass-through, so any exception from the XmlTools lookup reaches the
            // caller, since nothing here catches it.
            return Perception.XmlTools.XmlHelper.GetNode(xmlParent, strName);
        }

        /// <summary>
        /// The image overloads are chosen at compile time by the argument's declared type. Because
        /// Bitmap derives from Image, a value typed Bitmap binds to the Bitmap overload below,
        /// while one typed Image binds here.
        /// </summary>
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static void CreateAndFillElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, System.Drawing.Image aImage)
        {
            Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeParent, ElementName, aImage);
        }
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static void CreateAndFillElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, System.Drawing.Bitmap aBitmap)
        {
            Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeParent, ElementName, aBitmap);
        }
        /// <summary>
        /// This is the catch-all writer: a value whose static type matches none of the more
        /// specific overloads is boxed and sent here, for example a bool or a string.
        /// </summary>
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static void CreateAndFillElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, object ElementValue)
        {
            Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeParent, ElementName, ElementValue);
        }
        /// <summary>
        /// An int or float argument binds here rather than to the object overload, because an
        /// implicit numeric conversion to double beats boxing to object in overload resolution.
        /// </summary>
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static void CreateAndFillElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, double ElementValue)
        {
            Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeParent, ElementName, ElementValue);
        }
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static void CreateAndFillElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, System.Drawing.Color ElementValue)
        {
            Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeParent, ElementName, ElementValue);
        }
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static void CreateAndFillElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, System.Drawing.Font ElementFont)
        {
            Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlNodeParent, ElementName, ElementFont);

        }
        /// <summary>
        /// The CreateOrReplaceElement pair forwards in the same way. Its object and double
        /// overloads split arguments just as the CreateAndFillElement ones above do.
        /// </summary>
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static void CreateOrReplaceElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, object ElementValue)
        {
            Perception.XmlTools.XmlHelper.CreateOrReplaceElement(xmlDoc, xmlNodeParent, ElementName, ElementValue);
        }
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static void CreateOrReplaceElement(XmlDocument xmlDoc, XmlNode xmlNodeParent, string ElementName, double ElementValue)
        {
            Perception.XmlTools.XmlHelper.CreateOrReplaceElement(xmlDoc, xmlNodeParent, ElementName, ElementValue);
        }
        /// <summary>
        /// In each GetElement overload, the static type of the third argument picks the overload
        /// and with it the return type, so GetElement(node, "Hidden", false) returns a bool.
        /// </summary>
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static bool GetElement(XmlNode xmlNode, string ElementName, bool bElementValue)
        {
            return Perception.XmlTools.XmlHelper.GetElement(xmlNode, ElementName, bElementValue);
        }
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static char GetElement(XmlNode xmlNode, string ElementName, char cElementValue)
        {
            return Perception.XmlTools.XmlHelper.GetElement(xmlNode, ElementName, cElementValue);
        }
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static short GetElement(XmlNode xmlNode, string ElementName, short sElementValue)
        {
            return Perception.XmlTools.XmlHelper.GetElement(xmlNode, ElementName, sElementValue);
        }
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static int GetElement(XmlNode xmlNode, string ElementName, int iElementValue)
        {
            return Perception.XmlTools.XmlHelper.GetElement(xmlNode, ElementName, iElementValue);
        }
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static double GetElement(XmlNode xmlNode, string ElementName, double dElementValue)
        {
            return Perception.XmlTools.XmlHelper.GetElement(xmlNode, ElementName, dElementValue);
        }
        /// <summary>
        /// A float argument binds here and not to the double overload, because an identity match is
        /// better than a widening conversion. The result is a float as well.
        /// </summary>
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static float GetElement(XmlNode xmlNode, string ElementName, float dElementValue)
        {
            return Perception.XmlTools.XmlHelper.GetElement(xmlNode, ElementName, dElementValue);
        }
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static System.Drawing.Color GetElement(XmlNode xmlNode, string ElementName, System.Drawing.Color dElementValue)
        {
            return Perception.XmlTools.XmlHelper.GetElement(xmlNode, ElementName, dElementValue);
        }
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static System.Drawing.Font GetElement(XmlNode xmlNode, string ElementName, System.Drawing.Font dElementValue)
        {
            return Perception.XmlTools.XmlHelper.GetElement(xmlNode, ElementName, dElementValue);
        }
        /// <summary>
        /// A string argument picks this overload. A bare null literal fails to compile here as
        /// ambiguous between the unrelated reference-type overloads (string, Font, Bitmap) unless
        /// it is cast.
        /// </summary>
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static string GetElement(XmlNode xmlNode, string ElementName, string strElementValue)
        {
            return Perception.XmlTools.XmlHelper.GetElement(xmlNode, ElementName, strElementValue);
        }

        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static System.Drawing.Bitmap GetElement(XmlNode xmlNode, string ElementName, System.Drawing.Bitmap strElementValue)
        {
            return Perception.XmlTools.XmlHelper.GetElement(xmlNode, ElementName, strElementValue);
        }

        /// <summary>
        /// This is only a presence test: unlike GetElement it takes no value and returns the
        /// XmlTools answer as is.
        /// </summary>
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static bool ContainsElement(XmlNode xmlNode, string ElementName)
        {
            return Perception.XmlTools.XmlHelper.ContainsElement(xmlNode, ElementName);
        }

        /// <summary>
        /// This is the Image overload of the reader. As with the writers, an argument typed Bitmap
        /// binds to the Bitmap overload instead.
        /// </summary>
        [Obsolete("Use XmlTools.XmlHelper instead.")]
        public static System.Drawing.Image GetElement(XmlNode xmlNode, string ElementName, System.Drawing.Image strElementValue)
        {
            return Perception.XmlTools.XmlHelper.GetElement(xmlNode, ElementName, strElementValue);
        }
    }
}
