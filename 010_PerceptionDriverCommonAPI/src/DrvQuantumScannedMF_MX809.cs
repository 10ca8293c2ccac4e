/*
 * Scanned-mainframe wrapper reporting a fixed count of eight recorders. The value is returned
 * without querying the device, so it works even while the base constructor runs.
 */
using Perception.Driver.Base;
using Perception.Win32;
using Perception.CommonApi.APIWrapper.Interfaces;

#pragma warning disable 0168 // Prevent warnings for exception variables not being used

namespace Perception.Driver.CommonAPI
{
    public class DrvQuantumScannedMF_MX809 : DrvQXScannedMF
    {
        public DrvQuantumScannedMF_MX809(IQXDevice scanResult) : base(scanResult)
        {
        }


        #region implementation of DrvScannedMF abstracts

        protected override int GetNumberOfRecorders()
        {
            return 8; //Fixed value for an MX809
        }

        #endregion
    }
}
