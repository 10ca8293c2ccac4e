/*
 * Manages the application's sheets as plug-ins. A static plug-in manager finds candidate sheet
 * types in the Sheets folder beside the executable. LoadSheets then removes unlicensed types on a
 * background thread and reads each type's saved startup behavior from an XML file. CreateSheets
 * and ReInit later create, show, hide or destroy sheet instances according to that behavior. The
 * same instance also gives out restriction IDs per sheet and per sheet type, tracks tab order and
 * visibility in the hosting workbook, and tears down every remaining sheet when disposed.
 */
#define TRACE

namespace Perception
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;

    using Perception.PluginManager;
    using Perception.PluginManager.Delegates;
    using Perception.Sheets;
    using Perception.Win32;

    internal partial class SheetManager : ItemManagerBase<ISheet>, ISheetManager, IRestrictionsID_Callback
    {
        /// <summary>
        /// Static, so it is shared by every SheetManager object; Instance checks it to replace a
        /// disposed singleton, and each constructor clears it again.
        /// </summary>
        private static bool m_bAlreadyDisposed = false;
        private static SheetManager m_Instance = null;

        /// <summary>
        /// Created once by the first constructor and kept across re-created instances, so the types
        /// it found and removed persist after a Dispose.
        /// </summary>
        private static PluginManager<ISheet> m_pManager = null;

        /// <summary>
        /// Written by the loading thread in LoadSheets once the startup settings are read; other
        /// threads poll it through FinishedLoading.
        /// </summary>
        private bool m_bFinishedLoading;

        /// <summary>
        /// Path of the XML file holding per-type startup behavior; SaveSheetStartupSettings deletes
        /// and rewrites it, and LoadSheetStartupSettings reads it.
        /// </summary>
        private string m_xmlSheetStartupPath = Path.Combine(Common.Folders.CommonApplicationData, "SheetStartupSettings.xml");
        /// <summary>
        /// Startup behavior per sheet type, keyed by AssemblyQualifiedName. It is static, so every
        /// instance shares the same map.
        /// </summary>
        private static Dictionary<string, SheetStartupBehavior> s_dctSheetStartupBehaviour = new Dictionary<string, SheetStartupBehavior>();

        private const string s_SheetsFolder = "Sheets";
        /// <summary>
        /// Spacing between generated sheet base IDs: the n-th generated ID is n * 0x1000000, so the
        /// first is 0x1000000 and the third is 0x3000000.
        /// </summary>
        private const int SHEET_BASE_ID_FACTOR = 0x1000000;
        /// <summary>
        /// Highest multiplier handed out so far; SetSheetRestrictionIDS rebuilds it from restored
        /// IDs so new IDs don't collide with them.
        /// </summary>
        private int m_nLastUsedSheetBaseIndex;
        /// <summary>
        /// Base ID for each sheet instance that needs a generated one; entries are added lazily by
        /// GetSheetBaseID and dropped in Destroy.
        /// </summary>
        private Dictionary<ISheet, int> m_dctSheetBaseIndex = new Dictionary<ISheet, int>();
        /// <summary>
        /// Matches UpdateWorkbookTabOrder so the call can be marshalled to the workbook's UI thread
        /// with BeginInvoke.
        /// </summary>
        private delegate void UpdateWorkbookTabOrderEventHandler(Workbook workbook, ISheet[] correctOrder);
        private const int SHEET_BASE_TYPE_ID_FACTOR = 0x1000000;
        private int m_nLastUsedSheetTypeBaseIndex;
        /// <summary>
        /// Generated base IDs per sheet type, keyed by Type.FullName rather than by the
        /// assembly-qualified name.
        /// </summary>
        private Dictionary<string, int> m_dctSheetTypeBaseIndex = new Dictionary<string, int>();
        public Boolean FinishedLoading
        {
            get { return m_bFinishedLoading; }
        }

        public IApplicationSheet ApplicationSheet
        {
            get
            {
                // Takes the first created sheet implementing IApplicationSheet, or null when none
                // exists yet.
                ReadOnlyCollection<IApplicationSheet> roc = GetAllOfType<IApplicationSheet>();
                return (roc.Count > 0) ? roc[0] : null;
            }
        }

        public static SheetManager Instance
        {
            get
            {
                // A disposed singleton is replaced on next access, and the new object reuses the
                // static plug-in manager.
                if ((m_Instance == null) || m_bAlreadyDisposed)
                {
                    m_Instance = new SheetManager();
                }

                return m_Instance;
            }
        }
        public bool IsDisposing { get; private set; }

        private SheetManager()
        {
            // Clears the static disposed flag so the object that Instance just created isn't
            // treated as disposed.
            m_bAlreadyDisposed = false;
            if (m_pManager == null)
            {
                // Plug-ins are loaded into the current AppDomain (UseAppDomain is false), which
                // lets GetSafeType resolve their types with Type.GetType.
                m_pManager = new PluginManager<ISheet>(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), s_SheetsFolder));
                m_pManager.AddStandardExclusions();
                m_pManager.UseAppDomain = false;
                // The key check is required exactly when option 256 is not allowed, because
                // KeyCheck returns the negation of OptionAllowed.
                m_pManager.PublicKeyCheckNeeded = (BoolDelegate)KeyCheck;
            }
        }

        private static bool KeyCheck(object Data)
        {
            return !SecurityKeyHelper.Instance.OptionAllowed(256);
        }

        public override bool IsUniqueName(string Name)
        {
            // string.Compare without options is case-sensitive and culture-aware, so "Log" and
            // "log" count as different names.
            return (!base.Exists(sheet => (sheet != null) && (string.Compare(sheet.UserName, Name) == 0)));
        }

        public override bool IsUniqueName(string Name, ISheet Item)
        {
            // Excludes Item itself, so a sheet keeping its current name still counts as unique.
            return (!base.Exists(sheet => (sheet != Item) && (sheet != null) && (string.Compare(sheet.UserName, Name) == 0)));
        }

        public override ReadOnlyCollection<E> GetAllOfType<E>()
        {
            // Copies the matches into a new list, so the returned collection doesn't change if
            // sheets are added or removed later.
            return new ReadOnlyCollection<E>(new List<E>(this.GetAllOfTypeInternal<E>()));
        }

        protected override ISheet GetItemByName(string Name)
        {
            // Returns the first sheet whose UserName matches exactly, or null.
            return Find(sheet => (sheet != null) && (string.Compare(sheet.UserName, Name) == 0));
        }

        internal ReadOnlyCollection<ISheet> GetInstantiatedSheetsByType(Type t)
        {
            // Matches only the exact runtime type; subclasses of t are not included.
            return new ReadOnlyCollection<ISheet>(new List<ISheet>(GetAllSheetsByTypeInternal(t)));
        }

        private void SetTabVisibility(ISheet sheet, Boolean visible)
        {
            // Visibility is toggled on the Form that hosts the sheet's UserControl; a sheet that
            // is not a UserControl in a Form is left unchanged.
            if (!(sheet is UserControl sheetUserControl))
            {
                return;
            }

            if (!(sheetUserControl.Parent is Form parentForm))
            {
                return;
            }

            if (visible)
            {
                // The window is shown through the Win32 ShowWindow call, and the control and form
                // are then re-enabled.
                User32.ShowWindow(parentForm.Handle, WindowState.ShowNormal);

                sheetUserControl.Enabled = true;
                parentForm.Enabled = true;

                // Only a Hidden sheet is moved to Unselected, so a sheet that is already selected
                // keeps its state.
                if (sheet.UIState == UIState.Hidden)
                {
                    sheet.UIState = UIState.Unselected;
                }

                if (GlobalManager.Instance.InternalWorkbench != null)
                {
                    GlobalManager.Instance.InternalWorkbench.ActivateCorrectSheet(sheet);
                }
            }
            else
            {
                // When hiding, the state becomes Hidden and the workbench moves activation away
                // from this sheet to another one.
                User32.ShowWindow(parentForm.Handle, WindowState.Hide);

                sheet.UIState = UIState.Hidden;

                if (GlobalManager.Instance.InternalWorkbench != null)
                {
                    GlobalManager.Instance.InternalWorkbench.ActivateNextSheet(sheet);
                }
            }
        }

        public void LoadSheets()
        {
            // The work runs on its own UI thread, so LoadSheets returns right after starting it;
            // callers wait on FinishedLoading before relying on the loaded types.
            Thread threadSheetLoading = Common.PerceptionThread.CreateUIThread(delegate ()
            {
                percLib32.PERCRegisterThreadName();

                // Plug-ins are discovered first, and unlicensed types are removed before anything
                // can be created from them. The startup settings are read next, and FinishedLoading
                // is set only after that.
                m_pManager.Start();

                // Goes through Instance rather than this; both refer to the same object unless the
                // singleton was disposed in the meantime.
                Instance.RemoveNonSecuredSheets();

                LoadSheetStartupSettings();

                m_bFinishedLoading = true;

                percLib32.PERCUnregisterThreadName();
            },"Thread_SheetManager.LoadSheets");

            // Background thread, so it does not keep the process alive if loading has not finished
            // at shutdown.
            threadSheetLoading.IsBackground = true;
            threadSheetLoading.Start();

            // Runs on the calling thread right after the loader starts, not after it ends.
            Splashscreen.SetText(0, Properties.Resources.IDS_SPLASH_LOADINGSHEETS);
        }
	
        private Boolean IsSheet(String strType)
        {
            // A type counts as a sheet only if its first SheetInformationProviderAttribute carries
            // a non-null provider.
            SheetInformationProviderAttribute[] info = m_pManager.GetAttributes<SheetInformationProviderAttribute>(strType);
            if ((info == null) || (info.Length == 0))
            {
                return false;
            }

            if (info[0].InformationProvider == null)
            {
                return false;
            }

            return true;
        }


        internal ISheet GetSheetByName(string userName, string name)
        {
            // A match on UserName wins; only when none is found does the search fall back to the
            // WinForms Control.Name of sheets that are controls.
            ISheet sheet = Find(sht => sht != null && String.Compare(sht.UserName, userName) == 0);

            if (sheet != null)
                return sheet;

            sheet = Find(sht => sht is Control && String.Compare(((Control)sht).Name, name) == 0);

            return sheet;
        }

        private void RemoveNonSecuredSheets()
        {
            List<string> lstTypesToRemove = new List<string>();

            // Collects every removal first and hands the whole list to the plug-in manager in one
            // call.
            GetNonSupportedTypes(lstTypesToRemove);

            m_pManager.RemoveTypes(lstTypesToRemove);
        }


        private void GetNonSupportedTypes(List<string> lstTypesToRemove)
        {
            int optionType = 256;
            
            // Types without a sheet information provider are skipped and stay in the plug-in list
            // untouched.
            foreach (string strType in m_pManager.Types)
            {
                if (!IsSheet(strType))
                    continue;

                // A sheet type whose string can't be resolved to a Type is removed.
                Type type = GetSafeType(strType);
                if (type == null)
                {
                    lstTypesToRemove.Add(strType);
                    continue;
                }

                // Types that IsCSISheet flags (null assembly, failed signature check or no info
                // retriever) are kept only when option 256 is allowed; no per-edition check is
                // made for them.
                if (IsCSISheet(type))
                {
                    if (!OptionSecured(optionType))
                        lstTypesToRemove.Add(strType);

                    continue;
                }
                
                // All other sheet types must pass the edition check in IsTypeSupported.
                if (!IsTypeSupported(strType))
                    lstTypesToRemove.Add(strType);
            }
        }

        private bool IsTypeSupported(string strType)
        {
            // With no SheetInfoRetrieverAttribute or no retriever, the type counts as supported.
            SheetInfoRetrieverAttribute[] attr = m_pManager.GetAttributes<SheetInfoRetrieverAttribute>(strType);
            if ((attr == null) || (attr.Length == 0))
            {
                return true;
            }

            ISheetInfoRetriever sir = attr[0].InfoRetriever;
            if (sir == null)
            {
                return true;
            }

            object oSupportedEditions;
            // The retriever returns the declared type of the value and sets oSupportedEditions to
            // the value itself.
            Type type = sir.GetInformation(InformationItem.LicenseKeyOption, out oSupportedEditions);

            // A list means several editions: the sheet is supported if any of them is allowed. For
            // example, with options {a, b} and only b allowed, the result is true; an empty list
            // gives false.
            List<long> options = oSupportedEditions as List<long>;

            if (options != null)
                return OptionSecured(options);

            // A single long is checked on its own; a value of any other declared type is treated
            // as supported.
            return typeof(long) != type || OptionSecured((long)oSupportedEditions);
        }

        private bool OptionSecured(List<long> Options)
        {
            foreach (long option in Options)
            {
                if (OptionSecured(option))
                {
                    return true;
                }
            }

            return false;
        }

        private Boolean OptionSecured(long iOption)
        {
            // The long is cast to int before the check.
            return SecurityKeyHelper.Instance.OptionAllowed((int)iOption);
        }

        public void CreateSheets()
        {
            // Sheets are always created in the primary workbook, not the active one.
            IWorkbook wb = GlobalManager.Instance.Workbench.PrimaryWorkbook;
            if (wb == null)
            {
                Trace.TraceError(Properties.Resources.IDS_MSG_PRIMARYWORKBOOKNOTFOUND);
                return;
            }

            if (m_pManager == null)
            {
                Trace.TraceError("SheetManager not initialized correctly.");
                return;
            }

            int createdSheetsCount = 0;

            // Working copy of the type list; the loop below swaps entries in it while reading the
            // original order from m_pManager.Types.
            List<string> sheets = new List<string>(m_pManager.Types);

			// Change orders that request a specific location
            for (int i = 0; i < sheets.Count; i++)
            {
                // Example: with Types [A, B, C] and B preferring index 0, step i = 1 swaps
                // sheets[1] and sheets[0], giving [B, A, C].
                string sheetType = m_pManager.Types[i];
                SheetInformationProviderAttribute[] info = m_pManager.GetAttributes<SheetInformationProviderAttribute>(sheetType);
                if ((info == null) || (info.Length == 0) || (info[0].InformationProvider == null))
                    continue;

                if (info[0].InformationProvider.PreferredSheetIndex > -1)
                {
                    string currentType = sheets[i];
                    sheets[i] = sheets[info[0].InformationProvider.PreferredSheetIndex];
                    sheets[info[0].InformationProvider.PreferredSheetIndex] = currentType;
                }
            }
			
			//Build the sheets
            foreach (string strType in sheets)
            {
                Type type = GetSafeType(strType);
                if (type == null)
                {
                    continue;
                }

                Stopwatch sw = Stopwatch.StartNew();

                // The stored setting wins; otherwise the default derived from the type is used.
                SheetStartupBehavior startupBehavior = GetStartupBehavior(type);
                // Types with no stored entry get one. SetStartupBehavior writes the settings file
                // on every call, so a first run rewrites it once per new type.
                if (!s_dctSheetStartupBehaviour.ContainsKey(strType))
                {
                    SetStartupBehavior(type, startupBehavior);
                }

                // Every behavior except DontLoad creates the sheet. LoadAndDontShow sheets are
                // created here and hidden later by SetDefaultBehavior.
                if (startupBehavior != SheetStartupBehavior.DontLoad)
                {
                    LoadSheetOfType(strType, wb,false);
                    sw.Stop();
                    createdSheetsCount++;
                }
            }
        }

        // This methods set the initial display behaviour to what the user desires
		internal void SetDefaultBehavior()
		{
			// Runs after sheets exist and hides those whose stored behavior is LoadAndDontShow;
			// sheets with no stored entry are left as they are.
			foreach (ISheet item in this)
			{
				var sheet = item as object;
				if (sheet == null)
					continue;

				// The key is the runtime type's AssemblyQualifiedName, the same form
				// SetStartupBehavior stores.
				var sheetType = GetSafeType(sheet);
				if (sheetType == null)
					continue;

				var sheetTypeName = sheetType.AssemblyQualifiedName;
				if (!s_dctSheetStartupBehaviour.ContainsKey(sheetTypeName))
					continue;

				// Load and don't show
				if (s_dctSheetStartupBehaviour[sheetTypeName] == SheetStartupBehavior.LoadAndDontShow)
				{
					Hide(item);
				}
			}
		}

		private void SaveSheetStartupSettings()
        {
            try
            {
                // The old file is deleted before the new document is built, so a failure later in
                // this method leaves no settings file.
                File.Delete(m_xmlSheetStartupPath);

                XmlDocument doc = new XmlDocument();

                // The root element is named after the Sheets folder constant; each entry becomes a
                // "sheet_descriptor" child that LoadSheetStartupSettings searches for.
                XmlElement archiveNode = doc.CreateElement(s_SheetsFolder);
                doc.AppendChild(archiveNode);

                foreach (KeyValuePair<string, SheetStartupBehavior> pair in s_dctSheetStartupBehaviour)
                {
                    // Entries whose type can no longer be resolved are dropped from the saved
                    // file, though they stay in the dictionary.
                    Type type = GetSafeType(pair.Key);
                    if (type == null)
                        continue;

                    StartupDescriptor sheet = new StartupDescriptor(type, pair.Value);

                    XmlElement elemSheet = sheet.Save(doc, "sheet_descriptor");
                    archiveNode.AppendChild(elemSheet);
                }

                doc.Save(m_xmlSheetStartupPath);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        private void LoadSheetStartupSettings()
        {
            try
            {
                // Cleared first, so a missing or unreadable file leaves an empty map and
                // GetStartupBehavior falls back to its defaults.
                s_dctSheetStartupBehaviour.Clear();

                if (!File.Exists(m_xmlSheetStartupPath))
                    return;

                XmlDocument doc = new XmlDocument();
                doc.Load(m_xmlSheetStartupPath);

                // Descriptors are found at any depth under the root.
                foreach (XmlNode xmlItem in doc.SelectNodes("descendant::sheet_descriptor"))
                {
                    StartupDescriptor sheet = new StartupDescriptor(xmlItem);
                    if (sheet == null)
                        continue;

                    if (sheet.SheetType == null) continue;
                    // Add throws on a duplicate type name; the outer catch then ends loading, and
                    // later descriptors are not read.
                    s_dctSheetStartupBehaviour.Add(sheet.SheetType.AssemblyQualifiedName, sheet.StartupBehavior);
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        private ISheet LoadSheetOfType(string sheetType, IWorkbook pWorkbook,Boolean IgnoreManuallyCreatableType)
        {
            ISheet newSheet = null;
            SheetInformationProviderAttribute[] info = m_pManager.GetAttributes<SheetInformationProviderAttribute>(sheetType);
            if ((info == null) || (info.Length == 0))
            {
                return newSheet;
            }

            ISheetInformationProvider sip = info[0].InformationProvider;
            if (sip == null)
            {
                return newSheet;
            }

            // Only NormalCreation and AnyMethod types are created unless the caller passes true to
            // skip this test, as ReInit does.
            if (sip.ManuallyCreatable != ManuallyCreateType.NormalCreation && sip.ManuallyCreatable != ManuallyCreateType.AnyMethod 
                && !IgnoreManuallyCreatableType)
            {
                return newSheet;
            }

            try
            {
                // Time the creation of sheets
                Stopwatch sw = Stopwatch.StartNew();

                string message = string.Format(Properties.Resources.IDS_SPLASH_CREATINGSHEET, sip.Name);

                Trace.TraceInformation(message);

                Type type = m_pManager.GetPluginType(sheetType);
                Splashscreen.SetText(0, message);
                // The workbench builds the sheet and its host window. Any exception is reported
                // and the method returns null rather than propagating.
                newSheet = GlobalManager.Instance.InternalWorkbench.NewSheet(pWorkbook, type, false);

                Trace.TraceInformation(string.Format("{0} took {1} ms", message, sw.ElapsedMilliseconds));
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                Trace.TraceError(Properties.Resources.IDS_MSG_CREATESHEETFAILED, sheetType, ex.Message);
            }

            return newSheet;
        }

        private Type GetSafeType(string strType)
        {
            if (string.IsNullOrEmpty(strType))
            {
                return null;
            }

            // The handler is attached only for this lookup so that references to assemblies
            // already loaded can be bound when Type.GetType asks to resolve them.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            try
            {
                // throwOnError is true, so a failed lookup lands in the catch and the method
                // returns null.
                return Type.GetType(strType, true);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            finally
            {
                // Runs on every path, including the successful return, so the handler never stays
                // attached.
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            }
            return null;
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (string.IsNullOrEmpty(args.Name))
                return null;

            // Resolves only to an assembly already loaded in the domain whose full name matches
            // exactly; it never loads anything from disk.
            AssemblyName requestedAssembly = new AssemblyName(args.Name);
            foreach (Assembly item in AppDomain.CurrentDomain.GetAssemblies())
            {
                if ((item != null) && (string.Compare(item.FullName, requestedAssembly.FullName) == 0))
                    return item;
            }
            return null;
        }

        private Type GetSafeType(Object o)
        {
            if (o == null)
            {
                return null;
            }

            try
            {
                return o.GetType();
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            return null;
        }

        #region ISheetManager Members

        #region Sheet creation

        /// <summary>
        /// Create the sheets that are not already available ie the minimal list of sheets which we cant do without.
        /// </summary>
        public void CreateMissingEssentialSheets(IWorkbook Parent)
        {
            // Nothing is created without a parent workbook.
            if (Parent == null)
            {
                Trace.TraceError(Properties.Resources.IDS_MSG_PRIMARYWORKBOOKNOTFOUND);
                return;
            }

            // Exact runtime types of the current sheets; a type counts as present only on an exact
            // match.
            List<Type> lstCurrentSheets = ConvertAll<Type>(sheet => sheet.GetType());

            // Selects NormalCreation plug-in types not yet instantiated. Each one is created
            // separately, so one failure doesn't stop the rest.
            var types = m_pManager.FindAll(type => Misc.IsManuallyCreatableSheet(type) == ManuallyCreateType.NormalCreation && !lstCurrentSheets.Contains(type));

            foreach (string strType in types)
            {
                try
                {
                    Type type = m_pManager.GetPluginType(strType);
                    if (type != null)
                    {
                        GlobalManager.Instance.InternalWorkbench.NewSheet(Parent, type, false);
                    }
                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    Trace.TraceError("Failed to create sheet: {0}{1}{2}", strType, Environment.NewLine, ex.StackTrace);
                }
            }
        }
        #endregion

        public ISheet GetActiveSheet()
        {
            // Returns null while Dispose(true) is tearing down sheets.
            if (IsDisposing)
                return null;

            // Prefers the active workbook and falls back to the primary one; either must be the
            // concrete Workbook class.
            Workbook wb = GlobalManager.Instance.Workbench.ActiveWorkbook as Workbook;
            if (wb == null)
                wb = GlobalManager.Instance.Workbench.PrimaryWorkbook as Workbook;

            if (wb == null)
                return null;

            return wb.ActiveSheet;
        }

        #region Sheet info

        public UserModePreferenceAttribute GetUserModePreferenceAttribute(Type t)
        {
            if (t == null)
            {
                return null;
            }

            // Types that fail the edition check get no preference, even if they carry the
            // attribute.
            if (!IsTypeSupported(t.AssemblyQualifiedName))
                return null;

            UserModePreferenceAttribute[] attr = m_pManager.GetAttributes<UserModePreferenceAttribute>(t.AssemblyQualifiedName);
            if ((attr == null) || (attr.Length == 0))
            {
                return null;
            }

            return attr[0];
        }

        public ISheetInfoRetriever GetSheetInfoRetriever(Type SheetType)
        {
            if (SheetType == null) return null;
            SheetInfoRetrieverAttribute[] attr = m_pManager.GetAttributes<SheetInfoRetrieverAttribute>(SheetType.AssemblyQualifiedName);
            if ((attr == null) || (attr.Length == 0))
            {
                return null;
            }

            return attr[0].InfoRetriever;
        }

        public ISheetInformationProvider GetSheetInfoProvider(Type SheetType)
        {
            if (SheetType == null)
                return null;

            SheetInformationProviderAttribute[] attr = m_pManager.GetAttributes<SheetInformationProviderAttribute>(SheetType.AssemblyQualifiedName);
            return (attr == null || attr.Length == 0) ? null : attr[0].InformationProvider;
        }

        #endregion

        #region Internal methods

        private IEnumerable<ISheet> GetAllSheetsByTypeInternal(Type t)
        {
            foreach (ISheet item in this)
            {
                object sheet = item;
                if (sheet == null)
                    continue;

                // Compares exact runtime types, so instances of subclasses don't match.
                if (GetSafeType(sheet) == t)
                    yield return item;
            }
        }

		private IEnumerable<E> GetAllOfTypeInternal<E>()
		{
			foreach (ISheet item in this)
			{
				// Matches by assignability, so subclasses and interface implementers are included,
				// unlike GetAllSheetsByTypeInternal.
				if (item is E)
				{
					yield return (E)item;
				}
			}
		}

        public List<Type> GetAllLoadedTypes<E>()
        {
            return new List<Type>(GetAllLoadedTypesInternal<E>());
        }

        private IEnumerable<Type> GetAllLoadedTypesInternal<E>()
        {
            // Passing every defined ManuallyCreateType value means any plug-in with a
            // SheetInformationProviderAttribute qualifies; the real filter is the assignability
            // check to E.
            Type[] types = GetAllManualTypes((ManuallyCreateType[])Enum.GetValues(typeof(ManuallyCreateType)));
            foreach (Type type in types)
            {
                if (typeof(E).IsAssignableFrom(type))
                    yield return type;
            }
        }

        private Type[] GetAllManualTypes(params ManuallyCreateType[] ManualTypes)
        {
            List<Type> types = new List<Type>(GetAllManualTypesInternal(ManualTypes));
            return types.ToArray();
        }

        private IEnumerable<Type> GetAllManualTypesInternal(params ManuallyCreateType[] ManualTypes)
        {
            foreach (string type in m_pManager.Types)
            {
                SheetInformationProviderAttribute[] attr = m_pManager.GetAttributes<SheetInformationProviderAttribute>(type);
                if ((attr == null) || (attr.Length == 0))
                {
                    continue;
                }

                ISheetInformationProvider sip = attr[0].InformationProvider;
                // Yields the plug-in type when its creation mode is one of the requested values.
                if (Array.IndexOf(ManualTypes, sip.ManuallyCreatable) >= 0)
                {
                    yield return m_pManager.GetPluginType(type);
                }
            }
        }

        #endregion

        #region ISheetManager Members

        public void Hide(ISheet sheet)
        {
            SetTabVisibility(sheet, false);
        }

        private IWorkbook GetWorkbook(ISheet sheet)
        {
            if (sheet == null)
                return null;

            // A sheet belongs to a workbook only through this chain: UserControl, then its parent
            // Form, then that form's MdiParent implementing IWorkbook. Any missing link gives
            // null.
            if (!(sheet is UserControl sheetUserControl))
            {
                return null;
            }

            if (!(sheetUserControl.Parent is Form form))
            {
                return null;
            }

            if ((form.MdiParent == null) || (!(form.MdiParent is IWorkbook)))
            {
                return null;
            }

            return form.MdiParent as IWorkbook;
        }

        public int GetTabIndex(ISheet sheet)
        {
            IWorkbook mdiParent = GetWorkbook(sheet);
            if (mdiParent == null)
            {
                return -1;
            }

            Workbook workbook = mdiParent as Workbook;
            if (workbook == null)
            {
                return -1;
            }

            // The tab index is the position of the sheet's page in the tab manager, or -1 when it
            // isn't found.
            for (int i = 0; i < workbook.DXperience.TabManager.Pages.Count; i++)
            {
                if (Misc.GetContainedSheet(workbook.DXperience.TabManager.Pages[i].MdiChild) == sheet)
                {
                    return i;
                }
            }

            return -1;
        }

        public void SetTabIndex(ISheet sheet, int nTabIndex)
        {
            IWorkbook mdiParent = GetWorkbook(sheet);
            if (mdiParent == null)
            {
                return;
            }

            Workbook workbook = mdiParent as Workbook;
            if (workbook == null)
            {
                return;
            }

            // Records the current tab order and where the sheet sits in it; if the sheet isn't in
            // any tab, nothing changes.
            List<ISheet> correctOrder = new List<ISheet>();

            int nCurrentIndex = -1;
            for (int i = 0; i < workbook.DXperience.TabManager.Pages.Count; i++)
            {
                ISheet currentSheet = Misc.GetContainedSheet(workbook.DXperience.TabManager.Pages[i].MdiChild);

                correctOrder.Add(currentSheet);

                if (currentSheet == sheet)
                    nCurrentIndex = i;
            }

            if (nCurrentIndex == -1)
                return;

            // The sheet is removed first, so the target index is measured against the remaining
            // tabs.
            correctOrder.RemoveAt(nCurrentIndex);

            // Clamped to 0..Count. Example: tabs [A, B, C, D], moving A to 2 gives [B, C, D] after
            // removal and [B, C, A, D] after insertion; a target of 10 puts A at the end.
            if (nTabIndex > correctOrder.Count)
                nTabIndex = correctOrder.Count;

            if (nTabIndex < 0)
                nTabIndex = 0;

            correctOrder.Insert(nTabIndex, sheet);

            UpdateWorkbookTabOrder(workbook, correctOrder.ToArray());
        }

        private void UpdateWorkbookTabOrder(Workbook workbook, ISheet[] correctOrder)
        {
            if (workbook == null)
                return;

            // The tab control must be changed on the workbook's own thread, so calls from other
            // threads are queued with BeginInvoke and return before the order is applied.
            if (workbook.InvokeRequired)
            {
                workbook.BeginInvoke(new UpdateWorkbookTabOrderEventHandler(UpdateWorkbookTabOrder), workbook, correctOrder);
                return;
            }

            workbook.DXperience.TabbedMdi.SetTabOrder(correctOrder);
            // Reactivates the current MDI child so the selected tab still matches it after
            // reordering.
            workbook.ActivateCorrectSheet(workbook.ActiveMdiChild, true);
        }

        public void Show(ISheet sheet)
        {
            SetTabVisibility(sheet, true);
        }

        public void Create(Type sheetType)
        {
            // Falls back to the primary workbook when none is active.
            IWorkbook workBook = GlobalManager.Instance.Workbench.ActiveWorkbook;
            if (workBook == null)
            {
                workBook = GlobalManager.Instance.Workbench.PrimaryWorkbook;
            }

            GlobalManager.Instance.InternalWorkbench.NewSheet(workBook, sheetType, false);
        }

        public void Destroy(ISheet sheet)
        {
            if (sheet == null)
                return;

            // The generated base ID is dropped first, even for sheets that are not UserControls;
            // those return right after and are not removed from the collection.
            RemoveSheetBaseIndex(sheet);

            if (!(sheet is UserControl sheetUserControl))
            {
                return;
            }

            Control ctrl;
            // Disposing the hosting form also disposes the sheet inside it; a control without a
            // form is disposed directly.
            if (sheetUserControl.ParentForm != null)
            {
                ctrl = sheetUserControl.ParentForm;
            }
            else
            {
                ctrl = sheetUserControl;
            }

            if (ctrl != null && !ctrl.IsDisposed)
            {
                ctrl.Dispose();
            }

            // Removal from the managed collection happens after the controls are disposed.
            Remove(sheet);
		}

		private void RemoveSheetBaseIndex(ISheet sheet)
		{
			if (m_dctSheetBaseIndex == null)
			{
				return;
			}

			if (m_dctSheetBaseIndex.ContainsKey(sheet))
			{
				m_dctSheetBaseIndex.Remove(sheet);
			}
		}

		public void SetStartupBehavior(Type sheet, SheetStartupBehavior behavior)
		{
			// Types that don't implement ISheet are ignored and nothing is saved.
			if (!typeof(ISheet).IsAssignableFrom(sheet))
			{
				return;
			}

			if (s_dctSheetStartupBehaviour.ContainsKey(sheet.AssemblyQualifiedName))
			{
				s_dctSheetStartupBehaviour[sheet.AssemblyQualifiedName] = behavior;
			}
			else
			{
				s_dctSheetStartupBehaviour.Add(sheet.AssemblyQualifiedName, behavior);
			}

			// Every change is written to disk at once.
			SaveSheetStartupSettings();
		}

		public SheetStartupBehavior GetStartupBehavior(Type sheet)
		{
			if (!typeof(ISheet).IsAssignableFrom(sheet))
			{
				return SheetStartupBehavior.Default;
			}

			// In Tester mode, active and info sheets always get Default, overriding any stored
			// setting.
			if (GlobalManager.ApplicationMode == ApplicationMode.Tester)
			{
				if (typeof(IActiveSheet).IsAssignableFrom(sheet))
				{
					return SheetStartupBehavior.Default;
				}

				if (typeof(IInfoSheet).IsAssignableFrom(sheet))
				{
					return SheetStartupBehavior.Default;
				}
			}

			// A stored setting comes next. Without one, types that aren't NormalCreation default
			// to DontLoad, and everything else defaults to Default.
			if (s_dctSheetStartupBehaviour.ContainsKey(sheet.AssemblyQualifiedName))
			{
				return s_dctSheetStartupBehaviour[sheet.AssemblyQualifiedName];
			}

			ISheetInformationProvider sheetInfo = GetSheetInfoProvider(sheet);
			if ((sheetInfo != null) && (sheetInfo.ManuallyCreatable != ManuallyCreateType.NormalCreation))
			{
				return SheetStartupBehavior.DontLoad;
			}

			return SheetStartupBehavior.Default;
		}

		#endregion

		~SheetManager()
		{
			// Finalizer calls Dispose(false)
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);

			GC.SuppressFinalize(this);
		}

		// The bulk of the clean-up code is implemented in Dispose(bool)
		protected virtual void Dispose(bool disposing)
		{
			// The flag is static, so once any instance has disposed, a second call returns here at
			// once.
			if (m_bAlreadyDisposed)
				return;

			if (disposing)
			{
				// free other managed objects that implement IDisposable only
				IsDisposing = true;
				// Always takes the first item, since Remove shifts the rest down; the loop ends
				// when the collection is empty.
				while (Count > 0)
				{
					ISheet sheet = this[0];
					UserControl ucSheet = sheet as UserControl;
					Remove(sheet);
					if (ucSheet != null && !ucSheet.IsDisposed)
						ucSheet.Dispose();
				}
			}

			// Set on both the Dispose and the finalizer paths, which makes Instance build a new
			// object on next access.
			m_bAlreadyDisposed = true;
		}

		#endregion

		internal Boolean IsCSISheet(ISheet sheet)
		{
			Object oSheet = sheet as Object;
			// A null sheet gives a null type, which the Type overload also treats as true.
			if (oSheet == null)
				return true;

			Type sheetType = GetSafeType(oSheet);
			return IsCSISheet(sheetType);
		}

		internal bool IsCSISheet(Type t)
		{
			if (t == null)
				return true;

			Assembly assm = t.Assembly;
			if (assm == null)
				return true;

			// An assembly that fails the plug-in manager's signature check is flagged.
			if (!PluginManager<ISheet>.CheckAssemblySignature(assm.Location))
				return true;

			// A signed type without a SheetInfoRetrieverAttribute is flagged too; only signed
			// types with a retriever return false.
			if (GetSheetInfoRetriever(t) == null)
				return true;
			
			return false;
		}

		internal void ReInit()
		{
			List<ISheet> sheetsToDestroy = new List<ISheet>();
			List<string> sheetsToCreate = new List<string>();
			List<ISheet> sheetsToHide = new List<ISheet>();
			List<ISheet> sheetsToShow = new List<ISheet>();

			// Changes are collected first and applied after the loop, so Destroy, which removes
			// items, doesn't run while the collection is being enumerated.
			foreach (ISheet item in this)
			{
				object oSheet = item as object;
				if (oSheet == null)
					continue;

				Type type = GetSafeType(oSheet);
				if (type == null)
					continue;

				// Each sheet lands in at most one list: DontLoad sheets are destroyed,
				// LoadAndDontShow sheets are hidden if visible, and LoadAndShow sheets are shown
				// if hidden.
				var behavior = GetStartupBehavior(type);
				if (behavior == SheetStartupBehavior.DontLoad)
					sheetsToDestroy.Add(item);

				if ((behavior == SheetStartupBehavior.LoadAndDontShow) && (item.UIState != UIState.Hidden))
					sheetsToHide.Add(item);

				if ((behavior == SheetStartupBehavior.LoadAndShow) && (item.UIState == UIState.Hidden))
					sheetsToShow.Add(item);
			}

			// Finds NormalCreation types that are allowed to load but have no instance yet; these
			// are created below.
			foreach (string type in m_pManager.Types)
			{
				SheetInformationProviderAttribute[] attr = m_pManager.GetAttributes<SheetInformationProviderAttribute>(type);
				if ((attr == null) || (attr.Length == 0))
					continue;

				ISheetInformationProvider sheetInfoProvider = attr[0].InformationProvider;
				if (sheetInfoProvider == null)
					continue;

				if (sheetInfoProvider.ManuallyCreatable != ManuallyCreateType.NormalCreation)
					continue;

				Type t = GetSafeType(type);
				if (t == null)
					continue;

				if (GetStartupBehavior(t) == SheetStartupBehavior.DontLoad)
					continue;

				// A type is skipped when an instance of exactly that type already exists.
				if (GetInstantiatedSheetsByType(t).Count > 0)
					continue;

				sheetsToCreate.Add(type);
			}

			// Order matters: show and hide first, then destroy, then create in the primary
			// workbook, and finally re-apply LoadAndDontShow hiding to the new sheets.
			ProcessSheetsToShow(sheetsToShow);

			ProcessSheetsToHide(sheetsToHide);

			ProcessSheetsToDestroy(sheetsToDestroy);

			ProcessSheetsToCreate(sheetsToCreate);

			SetDefaultBehavior();

			// An empty map clears every generated sheet base ID and resets the counter, so IDs are
			// issued again from 0x1000000.
			SetSheetRestrictionIDS(new Dictionary<string, int>());

			IApplicationSheet app = Instance.ApplicationSheet;
			// The application sheet, if any, is asked to resize its window after the set of sheets
			// has changed.
			app?.PerformAction(ActionState.Normal, Sheets.Action.ResizeWindow, new object[] { false });
		}

		private void ProcessSheetsToCreate(List<string> lstSheetsToCreate)
		{
			IWorkbook wb = GlobalManager.Instance.Workbench.PrimaryWorkbook;
			if (wb == null)
			{
				Trace.TraceError(Properties.Resources.IDS_MSG_PRIMARYWORKBOOKNOTFOUND);
				return;
			}

			foreach (string sheet in lstSheetsToCreate)
			{
				// Passing true creates the sheet regardless of its manual-creation mode.
				LoadSheetOfType(sheet, wb, true);
			}
		}

		private void ProcessSheetsToDestroy(List<ISheet> lstSheetsToDestroy)
		{
			foreach (ISheet sheet in lstSheetsToDestroy)
			{
				Destroy(sheet);
			}
		}

		private void ProcessSheetsToHide(List<ISheet> lstSheetsToHide)
		{
			foreach (ISheet sheet in lstSheetsToHide)
			{
				Hide(sheet);
			}
		}

		private void ProcessSheetsToShow(List<ISheet> lstSheetsToShow)
		{
			foreach (ISheet sheet in lstSheetsToShow)
			{
				Show(sheet);
			}
		}

		internal static void AddPreferences(List<ISettings> lstSettings)
		{
			// Adds only the first sheet of each runtime type that implements ISettings, so several
			// instances of one type produce a single entry.
			List<Type> lstSeenTypes = new List<Type>();
			foreach (ISheet sheet in Instance)
			{
				if (sheet == null)
					continue;

				if (!(sheet is ISettings))
					continue;

				if (lstSeenTypes.Contains(sheet.GetType()))
					continue;

				lstSeenTypes.Add(sheet.GetType());
				lstSettings.Add(sheet as ISettings);
			}
		}

		internal int GetSheetBaseID(ISheet sheet)
		{
			if (sheet == null)
				return -1;

			// The retriever's SheetBaseID counts only when it is exactly a RestrictionBase value;
			// anything else leaves nBaseID at -1.
			ISheetInfoRetriever rtrvr = GetSheetInfoRetriever(sheet.GetType());
			Object oBaseID = null;
			if (rtrvr != null)
				rtrvr.GetInformation(InformationItem.SheetBaseID, out oBaseID);

			int nBaseID = -1;
			if ((oBaseID != null) && (oBaseID.GetType() == typeof(RestrictionBase)))
			{
				nBaseID = (int)(RestrictionBase)oBaseID;
			}

			// Flagged sheets and sheets without a non-negative fixed ID get a generated ID,
			// created on first request and reused afterwards.
			if (IsCSISheet(sheet) || nBaseID < 0)
			{
				if (!m_dctSheetBaseIndex.ContainsKey(sheet))
				{
					AddSheetToBaseDictionary(sheet);
				}
				return m_dctSheetBaseIndex[sheet];
			}
			return nBaseID;
		}

		private void AddSheetToBaseDictionary(ISheet sheet)
		{
			m_nLastUsedSheetBaseIndex++;
			// Example: the first two sheets needing IDs get 0x1000000 and 0x2000000. The int
			// product stays positive only while the counter is at most 127.
			m_dctSheetBaseIndex.Add(sheet, m_nLastUsedSheetBaseIndex * SHEET_BASE_ID_FACTOR);
		}

		internal Dictionary<string, int> GetSheetRestrictionIDS()
		{
			var retVal = new Dictionary<string, int>();
			foreach (KeyValuePair<ISheet, int> pair in m_dctSheetBaseIndex)
			{
				string sheetName = GetNameFromSheet(pair.Key);
				// Keyed by UserName: when two sheets share a name, an assertion is raised and the
				// first value is kept.
				if (retVal.ContainsKey(sheetName))
				{
					percLib32.PERC_ASSERT_FAILURE_MSG(String.Format("Trying to add sheet '{0}' in a dictionary that already contains this sheet....", sheetName));
				}
				else
				{
					retVal.Add(sheetName, pair.Value);
				}

			}
			return retVal;
		}

		internal ReadOnlyDictionary<string, ISheet> NamedSheets
		{
			get
			{
				var dic = new Dictionary<string, ISheet>();
				foreach (var sheet in this)
				{
					// A later sheet with the same UserName overwrites an earlier one.
					dic[sheet.UserName] = sheet;
				}
				return new ReadOnlyDictionary<string, ISheet>(dic);
			}
		}

		internal void SetSheetRestrictionIDS(Dictionary<String, Int32> dicSheetBaseIds)
		{
			// Replaces all generated IDs with the given ones, keeping only names that match a
			// current sheet.
			m_nLastUsedSheetBaseIndex = 0;
			m_dctSheetBaseIndex.Clear();

			var sheetsByName = NamedSheets;

			foreach (var pair in dicSheetBaseIds)
			{
				ISheet curSheet;
				if (sheetsByName.TryGetValue(pair.Key, out curSheet))
				{
					m_dctSheetBaseIndex.Add(curSheet, pair.Value);
					// The counter becomes the largest restored multiplier. Example: {"Log":
					// 0x3000000, "Plot": 0x1000000} sets it to 3, so the next generated ID is
					// 0x4000000.
					if (pair.Value/SHEET_BASE_ID_FACTOR > m_nLastUsedSheetBaseIndex)
					{
						m_nLastUsedSheetBaseIndex = pair.Value/SHEET_BASE_ID_FACTOR;
					}
				}
			}
		}
			
		private string GetNameFromSheet(ISheet sheet)
		{
			if (sheet == null)
				return String.Empty;
			
			return sheet.UserName;
		}

		private ISheet GetSheetFromName(string name)
		{
			return GetItemByName(name);
		}

		internal int GetSheetTypeBaseID(Type sheetType)
		{
			if (sheetType == null)
				return -1;

			string name = GetNameFromSheetType(sheetType);
			// Generated once per type and reused afterwards, keyed by FullName.
			if (!m_dctSheetTypeBaseIndex.ContainsKey(name))
			{
				AddSheetTypeToTypeBaseDictionary(sheetType);
			}
			return m_dctSheetTypeBaseIndex[name];
		}
            
		private void AddSheetTypeToTypeBaseDictionary(Type sheetType)
		{
			m_nLastUsedSheetTypeBaseIndex++;
			// Example: the first type gets 1 * 0x1000000 | 0xEF0000 = 0x1EF0000. The OR leaves the
			// multiplier recoverable, since 0x1EF0000 / 0x1000000 = 1 in integer division.
			m_dctSheetTypeBaseIndex.Add(sheetType.FullName, m_nLastUsedSheetTypeBaseIndex * SHEET_BASE_TYPE_ID_FACTOR | 0xEF0000);
		}

		internal Dictionary<String, Int32> GetSheetTypeRestrictionIDS()
		{
			var dic = new Dictionary<String, Int32>();
			foreach (var pair in m_dctSheetTypeBaseIndex)
			{
				dic.Add(pair.Key,pair.Value);
			}
			return dic;
		}

		internal void SetSheetTypeRestrictionIDS(Dictionary<String, Int32> dicSheetTypeBaseIds)
		{
			m_nLastUsedSheetTypeBaseIndex = 0;
			m_dctSheetTypeBaseIndex.Clear();

			foreach (var pair in dicSheetTypeBaseIds)
			{
				// Entries for types not found among the plug-in types are dropped.
				if (IsSheetTypeLoaded(pair.Key))
				{
					m_dctSheetTypeBaseIndex.Add(pair.Key,pair.Value);
					// Integer division strips the low bits, so the counter resumes at the largest
					// restored multiplier.
					if (pair.Value/SHEET_BASE_TYPE_ID_FACTOR > m_nLastUsedSheetTypeBaseIndex)
					{
						m_nLastUsedSheetTypeBaseIndex = pair.Value/SHEET_BASE_TYPE_ID_FACTOR;
					}
				}
			}
		}
			
		private string GetNameFromSheetType(Type sheetType)
		{
			return sheetType.FullName;
		}

		private bool IsSheetTypeLoaded(string name)
		{
			foreach (var strType in m_pManager.Types)
			{
				if (string.IsNullOrEmpty(strType))
					continue;

				// The plug-in strings are assembly-qualified, so the first comma-separated part is
				// taken as the type name and compared to the full name.
				string[] types = strType.Split(new [] {','},StringSplitOptions.RemoveEmptyEntries);
				if (types.Length < 1)
					continue;

				if (string.Compare(types[0], name) == 0)
					return true;
			}

			return false;
		}

		public int GetRestrictionsID(Object item)
		{
			// Callback entry point: anything that isn't a sheet gets -1; sheets get their base ID
			// from GetSheetBaseID.
			ISheet sheet = item as ISheet;
			if (sheet == null)
				return -1;

			return GetSheetBaseID(sheet);
		}
    }
}
