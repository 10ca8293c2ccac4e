/*
 * Scanned-mainframe wrapper that reports zero recorders, so NumberOfRecorders and the
 * RecorderCount element of the mainframe XML are both 0.
 */
using Perception.Driver.Base;
using Perception.Win32;
using Perception.CommonApi.APIWrapper.Interfaces;

#pragma warning disable 0168 // Prevent warnings for exception variables not being used

namespace Perception.Driver.CommonAPI
{
    public class DrvQuantumScannedMF_Generic : DrvQXScannedMF
    {
        public DrvQuantumScannedMF_Generic(IQXDevice scanResult) : base(scanResult)
        {
        }


        #region implementation of DrvScannedMF abstracts

        protected override int GetNumberOfRecorders()
        {
            // A constant needs no device access, so the base constructor's call made before
            // m_scanResult is set still works.
            return 0;
        }

        #endregion
    }

}
