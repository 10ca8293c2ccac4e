/*
 * Holds one process-wide CommonApi entry point: a lazily built, lock-guarded singleton that owns a
 * CommonApi system instance and a lazily created update DLL wrapper. While that singleton is being
 * constructed, an assembly resolver probes a CommonApi subfolder chosen by process bitness, so the
 * wrapper's dependencies can be loaded from there. Static helpers map a scanned device or an XML
 * mainframe type to the matching QuantumX scanned-mainframe or mainframe class, falling back to a
 * generic class. DestroyInstance disposes the singleton and keeps Instance from building a new
 * one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Perception.Common;
using System.IO;
using Win32 = Perception.Win32;
using System.Diagnostics;
using APIWrapper = Perception.CommonApi.APIWrapper;
using System.Reflection;

namespace Perception.Driver.CommonAPI
{
	public class WCommonApiFactory : IDisposable
	{
		/// <summary>
		/// Null until Instance is first read, and null again after DestroyInstance.
		/// </summary>
		static private WCommonApiFactory m_Instance = null;
		/// <summary>
		/// One lock serializes singleton creation, destruction, CreateInstance and the lazy
		/// IHBMUpdateDll setup.
		/// </summary>
		static private object s_lock = new object();
		/// <summary>
		/// Once DestroyInstance sets this, Instance no longer creates an instance; nothing in this
		/// class clears it, so Instance returns null afterwards unless CreateInstance installs one.
		/// </summary>
		internal static bool s_bDestroyed = false;
		private APIWrapper.Interfaces.ISystem m_System;
        private APIWrapper.Interfaces.GenericInterfaces.IHBMUpdateDll m_IHBMUpdateDll;

        private const string MODULE_TYPE_MX1609 = "MX1609";
        private const string MODULE_TYPE_MX471 = "MX471";
        private const string MODULE_TYPE_MX809 = "MX809";
        private const string MODULE_TYPE_CX = "CX";

		/// <summary>
		/// gets a singleton related to this driver
		/// </summary>
		static public WCommonApiFactory Instance
		{
			get
			{
				if (m_Instance != null)
					return m_Instance;

				lock (s_lock)
				{
					// Checked again inside the lock so that two threads racing on first access
					// construct only one factory.
					if (m_Instance == null)
					{
						if (!s_bDestroyed)
						{
							AppDomain currentDomain = AppDomain.CurrentDomain;
							try
							{
								// The resolver is attached only for the constructor's duration,
								// covering assembly loads triggered while building the system; the
								// finally detaches it even if construction throws.
								currentDomain.AssemblyResolve += currentDomain_AssemblyResolve;
								m_Instance = new WCommonApiFactory();
							}
							finally
							{
								currentDomain.AssemblyResolve -= currentDomain_AssemblyResolve;
							}
						}
					}
				}
				return m_Instance;
			}
		}

		/// <summary>
		/// Matches the module type exactly, so for example "MX1609B" gets the generic class here;
		/// the as-casts pass null when the device is not an IQXDevice.
		/// </summary>
		static public DrvScannedMF Create(APIWrapper.Interfaces.IDevice dev)
		{
            if (dev.ModuleType == MODULE_TYPE_MX471)
            {
                return new DrvQuantumScannedMF_MX471(dev as APIWrapper.Interfaces.IQXDevice);
            }
            else if (dev.ModuleType == MODULE_TYPE_MX1609)
            {
                return new DrvQuantumScannedMF_MX1609(dev as APIWrapper.Interfaces.IQXDevice);
            }
            else if (dev.ModuleType == MODULE_TYPE_MX809)
            {
                return new DrvQuantumScannedMF_MX809(dev as APIWrapper.Interfaces.IQXDevice);
            }
            else
            {
                return new DrvQuantumScannedMF_Generic(dev as APIWrapper.Interfaces.IQXDevice);
            }
		}

        /// <summary>
        /// creates a mainframe instance on request
        /// </summary>
        /// <param name="ArgumentsXML">xml arguments holding the mainframe type</param>
        /// <param name="cfgMonitor">a global configuration monitor</param>
        /// <param name="scannedMF">the scanned mainframe</param>
        /// <returns> DrvQuantumMainframe</returns>
        public static PerceptionDriver.IDrvCtrlMainFrame CreateMainframe(string ArgumentsXML, Perception.Driver.Base.ConfigurationMonitorBase cfgMonitor, DrvScannedMF scannedMF)
        {
            // Substring matching, checked in the order MX471, MX809, MX1609, so a type such as
            // "MX1609B" still selects the MX1609 mainframe; the XML is parsed again for each test.
            if (XMLHelper.GetMainframeTypeFromXML(ArgumentsXML).Contains(MODULE_TYPE_MX471))
            {
                return new DrvQuantumMainframe_MX471(cfgMonitor, scannedMF as DrvQXScannedMF);
            }
            else if (XMLHelper.GetMainframeTypeFromXML(ArgumentsXML).Contains(MODULE_TYPE_MX809))
            {
                return new DrvQuantumMainframe_MX809(cfgMonitor, scannedMF as DrvQXScannedMF);
            }
            else if (XMLHelper.GetMainframeTypeFromXML(ArgumentsXML).Contains(MODULE_TYPE_MX1609))
            {
                return new DrvQuantumMainframe_MX1609(cfgMonitor, scannedMF as DrvQXScannedMF);
            }
            else
            {
                return new DrvQuantumMainframe_Generic(cfgMonitor, scannedMF as DrvQXScannedMF);
            }
        }

		private static Assembly currentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			// The probe root is the folder of the assembly that defines ISystem, not necessarily
			// the application folder.
			Assembly thisExe = System.Reflection.Assembly.GetAssembly(typeof(APIWrapper.Interfaces.ISystem));
			String strExePath = Path.GetDirectoryName(thisExe.Location);
            String strAssy = GetAssemblyFileName(args.Name);

			String strSAId;

			// An 8-byte pointer means a 64-bit process, which selects the x64 subfolder.
			if (IntPtr.Size == 8)
				strSAId = "x64";
			else
				strSAId = "x86";

			String strDir = String.Empty;

			// The comparison ignores case. If the folder is "<root>\Drivers" the probe is
			// "<root>\Drivers\CommonApi\x64\Name.dll"; otherwise a "Drivers" level is inserted
			// below the folder first.
			if (strExePath.ToLower().EndsWith("drivers"))
			{
				strDir = Path.Combine(strExePath, "CommonApi", strSAId, strAssy + ".dll");
			}
			else
			{
				strDir = Path.Combine(strExePath, "Drivers", "CommonApi", strSAId, strAssy + ".dll");
			}

			if (File.Exists(strDir))
			{
				return Assembly.LoadFrom(strDir);
			}
			// Returning null lets the runtime treat the assembly as unresolved.
			return null;
		}
		private static String GetAssemblyFileName(String fullAssemblyName)
		{
			if (String.IsNullOrEmpty(fullAssemblyName))
				return null;

			String[] strings = fullAssemblyName.Split(',');

			if (strings != null)
			{
				if (strings.Length >= 4)
				{
					return strings[strings.Length - 4].Trim();
				}
			}
			return null;
		}
		static private Version GetAssemblyVersion(String fullAssemblyName)
		{
			if (String.IsNullOrEmpty(fullAssemblyName))
				return null;

			int vpos = fullAssemblyName.IndexOf(',');

			Version result = null;

			if (vpos >= 0)
				result = new Version(fullAssemblyName.Substring(vpos + 1));

			return result;
		}

		/// <summary>
		/// Disposes and destroys the singleton instance
		/// </summary>
		static public void DestroyInstance()
		{
			// Disposal and the destroyed flag are set under the same lock Instance uses, so a
			// concurrent Instance read cannot rebuild the factory in between.
			lock (s_lock)
			{
				if (m_Instance != null)
				{
					m_Instance.Dispose();
				}

				m_Instance = null;
				s_bDestroyed = true;
			}
		}

		/// <summary>
		/// Returns false when the executable path or its directory is empty; both constructors then
		/// leave m_System null.
		/// </summary>
		bool Initialize()
		{
			Trace.TraceInformation("CommonApi driver loaded");
			Dictionary<String, String> fileVersions = new Dictionary<string, string>();

			String strExePath = Application.ExecutablePath;
			if (String.IsNullOrEmpty(strExePath))
			{
				Trace.TraceError("WCommonApiFactory: No executable path found");
				return false;
			}

			strExePath = Path.GetDirectoryName(strExePath);
			if (String.IsNullOrEmpty(strExePath))
			{
				Trace.TraceError("WCommonApiFactory: No directory name path found");
				return false;
			}

			String strLog;
			strLog = String.Empty;

			foreach (KeyValuePair<String, String> fv in fileVersions)
			{
				strLog +=
					String.Format("Using {0} version: {1}" + Environment.NewLine,
					fv.Key, fv.Value);
			}

			Trace.TraceInformation(strLog);

			return true;
		}

		private WCommonApiFactory(APIWrapper.Interfaces.ISystem system)
		{
			if (Initialize())
			{
				m_System = system;
			}
		}
		/// <summary>
		/// Creates the factory with a new CommonApi system instance
		/// </summary>
		private WCommonApiFactory()
		{
			if (Initialize())
			{
				m_System = new APIWrapper.WSystem();
			}
		}

		private void AddFileVersion(Dictionary<String, String> fileVersions, String strExePath, String fileName)
		{
			String fileNamePath = Path.Combine(strExePath, fileName);
			fileVersions.Add(fileNamePath, GetFileVersion(fileNamePath));
		}

        /// <summary>
        /// A missing file yields a descriptive message instead of a version, and a failing lookup
        /// yields "Unknown" after reporting the exception; FileVersion itself may be null when the
        /// file has no version resource.
        /// </summary>
        private string GetFileVersion(string strFileName)
        {
            if (!File.Exists(strFileName))
            {
                return String.Format("File {0} does not exist", strFileName);
            }
            string strVersion = "Unknown";
            try
            {
                // Get the version number via runtime functions.
                System.Diagnostics.FileVersionInfo fi = System.Diagnostics.FileVersionInfo.GetVersionInfo(strFileName);
                if (fi != null)
                {
                    strVersion = fi.FileVersion;
                }
            }
            catch (Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            return strVersion;
        }

		/// <summary>
		/// Gets or sets the exposed CommonApi System instance.
		/// </summary>
		public APIWrapper.Interfaces.ISystem CommonApiEnvironment
		{
			get { return m_System; }
			set { m_System = value; }
		}

        /// <summary>
        /// technical requirement for TestStepProps which need singletons
        /// </summary>

        public static APIWrapper.Interfaces.GenericInterfaces.IHBMUpdateDll IHBMUpdateDllItf
        {
            get
            {
                // Going through Instance means the first read may construct the singleton; after
                // DestroyInstance this returns null.
                WCommonApiFactory pCommonApiFactory = WCommonApiFactory.Instance;
                if (pCommonApiFactory == null)
                    return null;

                return pCommonApiFactory.IHBMUpdateDll;
            }
        }

        public APIWrapper.Interfaces.GenericInterfaces.IHBMUpdateDll IHBMUpdateDll
        {
            get
            {
                if (m_IHBMUpdateDll != null)
                    return m_IHBMUpdateDll;

                // Uses the same double-checked pattern and lock as Instance, so concurrent first
                // reads create a single wrapper.
                lock (s_lock)
                {
                    if (m_IHBMUpdateDll == null)
                    {
                        m_IHBMUpdateDll = new APIWrapper.WHBMUpdateDll();
                    }
                }

                return m_IHBMUpdateDll;
            }
            set
            {
                lock (s_lock)
                {
                    m_IHBMUpdateDll = value;
                }
            }
        }

		#region IDisposable implementation
		/// <summary>
		/// Dispose method
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Fills the measurement values of the CommonApi system.
		/// </summary>
		public void FillMeasurementValues()
		{
			// Requires m_System to be set; it is null if Initialize failed, after Dispose, or
			// after CommonApiEnvironment was set to null.
			m_System.FillMeasurementValues();
		}

		/// <summary>
		/// Dispose method with bool condition
		/// </summary>
		private void Dispose(bool bDisposing)
		{
			if (bDisposing)
			{
				// The field is cleared before disposing so the property no longer returns the
				// disposed system; m_IHBMUpdateDll is not released here.
				IDisposable disposable = m_System as IDisposable;
				m_System = null;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
 
		#endregion
		/// <summary>
		/// Used for unit tests, related to SCDriver library
		/// only used for unit testing
		/// </summary>
		/// <param name="system">the CommonApi system instance to use</param>
		internal static void CreateInstance(APIWrapper.Interfaces.ISystem system)
		{
			lock (s_lock)
			{
				// Ignores s_bDestroyed, so it can install an instance even after DestroyInstance.
				m_Instance = new WCommonApiFactory(system);
			}
		}

        /// <summary>
        /// standard to check supported module types
        /// </summary>
        /// <param name="moduleType">type as string</param>
        /// <returns>if driver type supports module type</returns>
        internal static bool IsSupportedType(string moduleType)
        {
            //these are not supported in this driver
            if (moduleType.StartsWith(MODULE_TYPE_CX))
            {
                // Any type starting with "CX", for example "CX22B", is rejected and every other
                // type is accepted; a null moduleType throws.
                return false;
            }
            return true;
        }
	}
}
