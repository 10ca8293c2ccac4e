/*
 * Builds a single, process-wide catalogue of real-time formula functions, keyed by their names
 * without regard to case, from plugin assemblies loaded through a PluginManager. Each Add loads
 * one assembly and then CreateFunctionInfos asks the manager for instances of every type not yet
 * seen. Each instance is wrapped in RTFunctionInfo and filed as licensed or unlicensed. Name
 * clashes are settled by AddToCollection: a function from the standard assembly displaces any
 * other, otherwise the newcomer is refused. Refused types are remembered so they are never created
 * again. Enumeration, the indexer and IsStandardPerceptionFunction see only the licensed set.
 */
using Perception.Common;
using Perception.FormulaDatabase.Functions;
using Perception.PluginManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.Functions
{
    #region Class RTFunctionInfos

    public sealed class RTFunctionInfos : IEnumerable<IRTFunctionInfo>
    {
        #region Private nested class RTFunctionInfo

        /// <summary>
        /// Wraps one function instance with facts derived from its type: its assembly name and
        /// file, whether that assembly is the standard one, and whether the license check allows
        /// it.
        /// </summary>
        private class RTFunctionInfo
        {
            #region Private data

            /// <summary>
            /// Holds assembly simple names in lower case; the static constructor seeds it with this
            /// library's own name.
            /// </summary>
            private static List<string> AssemblyWhiteList;

            private string m_AssemblyName;
            private string m_AssemblyFile;

            #endregion

            #region static construction

            static RTFunctionInfo()
            {
                AssemblyWhiteList = new List<string>();
                AssemblyWhiteList.Add("Perception.RTFormulaDatabase".ToLowerInvariant());
            }

            #endregion

            #region Private methods

            /// <summary>
            /// Compares the lower-cased simple name of the type's assembly against the whitelist,
            /// so any type compiled into this library counts as standard. A type from any other
            /// assembly does not count, whatever its function name.
            /// </summary>
            private bool IsStandardAssembly(Type type)
            {
                Assembly ass = Assembly.GetAssembly(type);
                if (ass != null)
                {
                    AssemblyName assName = ass.GetName();
                    return AssemblyWhiteList.Contains(assName.Name.ToLowerInvariant());
                }
                return false;
            }

            #endregion

            #region Public methods

            public RTFunctionInfo(IRTFunctionInfo fInfo)
            {
                Type fInfoType = fInfo.GetType();

                RTFunctionInfos.GetAssemblyInformation(fInfoType, out m_AssemblyName, out m_AssemblyFile);

                IsStandardFunction = IsStandardAssembly(fInfoType);
                Info = fInfo;

                // Licensing is read from the concrete type, so the attribute must sit on the
                // function class itself.
                IsLicensed = IsFunctionLicensed(fInfoType);
            }

            /// <summary>
            /// A type with no FunctionLicenseAttribute is licensed. Otherwise only the first such
            /// attribute is used, and its RequiredOption is passed as an int to the security key
            /// helper. With inherit set to false, an attribute on a base class is ignored.
            /// </summary>
            private bool IsFunctionLicensed(Type type)
            {
                object[] attributes = type.GetCustomAttributes(typeof(FunctionLicenseAttribute), false);
                if (attributes == null)
                    return true;
                if (attributes.Length == 0)
                    return true;
                FunctionLicenseAttribute funcInfo = attributes[0] as FunctionLicenseAttribute;
                if (funcInfo == null)
                    return true;

                return SecurityKeyHelper.Instance.OptionAllowed((int)funcInfo.RequiredOption);
            }

            #endregion

            #region Public properties

            public bool IsStandardFunction { get; private set; }

            public IRTFunctionInfo Info { get; private set; }
            public bool IsLicensed { get; private set; }
            public string AssemblyName
            { 
                get { return m_AssemblyName; }
            }

            public string AssemblyFile
            {
                get { return m_AssemblyFile; }
            }

            #endregion

        }

        #endregion

        #region Private static data

        /// <summary>
        /// Guards first construction of the singleton in Instance.
        /// </summary>
        private static object g_lock = new object();
        private static RTFunctionInfos g_Singleton;

        #endregion

        #region GetAssemblyInformation

        /// <summary>
        /// Supplies the simple assembly name and the file path on disk; the path is what the
        /// duplicate-name messages quote.
        /// </summary>
        private static void GetAssemblyInformation(Type type, out string assemblyName, out string assemblyFile)
        {
            Assembly assembly = type.Assembly;
            AssemblyName assemblyInformation = assembly.GetName();
            
            assemblyName = assemblyInformation.Name;
            assemblyFile = assembly.Location;
        }

        #endregion

        #region Private data

        /// <summary>
        /// Folder the plugin manager is rooted at: a "Functions" subfolder beside this assembly.
        /// </summary>
        string m_strFolder;

        private Dictionary<string, RTFunctionInfo> m_FunctionInfos;
        /// <summary>
        /// Unlicensed functions are still kept here, so their types count as inspected and name
        /// clashes among them can be detected. They are never exposed to callers.
        /// </summary>
        private Dictionary<string, RTFunctionInfo> m_UnlicensedFunctionInfos;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RTFunctionInfos"/> class.
        /// </summary>
        private RTFunctionInfos()
        {
            m_strFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            m_strFolder = Path.Combine(m_strFolder, "Functions");

            m_FunctionInfos = new Dictionary<string, RTFunctionInfo>();
            m_UnlicensedFunctionInfos = new Dictionary<string, RTFunctionInfo>();
            InitPluginManager(); 
        }

        #endregion

        #region Init PluginManager

        /// <summary>
        /// Configures in-process loading (no separate AppDomain) and installs the two check
        /// callbacks before any assembly is loaded.
        /// </summary>
        private void InitPluginManager()
        {
            // If already set, do nothing
            if (m_PluginManager != null)
                return;

            m_PluginManager = new PluginManager<IRTFunctionInfo>(m_strFolder);
            m_PluginManager.UseAppDomain = false;
            m_PluginManager.PublicKeyCheckNeeded = KeyCheck;
            m_PluginManager.AssemblyCheckNeeded = AssemblyCheck;
        }

        #endregion

        #region AssemblyCheck

        /// <summary>
        /// Applies the same license rule as IsFunctionLicensed, but at assembly level. Input that
        /// is not an Assembly, or an assembly without the attribute, passes.
        /// </summary>
        private bool AssemblyCheck(object Data)
        {
            Assembly ass = Data as Assembly;
            if (ass == null) 
                return true;
            object[] attributes = ass.GetCustomAttributes(typeof(FunctionLicenseAttribute), false);
            if (attributes == null)
                return true;
            if (attributes.Length == 0)
                return true;
            FunctionLicenseAttribute funcInfo = attributes[0] as FunctionLicenseAttribute;
            if (funcInfo == null)
                return true;
            return SecurityKeyHelper.Instance.OptionAllowed((int)funcInfo.RequiredOption);
        }

        #endregion

        #region KeyCheck

        /// <summary>
        /// Reports false for every input it is given.
        /// </summary>
        private bool KeyCheck(object Data)
        {
            return false;
        }

        #endregion

        #region Add

        /// <summary>
        /// Adds the specified filename.
        /// </summary>
        /// <param name="Filename">The filename to add.</param>
        public void Add(string Filename)
        {
            if (m_PluginManager == null)
                return;
            
            m_PluginManager.LoadAssembly(Filename);
            //after loading the assemly, build the fucntion info collection
            //so that the functions in the assembly are visible
            CreateFunctionInfos();
        } 

        #endregion

        #region IsStandardPerceptionFunction

        /// <summary>
        /// Looks only in the licensed set by lower-cased name, so an unlicensed or unknown function
        /// yields false.
        /// </summary>
        public bool IsStandardPerceptionFunction(IRTFunctionInfo f)
        {
            if (f != null)
            {
                string key = GetKey(f);
                if (m_FunctionInfos.ContainsKey(key))
                {
                    return m_FunctionInfos[key].IsStandardFunction;
                }
            }
            return false;
        }

        #endregion

        #region Load

        /// <summary>
        /// Loads this instance.
        /// </summary>
        private void Load()
        {
            if (m_PluginManager == null)
                return;

            // Get rid of default loading of all DLL's in the Functions Folder.
            Load("*.invalidextension");

            //load the executing assembly
            Add(Assembly.GetExecutingAssembly().Location);
            
            //load the RWT_RTFunctions.dll if available
            string strAssemblyFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The companion assembly is looked for beside this library, not in the Functions
            // folder, and is skipped when absent.
            strAssemblyFile = Path.Combine(strAssemblyFile, @"RWT_RTFunctions.dll");
            if (File.Exists(strAssemblyFile))
                Add(strAssemblyFile);
        }

        /// <summary>
        /// Loads the specified extension.
        /// </summary>
        /// <param name="Extension">The extension.</param>
        private void Load(string Extension)
        {
            if (m_PluginManager == null)
                return;
            m_PluginManager.SearchPattern = Extension;
            m_PluginManager.Start();
            CreateFunctionInfos();
        } 

        #endregion

        #region GetKey

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <param name="functionName">Name of the function.</param>
        /// <returns></returns>
        private static string GetKey(string functionName)
        {
            return functionName.ToLower(); 
        }
        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <param name="fInfo">The function info.</param>
        /// <returns></returns>
        private static string GetKey(IRTFunctionInfo fInfo)
        {
            return GetKey(fInfo.Name);
        }

        #endregion

        #region Count

        private int Count()
        {
            if (m_FunctionInfos == null)
                return 0;
            return m_FunctionInfos.Count;
        }

        #endregion

        #region CreateFunctionInfos

        /// <summary>
        /// Each new instance lands in exactly one of the two dictionaries, chosen by its license
        /// state. A duplicate name is resolved against that same dictionary only, so a licensed and
        /// an unlicensed function may share a name.
        /// </summary>
        private void CreateFunctionInfos()
        {
            if (m_FunctionInfos == null)
            {
                m_FunctionInfos = new Dictionary<string, RTFunctionInfo>();
            }
            // Findout which function infos not to create again...
            foreach (IRTFunctionInfo fInfo in CreateMissingFunctionInfos())
            {
                string key = GetKey(fInfo);

                RTFunctionInfo rtInfo = new RTFunctionInfo(fInfo);

                if (!rtInfo.IsLicensed)
                {
                    AddToCollection(m_UnlicensedFunctionInfos, key, rtInfo);
                }
                else 
                { 
                    AddToCollection(m_FunctionInfos, key, rtInfo);
                }
            }
        }

        /// <summary>
        /// Resolution example: key "max" already holds a plugin function and a standard "Max"
        /// arrives. The old entry is replaced and reported as removed. If instead both are
        /// standard, or neither is, the existing entry stays and the newcomer is reported as not
        /// loaded.
        /// </summary>
        private void AddToCollection(Dictionary<string, RTFunctionInfo> collection, string key, RTFunctionInfo newInfo)
        {
            if (!collection.ContainsKey(key))
            {
                // Add new item...
                collection.Add(key, newInfo);
                return; // Done...
            }

            // Function is already in items. Since double items are not allowed, 
            // check if the new item can be placed...
            if (newInfo.IsStandardFunction  && !collection[key].IsStandardFunction)
            {
                // If the new item is part of the standard perception functions,
                // remove the item and add the new one...
                RTFunctionInfo oldInfo = collection[key];
                collection.Remove(key);
                collection.Add(key, newInfo);

                // Publish the message of the removed item...
                OnFunctionRemoved(oldInfo);
            }
            else
            {
                // Publish the non-usage of the new item info...
                OnFunctionNotLoaded(newInfo);
            }
        }

        /// <summary>
        /// Passes the manager a filter that rejects every type already present in either dictionary
        /// or in the refused list. This is what keeps repeated CreateFunctionInfos calls from
        /// creating duplicates.
        /// </summary>
        private ReadOnlyCollection<IRTFunctionInfo> CreateMissingFunctionInfos()
        {
            // If no PluginManager, can't create any...
            if (m_PluginManager == null)
                return new ReadOnlyCollection<IRTFunctionInfo>(new List<IRTFunctionInfo>());

            // Get inspected types...
            List<Type> lstCurrentTypes = GetInspectedFunctionTypes();

            // Create only function infos for the ones we have not inspected yet...
            return m_PluginManager.CreateAll(delegate(Type type) 
            {
                return (!lstCurrentTypes.Contains(type));
            } );
        }

        /// <summary>
        /// Collects the concrete types of all licensed, unlicensed and refused instances for the
        /// filter in CreateMissingFunctionInfos.
        /// </summary>
        private List<Type> GetInspectedFunctionTypes()
        {
            List<Type> lstInspectedTypes = new List<Type>();

            foreach (RTFunctionInfo info in m_FunctionInfos.Values)
            {
                lstInspectedTypes.Add(info.Info.GetType());
            }

            foreach (RTFunctionInfo info in m_UnlicensedFunctionInfos.Values)
            {
                lstInspectedTypes.Add(info.Info.GetType());
            }

            lstInspectedTypes.AddRange(m_RefusedTypes);

            return lstInspectedTypes;
        }

        /// <summary>
        /// Types refused for a name clash; listing them here keeps later refreshes from creating
        /// and reporting them again.
        /// </summary>
        List<Type> m_RefusedTypes = new List<Type>();

        /// <summary>
        /// Records the refused type, then sends one warning that carries two texts. One is the
        /// localized user text from resources. The other is a fixed English log text with the
        /// reason appended.
        /// </summary>
        private void FunctionRefused(RTFunctionInfo info, string additionalInfo)
        {
            m_RefusedTypes.Add(info.Info.GetType());

            string strNotify = string.Format(Resources.IDS_FUNCTIONS_DUPLICATED_NAME,
                info.Info.Name, 
                info.Info.Category,
                System.Environment.NewLine);

            string InfoMessage = string.Format("Function '{0}' from category '{1}' is not loaded due to a duplicate name conflict.{2}{2}Please contact Support for assistance.",
                info.Info.Name, 
                info.Info.Category,
                System.Environment.NewLine);
            InfoMessage += string.Format("{0}Additional Information: {1}", System.Environment.NewLine, additionalInfo);
            NotificationManager.NotifyUser(NotificationType.Warning, NotifyType.Log, Resources.IDS_CAT_FUNCTIONS, InfoMessage, strNotify);
        }

        private void OnFunctionRemoved(RTFunctionInfo info)
        {
            string strMessage = string.Format("removed function '{0}', defined in {1}, in favor of standard function", info.Info.Name, info.AssemblyFile);
            FunctionRefused(info, strMessage);
        }

        /// <summary>
        /// The existing holder of the name is looked up in the dictionary matching the newcomer's
        /// license state, because that is the only dictionary AddToCollection compared against.
        /// </summary>
        private void OnFunctionNotLoaded(RTFunctionInfo info)
        {
            string key = GetKey(info.Info);

            string strOldAssembly;
            if (!info.IsLicensed)
                strOldAssembly = m_UnlicensedFunctionInfos[key].AssemblyFile;
            else
                strOldAssembly = m_FunctionInfos[key].AssemblyFile;

            string strMessage = string.Format("function '{0}', defined in {1}, function with this name already loaded from {2}", info.Info.Name, info.AssemblyFile, strOldAssembly);
            FunctionRefused(info, strMessage);
        }


        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IEnumerable<IFunctionInfo> Members

        /// <summary>
        /// Yields only licensed functions, in dictionary order.
        /// </summary>
        public IEnumerator<IRTFunctionInfo> GetEnumerator()
        {
            foreach (KeyValuePair<string, RTFunctionInfo> vpair in m_FunctionInfos)
            {
                yield return vpair.Value.Info;
            }
        }

        #endregion

        private PluginManager<IRTFunctionInfo> m_PluginManager;

        #region this[string FunctionName]

        /// <summary>
        /// Indexer to retrieve a function info...
        /// </summary>
        /// <value></value>
        public IRTFunctionInfo this[string FunctionName]
        {
            get
            {
                if (m_FunctionInfos == null)
                    return null;

                if (string.IsNullOrEmpty(FunctionName))
                    return null;
                string key = GetKey(FunctionName);

                if (!m_FunctionInfos.ContainsKey(key))
                    return null;
                return m_FunctionInfos[key].Info;
            }
        }
        #endregion

        #region Property Instance

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static RTFunctionInfos Instance
        {
            // The instance is fully loaded before it is published to g_Singleton, so a caller that
            // skips the lock never receives a half-filled catalogue.
            get
            {
                if (g_Singleton == null)
                {
                    lock (g_lock)
                    {
                        if (g_Singleton == null)
                        {
                            RTFunctionInfos instance = new RTFunctionInfos();
                            instance.Load();
                            g_Singleton = instance;
                        }
                    }
                }
                return g_Singleton;
            }
        }


        #endregion
    }

    #endregion
}
