/*
 * Pairs a sheet type with a startup behavior and round-trips the pair through XML. The XmlNode
 * constructor reads "Behavior" and "Type" child elements, and Save writes those same children
 * under an element named by its second argument. Behavior is stored as its integer value, and the
 * type as its assembly-qualified name.
 */
using System;
using System.Xml;

namespace Perception {

    internal class StartupDescriptor {

        private SheetStartupBehavior m_StartupBehavior;
        private Type m_SheetType;

        internal SheetStartupBehavior StartupBehavior {
            get { return m_StartupBehavior; }
            set { m_StartupBehavior = value; }
        }

        public Type SheetType {
            get { return m_SheetType; }
            set { m_SheetType = value; }
        }

        public StartupDescriptor(Type sheetType, SheetStartupBehavior behavior) =>
            (m_SheetType, m_StartupBehavior) = (sheetType, behavior);

        public StartupDescriptor(XmlNode node) {
            //  Get the Startup Behavior
            XmlNode child = node.SelectSingleNode("Behavior");
            // A missing Behavior child ends construction here, so Type is never read and both
            // fields keep their defaults.
            if (child == null) { return; }

            if (long.TryParse(child.InnerText, out long behaviorValue)) {
                // Text such as "2" parses to 2 and is cast to the enum; unparseable text leaves
                // the default but still goes on to read Type.
                m_StartupBehavior = (SheetStartupBehavior)((int)behaviorValue);
            }

            //  Get the Type
            child = node.SelectSingleNode("Type");
            if (child == null) { return; }

            // Type.GetType returns null when the name cannot be resolved, leaving SheetType null.
            m_SheetType = Type.GetType(child.InnerText);
        }

        internal XmlElement Save(XmlDocument xmlDoc, string p) {

            //  Naming node.
            XmlElement startNode = xmlDoc.CreateElement(p);

            //  Save Behavior.
            XmlElement behaviorNode = xmlDoc.CreateElement("Behavior");
            behaviorNode.InnerText = ((int)m_StartupBehavior).ToString();

            startNode.AppendChild(behaviorNode);

            //  Save Type Name
            XmlElement typeNode = xmlDoc.CreateElement("Type");
            // The assembly-qualified name is what lets the XmlNode constructor resolve the type
            // again through Type.GetType.
            typeNode.InnerText = m_SheetType.AssemblyQualifiedName;

            startNode.AppendChild(typeNode);

            return startNode;
        }
    }
}
