using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Common;
using Perception.Driver.Base;
using PerceptionDriver;

namespace Perception.Driver.CommonAPI
{
	/// <summary>
	/// This class denotes an implementation of the IDrvCommonMFFactory interface
	/// to the classes located within this driver
	/// </summary>
	public class DrvCommonMFFactory : IDrvCommonMFFactory
	{
		private const string MODULE_TYPE_MX1601 = "MX1601";
		private const string MODULE_TYPE_MX1609 = "MX1609";
        private const string MODULE_TYPE_MX471 = "MX471";
        private const string MODULE_TYPE_MX809 = "MX809";
		private const string MODULE_TYPE_CX = "CX";

		/// <summary>
		/// Not read by the shown code; IsSupportedType checks the CX prefix directly.
		/// </summary>
		private static string[] s_UnSupportedTypes = { MODULE_TYPE_CX };
		private bool m_bSimulator = false;

		/// <summary>
		/// no special implementation
		/// </summary>
		public DrvCommonMFFactory()
		{
		}
		#region IDrvCommonMFFactory implementations
		/// <summary>
		/// creates a DrvQXScannedMF instance matching the module type
		/// </summary>
		/// <param name="scanResult">the scanned device</param>
		/// <returns>DrvQXScannedMF</returns>
		public DrvQXScannedMF Create(IQXDevice scanResult)
		{
            // MX1601 has a constant but no dedicated branch, so it falls through to the generic
            // scanned mainframe.
            if (scanResult.ModuleType == MODULE_TYPE_MX1609)
            {
                return new DrvQuantumScannedMF_MX1609(scanResult);
            }
            else if (scanResult.ModuleType == MODULE_TYPE_MX471)
            {
                return new DrvQuantumScannedMF_MX471(scanResult);
            }
            else if (scanResult.ModuleType == MODULE_TYPE_MX809)
            {
                return new DrvQuantumScannedMF_MX809(scanResult);
            }
            else
            {
                return new DrvQuantumScannedMF_Generic(scanResult);
            }
		}


        /// <summary>
        /// creates a mainframe instance on request
        /// </summary>
        /// <param name="ArgumentsXML">xml arguments holding the mainframe type</param>
        /// <param name="cfgMonitor">a global configuration monitor</param>
        /// <param name="scannedMF">the scanned mainframe</param>
        /// <returns> DrvQuantumMainframe</returns>
        public static IDrvCtrlMainFrame CreateMainframe(string ArgumentsXML, Perception.Driver.Base.ConfigurationMonitorBase cfgMonitor, DrvScannedMF scannedMF)
        {
            // The type is matched with Contains, so the order matters: a string holding several of
            // these names takes the first matching branch.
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
                // Any type not matched above, including unsupported ones, gets the generic
                // mainframe; callers are expected to check IsSupportedType first.
                return new DrvQuantumMainframe_Generic(cfgMonitor, scannedMF as DrvQXScannedMF);
            }
        }
        /// <summary>
        /// Standard to check if driver supports module type
        /// </summary>
        /// <param name="moduleType">type as string</param>
        /// <returns>if driver type supports module type</returns>
		public bool IsSupportedType(string moduleType)
		{
			//these are not supported in this driver
			if (moduleType.StartsWith(MODULE_TYPE_CX))
			{
				return false;
			}
			return true;
		}

		public bool SimulatorMode
		{
			get
			{
				return m_bSimulator;
			}
			set
			{
				m_bSimulator = value;
			}
		}
		#endregion
	}
}
