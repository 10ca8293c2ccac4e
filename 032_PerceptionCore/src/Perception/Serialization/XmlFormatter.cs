/*
 * Writes an object graph as XML and reads it back under the IFormatter contract. Serialize builds
 * an XmlDocument through a Writer that walks the graph depth-first, giving each reference-type
 * object an id when first met and a ref element afterwards. Deserialize hands the first element
 * under the root to a Reader. The Reader creates each object without running its constructor and
 * registers it by id before reading members, so back references resolve. It then fills the object
 * through a surrogate, its deserialization constructor or its fields. Callbacks are queued for
 * Finish, which runs them after the whole graph stands.
 */
namespace Perception.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Writes an object graph as XML text and reads it back, like the binary formatter: objects
    /// that implement ISerializable through GetObjectData and their deserialization constructor,
    /// [Serializable] objects through their fields, surrogates where the selector has one.
    /// An object that is referenced twice is written once and referenced by its id.
    /// Layout: &lt;DocumentElementName version="Version"&gt;&lt;ObjectRootName t="type" id="1"&gt;
    /// with one &lt;m n="name" t="type"&gt; element a member (text for simple values, null="1"
    /// for null, ref="id" for an object written before).
    /// </summary>
    public class XmlFormatter : IFormatter
    {
        /// <summary>
        /// Element name of every member and every array item.
        /// </summary>
        private const string c_Member = "m";

        public XmlFormatter()
            : this(null, new StreamingContext(StreamingContextStates.All))
        {
        }

        public XmlFormatter(ISurrogateSelector selector, StreamingContext context)
        {
            SurrogateSelector = selector;
            Context = context;
            DocumentElementName = "document";
            ObjectRootName = "object";
        }

        /// <summary>
        /// Name of the document's root element.
        /// </summary>
        public string DocumentElementName { get; set; }

        /// <summary>
        /// Name of the element that holds the serialized object.
        /// </summary>
        public string ObjectRootName { get; set; }

        /// <summary>
        /// Version written with the document (the program's version).
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// When set, it gets the first chance to map each assembly-qualified type name that is read
        /// back.
        /// </summary>
        public SerializationBinder Binder { get; set; }

        public StreamingContext Context { get; set; }

        public ISurrogateSelector SurrogateSelector { get; set; }

        #region Serialize

        public void Serialize(Stream serializationStream, object graph)
        {
            XmlDocument document = new XmlDocument();
            // EncodeLocalName escapes characters that XML names do not allow, so any configured
            // name gives a valid element; a space, for example, becomes _x0020_.
            XmlElement root = document.CreateElement(XmlConvert.EncodeLocalName(DocumentElementName));
            if (Version != null)
            {
                root.SetAttribute("version", Version);
            }
            document.AppendChild(root);

            Writer writer = new Writer(this, document);
            root.AppendChild(writer.Write(XmlConvert.EncodeLocalName(ObjectRootName), null, graph));

            // Writes without a byte-order mark and indented. CloseOutput false leaves the caller's
            // stream open after the writer is disposed.
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false), CloseOutput = false };
            using (XmlWriter xmlWriter = XmlWriter.Create(serializationStream, settings))
            {
                document.Save(xmlWriter);
            }
        }

        private sealed class Writer
        {
            private readonly XmlFormatter m_formatter;
            private readonly XmlDocument m_document;
            /// <summary>
            /// Keys by object identity, not Equals, so two equal but distinct objects get separate
            /// ids.
            /// </summary>
            private readonly Dictionary<object, int> m_ids = new Dictionary<object, int>(ReferenceComparer.Instance);

            public Writer(XmlFormatter formatter, XmlDocument document)
            {
                m_formatter = formatter;
                m_document = document;
            }

            /// <summary>
            /// Builds the element for one value; memberName is null for the root and for array
            /// items. The checks run in order: null, simple value, back reference, array, and then
            /// surrogate, ISerializable or fields.
            /// </summary>
            public XmlElement Write(string elementName, string memberName, object value)
            {
                XmlElement element = m_document.CreateElement(elementName);
                if (memberName != null)
                {
                    element.SetAttribute("n", memberName);
                }
                if (value == null)
                {
                    element.SetAttribute("null", "1");
                    return element;
                }

                Type type = value.GetType();
                string text;
                // Simple values are handled before the id step, so a string gets no id and is
                // written in full wherever it appears.
                if (TryFormatSimple(value, out text))
                {
                    element.SetAttribute("t", TypeName(type));
                    SetText(element, text);
                    return element;
                }

                int id;
                // Only reference types get ids. A struct is written in full each time, since a
                // boxed copy has no shared identity.
                if (!type.IsValueType)
                {
                    if (m_ids.TryGetValue(value, out id))
                    {
                        element.SetAttribute("ref", id.ToString(CultureInfo.InvariantCulture));
                        return element;
                    }
                    // Ids count from 1 in the order objects are first met: the root gets 1, its
                    // first non-simple member 2, and so on.
                    id = m_ids.Count + 1;
                    // The object is registered before its members are written, so a cycle back to
                    // it becomes a ref instead of endless recursion.
                    m_ids.Add(value, id);
                    element.SetAttribute("id", id.ToString(CultureInfo.InvariantCulture));
                }

                Array array = value as Array;
                if (array != null)
                {
                    if (array.Rank != 1)
                    {
                        throw new SerializationException("Only one-dimensional arrays can be written: " + type);
                    }
                    element.SetAttribute("t", TypeName(type));
                    // The Reader sizes the array from the count of child elements, not from this
                    // attribute.
                    element.SetAttribute("length", array.Length.ToString(CultureInfo.InvariantCulture));
                    for (int i = 0; i < array.Length; i++)
                    {
                        element.AppendChild(Write(c_Member, null, array.GetValue(i)));
                    }
                    return element;
                }

                SerializationInfo info = new SerializationInfo(type, new FormatterConverter());
                ISurrogateSelector selectorFound;
                // The surrogate is asked first, so it takes precedence over ISerializable and
                // field serialization. OnSerializing methods do not run for surrogated objects.
                ISerializationSurrogate surrogate = m_formatter.SurrogateSelector?.GetSurrogate(type, m_formatter.Context, out selectorFound);
                if (surrogate != null)
                {
                    surrogate.GetObjectData(value, info, m_formatter.Context);
                    element.SetAttribute("t", TypeName(type));
                }
                else if (value is ISerializable)
                {
                    // OnSerializing methods run before GetObjectData, so the object can prepare
                    // its state.
                    InvokeCallbacks(value, typeof(OnSerializingAttribute), m_formatter.Context);
                    ((ISerializable)value).GetObjectData(info, m_formatter.Context);
                    // GetObjectData may name another type to be created when reading.
                    element.SetAttribute("t", info.ObjectType == type ? TypeName(type) : info.FullTypeName + ", " + info.AssemblyName);
                }
                else if (type.IsSerializable)
                {
                    InvokeCallbacks(value, typeof(OnSerializingAttribute), m_formatter.Context);
                    // GetSerializableMembers returns the instance fields of the type and its
                    // serializable bases, leaving out NonSerialized ones. FieldName prefixes
                    // inherited fields, so same-named fields in base classes do not collide.
                    MemberInfo[] members = FormatterServices.GetSerializableMembers(type, m_formatter.Context);
                    object[] values = FormatterServices.GetObjectData(value, members);
                    for (int i = 0; i < members.Length; i++)
                    {
                        info.AddValue(FieldName(type, members[i]), values[i]);
                    }
                    element.SetAttribute("t", TypeName(type));
                }
                else
                {
                    throw new SerializationException("Type '" + type.FullName + "' in assembly '" + type.Assembly.FullName + "' is not marked as serializable.");
                }

                // Each entry becomes an m element in the order it was added to info, written by
                // recursing into Write.
                foreach (SerializationEntry entry in info)
                {
                    element.AppendChild(Write(c_Member, entry.Name, entry.Value));
                }
                return element;
            }

            private static void SetText(XmlElement element, string text)
            {
                if (text.Any(c => !XmlConvert.IsXmlChar(c) && !char.IsSurrogate(c)) || text.Trim().Length != text.Length || text.Contains('\r'))
                {
                    // Kept exactly, whatever characters the text holds.
                    element.SetAttribute("enc", "base64");
                    text = Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
                }
                element.InnerText = text;
            }
        }

        #endregion

        #region Deserialize

        public object Deserialize(Stream serializationStream)
        {
            // With a null resolver, DTDs and external entities named in the document are not
            // fetched.
            XmlDocument document = new XmlDocument { XmlResolver = null };
            document.Load(serializationStream);
            // Takes the first child element of the document element whatever it is named, so
            // DocumentElementName, ObjectRootName and version are not checked on reading.
            XmlElement root = document.DocumentElement?.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            if (root == null)
            {
                throw new SerializationException("The document holds no object.");
            }
            Reader reader = new Reader(this);
            object result = reader.Read(root);
            // Finish must follow Read, so that callbacks run only after every object has been
            // filled.
            reader.Finish();
            return result;
        }

        private sealed class Reader
        {
            private readonly XmlFormatter m_formatter;
            /// <summary>
            /// Maps the text of an id attribute to its object. Entries are made before members are
            /// read, so refs from inside an object resolve to the partly built instance.
            /// </summary>
            private readonly Dictionary<string, object> m_objects = new Dictionary<string, object>();
            /// <summary>
            /// Objects in the order they were completed, which is post-order, so inner objects come
            /// before the objects holding them.
            /// </summary>
            private readonly List<object> m_completed = new List<object>();

            public Reader(XmlFormatter formatter)
            {
                m_formatter = formatter;
            }

            public object Read(XmlElement element)
            {
                if (element.GetAttribute("null") == "1")
                {
                    return null;
                }
                // A ref must name an id met earlier in document order, which holds because the
                // Writer writes the first occurrence before any ref to it.
                string reference = element.GetAttribute("ref");
                if (reference.Length > 0)
                {
                    object target;
                    if (!m_objects.TryGetValue(reference, out target))
                    {
                        throw new SerializationException("Reference to an unknown object: " + reference);
                    }
                    return target;
                }

                Type type = ResolveType(element.GetAttribute("t"));
                // For a complex element this concatenates its descendants' text, but it is only
                // used when the type turns out to be simple.
                string text = element.InnerText;
                if (element.GetAttribute("enc") == "base64")
                {
                    text = Encoding.UTF8.GetString(Convert.FromBase64String(text));
                }
                object simple;
                // TryParseSimple returns false only for types it does not handle, so complex types
                // go on below. Malformed text throws instead.
                if (TryParseSimple(type, text, out simple))
                {
                    return simple;
                }

                List<XmlElement> children = element.ChildNodes.OfType<XmlElement>().ToList();
                string id = element.GetAttribute("id");

                if (type.IsArray)
                {
                    // The length comes from the child elements.
                    Array array = Array.CreateInstance(type.GetElementType(), children.Count);
                    Register(id, array);
                    for (int i = 0; i < children.Count; i++)
                    {
                        array.SetValue(Read(children[i]), i);
                    }
                    return array;
                }

                // No constructor or field initializer runs here; the members are filled below.
                object obj = FormatterServices.GetUninitializedObject(type);
                Register(id, obj);
                SerializationInfo info = new SerializationInfo(type, new FormatterConverter());
                foreach (XmlElement child in children)
                {
                    object value = Read(child);
                    // Each value is added with its runtime type, and a null member is typed as
                    // object. Two children with the same n make AddValue throw.
                    info.AddValue(child.GetAttribute("n"), value, value?.GetType() ?? typeof(object));
                }

                ISurrogateSelector selectorFound;
                ISerializationSurrogate surrogate = m_formatter.SurrogateSelector?.GetSurrogate(type, m_formatter.Context, out selectorFound);
                if (surrogate != null)
                {
                    // A surrogate may return a replacement object; null keeps the uninitialized
                    // one.
                    obj = surrogate.SetObjectData(obj, info, m_formatter.Context, m_formatter.SurrogateSelector) ?? obj;
                }
                else if (typeof(ISerializable).IsAssignableFrom(type))
                {
                    InvokeCallbacks(obj, typeof(OnDeserializingAttribute), m_formatter.Context);
                    // The deserialization constructor may be private or protected. It is invoked
                    // on the object already created, so the instance registered by id stays the
                    // same.
                    ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                        new[] { typeof(SerializationInfo), typeof(StreamingContext) }, null);
                    if (constructor == null)
                    {
                        throw new SerializationException("The constructor to deserialize an object of type '" + type.FullName + "' was not found.");
                    }
                    try
                    {
                        constructor.Invoke(obj, new object[] { info, m_formatter.Context });
                    }
                    catch (TargetInvocationException ex) when (ex.InnerException != null)
                    {
                        // Rethrows the exception the constructor itself threw, instead of the
                        // reflection wrapper around it.
                        throw ex.InnerException;
                    }
                }
                else
                {
                    InvokeCallbacks(obj, typeof(OnDeserializingAttribute), m_formatter.Context);
                    MemberInfo[] members = FormatterServices.GetSerializableMembers(type, m_formatter.Context);
                    Dictionary<string, object> values = new Dictionary<string, object>();
                    foreach (SerializationEntry entry in info)
                    {
                        values[entry.Name] = entry.Value;
                    }
                    List<MemberInfo> found = new List<MemberInfo>();
                    List<object> data = new List<object>();
                    foreach (MemberInfo member in members)
                    {
                        object value;
                        // Fields with no element in the XML keep their default of zero or null,
                        // and XML entries that match no field are ignored.
                        if (values.TryGetValue(FieldName(type, member), out value))
                        {
                            found.Add(member);
                            data.Add(value);
                        }
                    }
                    FormatterServices.PopulateObjectMembers(obj, found.ToArray(), data.ToArray());
                }

                IObjectReference objectReference = obj as IObjectReference;
                if (objectReference != null)
                {
                    // GetRealObject may return a different object. m_objects is updated below, so
                    // only refs read after this point get the real object.
                    obj = objectReference.GetRealObject(m_formatter.Context);
                }
                if (id.Length > 0)
                {
                    m_objects[id] = obj;
                }
                if (obj is IDeserializationCallback && IsFrameworkType(obj.GetType()))
                {
                    // The framework's collections (Dictionary, HashSet, ...) are rebuilt at once
                    // from their items, which stand already, so that the object holding one can
                    // use it in its own deserialization constructor.
                    ((IDeserializationCallback)obj).OnDeserialization(null);
                }
                else
                {
                    // Every other object waits for Finish, so its callbacks see the graph fully
                    // read.
                    m_completed.Add(obj);
                }
                return obj;
            }

            /// <summary>
            /// Runs the deserialization callbacks once the whole graph stands, inner objects first.
            /// </summary>
            public void Finish()
            {
                // Because the order is post-order, inner objects are called before their holders.
                // OnDeserialized methods run for every queued object, whether or not it implements
                // the callback interface.
                foreach (object obj in m_completed)
                {
                    (obj as IDeserializationCallback)?.OnDeserialization(null);
                    InvokeCallbacks(obj, typeof(OnDeserializedAttribute), m_formatter.Context);
                }
            }

            private void Register(string id, object obj)
            {
                // An empty id means the value is a struct; the Writer gives ids only to reference
                // types.
                if (id.Length > 0)
                {
                    m_objects[id] = obj;
                }
            }

            private Type ResolveType(string name)
            {
                Type type = null;
                if (m_formatter.Binder != null)
                {
                    // Splits at the first comma outside brackets. In "List`1[[A.B, Lib]],
                    // mscorlib", the split comes after "]]", so the binder gets the assembly
                    // "mscorlib" and the full generic type name. A name with no comma, such as a
                    // core-library FullName, skips the binder.
                    int comma = SplitIndex(name);
                    if (comma > 0)
                    {
                        type = m_formatter.Binder.BindToType(name.Substring(comma + 1).Trim(), name.Substring(0, comma).Trim());
                    }
                }
                // If the binder gives null, the formatter's own loose lookup is used.
                type = type ?? XmlFormatter.ResolveType(name);
                if (type == null)
                {
                    throw new SerializationException("Unable to find the type '" + name + "'.");
                }
                return type;
            }
        }

        #endregion

        #region Types and values

        /// <summary>
        /// Finds the type of a name written by the formatter, whatever version its assemblies
        /// have now; null when it is not found.
        /// </summary>
        public static Type ResolveType(string name)
        {
            // An empty name gives null instead of an error.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            try
            {
                // throwOnError is false, and the remaining load failures are caught below, so an
                // unresolvable name gives null.
                return Type.GetType(name, LoadAssembly, FindType, false);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is TypeLoadException || ex is IOException || ex is NullReferenceException)
            {
                return null;
            }
        }

        private static Type FindType(Assembly assembly, string name, bool ignoreCase)
        {
            // A null assembly means the name had no assembly part, and Type.GetType then searches
            // the calling assembly and the core library.
            return assembly != null ? assembly.GetType(name, false, ignoreCase) : Type.GetType(name, false, ignoreCase);
        }

        private static Assembly LoadAssembly(AssemblyName name)
        {
            // Prefers an already loaded assembly with the same simple name, ignoring case,
            // version, culture and key.
            Assembly loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => string.Equals(a.GetName().Name, name.Name, StringComparison.OrdinalIgnoreCase));
            if (loaded != null)
            {
                return loaded;
            }
            try
            {
                // Loads by simple name only, so the version recorded in the XML need not match. A
                // missing file (FileNotFoundException is an IOException) gives null.
                return Assembly.Load(new AssemblyName(name.Name));
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the index of the first comma outside square brackets, or -1 when there is none.
        /// For "X`1[[Y, B]], A", the commas inside the brackets are skipped.
        /// </summary>
        private static int SplitIndex(string assemblyQualifiedName)
        {
            int depth = 0;
            for (int i = 0; i < assemblyQualifiedName.Length; i++)
            {
                char c = assemblyQualifiedName[i];
                if (c == '[')
                {
                    depth++;
                }
                else if (c == ']')
                {
                    depth--;
                }
                else if (c == ',' && depth == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        private static string TypeName(Type type)
        {
            // Non-generic core-library types are written by FullName only, such as "System.Int32".
            // Everything else is assembly-qualified, including core generics, whose type arguments
            // may come from other assemblies.
            return type.Assembly == typeof(object).Assembly && !type.IsGenericType ? type.FullName : type.AssemblyQualifiedName;
        }

        private static bool IsFrameworkType(Type type)
        {
            // Covers the core library, System.dll (home of Uri) and System.Core.dll (home of
            // Enumerable and HashSet).
            return type.Assembly == typeof(object).Assembly || type.Assembly == typeof(Uri).Assembly || type.Assembly == typeof(Enumerable).Assembly;
        }

        private static string FieldName(Type type, MemberInfo member)
        {
            // Inherited fields get the declaring type's simple name and "+" in front; for example,
            // field m_x declared in Base gives "Base+m_x". Writer and Reader both use this, so the
            // names match.
            return member.DeclaringType == type ? member.Name : member.DeclaringType.Name + "+" + member.Name;
        }

        private static bool TryFormatSimple(object value, out string text)
        {
            text = null;
            Type type = value.GetType();
            if (value is string)
            {
                text = (string)value;
            }
            else if (type.IsEnum)
            {
                // Enums are written as their underlying number; for example, DayOfWeek.Monday
                // becomes "1".
                text = Convert.ToString(Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            }
            else if (value is double)
            {
                // The "R" format round-trips every bit, so 0.1 reads back exactly. NaN and the
                // infinities are written as "NaN", "Infinity" and "-Infinity".
                text = ((double)value).ToString("R", CultureInfo.InvariantCulture);
            }
            else if (value is float)
            {
                text = ((float)value).ToString("R", CultureInfo.InvariantCulture);
            }
            else if (value is DateTime)
            {
                // The "o" format keeps the ticks and Kind, which RoundtripKind restores on
                // reading.
                text = ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            }
            else if (value is TimeSpan)
            {
                text = ((TimeSpan)value).ToString("c", CultureInfo.InvariantCulture);
            }
            else if (value is Guid)
            {
                text = value.ToString();
            }
            else if (value is Type)
            {
                // Read back through the same loose ResolveType lookup.
                text = ((Type)value).AssemblyQualifiedName;
            }
            else if (type.IsPrimitive || value is decimal)
            {
                // The remaining primitives and decimal use invariant text, so 1.5m becomes "1.5"
                // and true becomes "True".
                text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return text != null;
        }

        private static bool TryParseSimple(Type type, string text, out object value)
        {
            value = null;
            if (type == typeof(string))
            {
                value = text;
            }
            else if (type.IsEnum)
            {
                // Parses the number and maps it to the enum, even when no member has that value.
                value = Enum.ToObject(type, Convert.ChangeType(text, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
            }
            else if (type == typeof(DateTime))
            {
                value = DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            else if (type == typeof(TimeSpan))
            {
                value = TimeSpan.ParseExact(text, "c", CultureInfo.InvariantCulture);
            }
            else if (type == typeof(Guid))
            {
                value = new Guid(text);
            }
            else if (typeof(Type).IsAssignableFrom(type))
            {
                value = ResolveType(text);
            }
            else if (type == typeof(char))
            {
                // Handled before the other primitives, because converting a string to char needs
                // exactly one character. Empty text gives '\0'.
                value = text.Length > 0 ? text[0] : '\0';
            }
            else if (type.IsPrimitive || type == typeof(decimal))
            {
                value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            return value != null;
        }

        private static void InvokeCallbacks(object obj, Type attribute, StreamingContext context)
        {
            // Walks from the most derived type up to its bases. DeclaredOnly at each level finds
            // private callbacks in base classes, and the derived class's methods run first.
            for (Type type = obj.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.IsDefined(attribute, false))
                    {
                        // Each callback must take a single StreamingContext parameter; otherwise
                        // Invoke throws.
                        method.Invoke(obj, new object[] { context });
                    }
                }
            }
        }

        /// <summary>
        /// Compares by identity and hashes with RuntimeHelpers.GetHashCode, ignoring any Equals or
        /// GetHashCode override, so the two always agree.
        /// </summary>
        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }

        #endregion
    }
}
