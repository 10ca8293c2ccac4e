namespace Perception.Serialization
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml;

    /// <summary>
    /// Brings a document written by XmlFormatter up to the types of this program: a type name
    /// that no longer resolves (its class moved to another assembly, or the assembly was
    /// renamed) is replaced by the type of the same full name among the program's assemblies.
    /// Names that resolve are left as they are.
    /// </summary>
    public class NodeReplacer : IDisposable
    {
        public NodeReplacer(Stream stream)
        {
            XmlDoc = new XmlDocument { XmlResolver = null };
            XmlDoc.Load(stream);
        }

        /// <summary>
        /// The document, changed by ReplaceAllNodes.
        /// </summary>
        public XmlDocument XmlDoc { get; private set; }

        /// <summary>
        /// Rewrites every type attribute that does not resolve; the number of names replaced.
        /// </summary>
        public int ReplaceAllNodes()
        {
            int replaced = 0;
            foreach (XmlAttribute attribute in XmlDoc.SelectNodes("//@t").Cast<XmlAttribute>().ToList())
            {
                if (XmlFormatter.ResolveType(attribute.Value) != null)
                {
                    continue;
                }
                Type type = FindByFullName(attribute.Value);
                if (type != null)
                {
                    attribute.Value = type.AssemblyQualifiedName;
                    replaced++;
                }
            }
            return replaced;
        }

        /// <summary>
        /// The document as a new stream, at its start.
        /// </summary>
        public Stream ToStream()
        {
            MemoryStream stream = new MemoryStream();
            XmlDoc.Save(stream);
            stream.Position = 0;
            return stream;
        }

        public void Dispose()
        {
            XmlDoc = null;
        }

        private static Type FindByFullName(string assemblyQualifiedName)
        {
            int comma = assemblyQualifiedName.IndexOf(',');
            if (assemblyQualifiedName.IndexOf('[') >= 0 || comma <= 0)
            {
                return null;
            }
            string fullName = assemblyQualifiedName.Substring(0, comma).Trim();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(fullName, false);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
    }
}
