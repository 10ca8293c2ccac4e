/*
 * Performs process-wide setup as a side effect of construction: diagnostics callback registration,
 * native unit-string sync, crash-report metadata and the resource monitor.
 */
using System;
using System.Windows.Forms;
using Perception.Core.Helpers;
using Perception.Core.TechnicalUnits;
using Perception.Managers;

namespace Perception.Helpers
{
    internal class ProcessInit
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so error callbacks reach native code
        /// before the units helper can report anything.
        /// </summary>
        ErrorCallbackHelper m_ErrorLogger = new ErrorCallbackHelper();
        NativeUnitStringsHelper _unitsHelper;

        public ProcessInit()
        {
            _unitsHelper = new NativeUnitStringsHelper(UnitStrings.Instance);

            Perception.Helpers.CloudHelper.AddMetaData("Version", Application.ProductVersion);
            // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one.
            if (IntPtr.Size == 8)
            {
                Perception.Helpers.CloudHelper.AddMetaData("ProcessType", "x64");
            }
            else
            {
                Perception.Helpers.CloudHelper.AddMetaData("ProcessType", "x86");
            }
            Perception.Helpers.CloudHelper.AddMetaData("OS", Environment.OSVersion.ToString());

            Perception.Common.Diagnostics.ResourceMonitor.Start();
        }
    }
}
