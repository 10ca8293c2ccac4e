/*
 * Scanned-mainframe wrapper reporting a fixed count of four recorders, returned without querying
 * the device, so the value is available even during the base constructor.
 */
using Perception.Driver.Base;
using Perception.Win32;
using Perception.CommonApi.APIWrapper.Interfaces;

#pragma warning disable 0168 // Prevent warnings for exception variables not being used

namespace Perception.Driver.CommonAPI
{
    public class DrvQuantumScannedMF_MX471 : DrvQXScannedMF
    {
        public DrvQuantumScannedMF_MX471(IQXDevice scanResult) : base(scanResult)
        {
        }


        #region implementation of DrvScannedMF abstracts

        protected override int GetNumberOfRecorders()
        {
            return 4; //Fixed value for an MX
        }

        #endregion
    }
}
