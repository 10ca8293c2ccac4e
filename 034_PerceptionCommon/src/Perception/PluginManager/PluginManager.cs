namespace Perception.PluginManager
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using Perception.PluginManager.Delegates;
    using Perception.Win32;

    /// <summary>
    /// Finds the plug-ins of type T: Start loads each assembly of the folder and its subfolders that
    /// matches SearchPattern (a missing folder gives none) and keeps the public, non-abstract classes
    /// that implement T, by their assembly-qualified names. Excluded files and folders are skipped; an
    /// assembly is refused when PublicKeyCheckNeeded asks for the check and it does not carry the
    /// program's own public key, or when AssemblyCheckNeeded answers false. With LoadAllTypes the
    /// assemblies already loaded into the program (its own among them) are searched too. CreateAll
    /// creates one object of each type found.
    /// </summary>
    public class PluginManager<T> where T : class
    {
        private static readonly string[] s_StandardExclusions =
        {
            "System.*.dll", "System.dll", "Microsoft.*.dll", "mscorlib.dll", "netstandard.dll", "DevExpress*.dll",
            "xunit*.dll", "Newtonsoft.Json.dll", "OpenMcdf.dll", "NPOI*.dll", "ICSharpCode.*.dll", "*.resources.dll"
        };

        private readonly string m_strFolder;
        private readonly List<Regex> m_Exclusions = new List<Regex>();
        private readonly List<KeyValuePair<string, bool>> m_ExcludedFolders = new List<KeyValuePair<string, bool>>();
        private readonly Dictionary<string, Type> m_Types = new Dictionary<string, Type>();
        private readonly List<string> m_TypeNames = new List<string>();
        private readonly object m_Lock = new object();

        /// <summary>
        /// folder: where the plug-ins are; empty for the program's own folder.
        /// </summary>
        public PluginManager(string folder)
        {
            m_strFolder = string.IsNullOrEmpty(folder) ? AppDomain.CurrentDomain.BaseDirectory : folder;
            SearchPattern = "*.dll";
        }

        public string SearchPattern { get; set; }

        /// <summary>
        /// Plug-ins are always loaded into the program's own application domain here.
        /// </summary>
        public bool UseAppDomain { get; set; }

        public bool LoadAllTypes { get; set; }

        /// <summary>
        /// Asked with each assembly: true when only assemblies with the program's public key are
        /// accepted. Null: no check.
        /// </summary>
        public BoolDelegate PublicKeyCheckNeeded { get; set; }

        /// <summary>
        /// Asked with each assembly: false refuses it. Null: every assembly is accepted.
        /// </summary>
        public BoolDelegate AssemblyCheckNeeded { get; set; }

        /// <summary>
        /// The assembly-qualified names of the plug-in types found so far.
        /// </summary>
        public List<string> Types
        {
            get
            {
                lock (m_Lock)
                {
                    return new List<string>(m_TypeNames);
                }
            }
        }

        /// <summary>
        /// Whether the assembly file carries the program's own public key (the key all of the
        /// program's assemblies are signed with).
        /// </summary>
        public static bool CheckAssemblySignature(string path)
        {
            try
            {
                byte[] key = AssemblyName.GetAssemblyName(path).GetPublicKey();
                byte[] own = typeof(PluginManager<T>).Assembly.GetName().GetPublicKey();
                return key != null && own != null && key.Length > 0 && key.SequenceEqual(own);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Leaves out the framework's and outside libraries' files.
        /// </summary>
        public void AddStandardExclusions()
        {
            foreach (string exclusion in s_StandardExclusions)
            {
                AddExclusion(exclusion);
            }
        }

        /// <summary>
        /// Leaves out the files of this name (wildcards * and ? allowed).
        /// </summary>
        public void AddExclusion(string fileName)
        {
            string pattern = "^" + Regex.Escape(fileName).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            lock (m_Lock)
            {
                m_Exclusions.Add(new Regex(pattern, RegexOptions.IgnoreCase));
            }
        }

        /// <summary>
        /// Leaves out the folder (relative to the plug-in folder) and, with subFolders, the folders
        /// below it.
        /// </summary>
        public void ExcludeFolder(string folder, bool subFolders)
        {
            lock (m_Lock)
            {
                m_ExcludedFolders.Add(new KeyValuePair<string, bool>(Path.GetFullPath(Path.Combine(m_strFolder, folder)), subFolders));
            }
        }

        public void Start()
        {
            if (Directory.Exists(m_strFolder))
            {
                foreach (string file in Directory.GetFiles(m_strFolder, SearchPattern, SearchOption.AllDirectories))
                {
                    if (!IsExcluded(file))
                    {
                        LoadAssembly(file);
                    }
                }
            }
            if (LoadAllTypes)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (!assembly.IsDynamic && !IsExcluded(assembly.Location))
                    {
                        AddTypes(assembly);
                    }
                }
            }
        }

        /// <summary>
        /// Loads one assembly file and adds its plug-in types; false when it is refused or fails
        /// to load.
        /// </summary>
        public bool LoadAssembly(string fileName)
        {
            try
            {
                Assembly assembly = Assembly.LoadFrom(fileName);
                return AddTypes(assembly);
            }
            catch (Exception ex)
            {
                percLib32.PERC_LOG("Plug-in " + fileName + " not loaded: " + ex.Message, percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
                return false;
            }
        }

        public Type GetPluginType(string typeName)
        {
            lock (m_Lock)
            {
                Type type;
                return typeName != null && m_Types.TryGetValue(typeName, out type) ? type : null;
            }
        }

        /// <summary>
        /// The attributes of type A on the plug-in type; empty for an unknown type.
        /// </summary>
        public A[] GetAttributes<A>(string typeName) where A : Attribute
        {
            Type type = GetPluginType(typeName);
            return type == null ? new A[0] : type.GetCustomAttributes(typeof(A), false).Cast<A>().ToArray();
        }

        public List<string> FindAll(Predicate<Type> match)
        {
            lock (m_Lock)
            {
                return m_TypeNames.Where(name => match(m_Types[name])).ToList();
            }
        }

        public void RemoveTypes(IEnumerable<string> typeNames)
        {
            lock (m_Lock)
            {
                foreach (string name in typeNames)
                {
                    m_Types.Remove(name);
                    m_TypeNames.Remove(name);
                }
            }
        }

        public ReadOnlyCollection<T> CreateAll()
        {
            return CreateAll(type => true);
        }

        /// <summary>
        /// One new object of each plug-in type that match accepts; a type that cannot be created is
        /// left out.
        /// </summary>
        public ReadOnlyCollection<T> CreateAll(Predicate<Type> match)
        {
            List<Type> types;
            lock (m_Lock)
            {
                types = m_TypeNames.Select(name => m_Types[name]).Where(type => match(type)).ToList();
            }
            List<T> created = new List<T>();
            foreach (Type type in types)
            {
                try
                {
                    created.Add((T)Activator.CreateInstance(type));
                }
                catch (Exception ex)
                {
                    percLib32.PERC_LOG("Plug-in " + type.FullName + " not created: " + (ex.InnerException ?? ex).Message, percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
                }
            }
            return created.AsReadOnly();
        }

        private bool AddTypes(Assembly assembly)
        {
            BoolDelegate keyCheck = PublicKeyCheckNeeded;
            if (keyCheck != null && keyCheck(assembly) && !CheckAssemblySignature(assembly.Location))
            {
                return false;
            }
            BoolDelegate assemblyCheck = AssemblyCheckNeeded;
            if (assemblyCheck != null && !assemblyCheck(assembly))
            {
                return false;
            }

            Type[] types;
            try
            {
                types = assembly.GetExportedTypes();
            }
            catch (Exception ex)
            {
                percLib32.PERC_LOG("Plug-in types of " + assembly.FullName + " not read: " + ex.Message, percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
                return false;
            }

            lock (m_Lock)
            {
                foreach (Type type in types)
                {
                    if (type.IsClass && !type.IsAbstract && typeof(T).IsAssignableFrom(type) && !m_Types.ContainsKey(type.AssemblyQualifiedName))
                    {
                        m_Types.Add(type.AssemblyQualifiedName, type);
                        m_TypeNames.Add(type.AssemblyQualifiedName);
                    }
                }
            }
            return true;
        }

        private bool IsExcluded(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return true;
            }
            string name = Path.GetFileName(file);
            string folder = Path.GetFullPath(Path.GetDirectoryName(file));
            lock (m_Lock)
            {
                if (m_Exclusions.Any(exclusion => exclusion.IsMatch(name)))
                {
                    return true;
                }
                foreach (KeyValuePair<string, bool> excluded in m_ExcludedFolders)
                {
                    if (string.Equals(folder, excluded.Key, StringComparison.OrdinalIgnoreCase)
                        || (excluded.Value && folder.StartsWith(excluded.Key + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
