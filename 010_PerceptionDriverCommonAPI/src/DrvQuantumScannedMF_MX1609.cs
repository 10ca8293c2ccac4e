/*
 * Scanned-mainframe wrapper reporting a fixed count of 16 recorders, returned without reading the
 * device, so the call made during the base constructor, before m_scanResult is set, still works.
 */
using Perception.Driver.Base;
using Perception.CommonApi.APIWrapper.Interfaces;

#pragma warning disable 0168 // Prevent warnings for exception variables not being used

namespace Perception.Driver.CommonAPI
{
    public class DrvQuantumScannedMF_MX1609 : DrvQXScannedMF
    {
        public DrvQuantumScannedMF_MX1609(IQXDevice scanResult) : base(scanResult)
        {
        }


        #region implementation of DrvScannedMF abstracts

        protected override int GetNumberOfRecorders()
        {
            return 16;
        }

        #endregion
    }
}
