using System;
using System.Runtime.InteropServices.ComTypes;
using PerceptionDriver;

namespace Perception.Driver.Base
{
    /// <summary>
    /// What the mainframe, recorder and channel bases share: the connection point of their event
    /// interface (whose contract declares no events yet, so sinks advise and nothing is raised),
    /// item-mask tests, and the capabilities of a setting the hardware does not have.
    /// </summary>
    public abstract class DriverObjectBase : IConnectionPointContainer
    {
        readonly PerceptionCommon.ConnectionPointContainer m_Events;

        protected DriverObjectBase(Type eventInterface)
        {
            m_Events = new PerceptionCommon.ConnectionPointContainer(eventInterface);
        }

        void IConnectionPointContainer.EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            ((IConnectionPointContainer)m_Events).EnumConnectionPoints(out ppEnum);
        }

        void IConnectionPointContainer.FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ((IConnectionPointContainer)m_Events).FindConnectionPoint(ref riid, out ppCP);
        }

        /// <summary>
        /// True when any bit of item is set in mask.
        /// </summary>
        protected static bool MaskBitSet(int mask, int item)
        {
            return (mask & item) != 0;
        }

        protected static bool BitIsSet(int mask, int item)
        {
            return MaskBitSet(mask, item);
        }

        protected void GetUnsupportedIntegerCapabilities(out PlazaSettingUsage Usage, out int iLower, out int iUpper, out int iStepSize,
            out int[] iValueList, out PlazaEntryEnabled[] iValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageNone;
            iLower = iUpper = iStepSize = 0;
            iValueList = null;
            iValueUsageList = null;
        }

        protected void GetUnsupportedDoubleCapabilities(out PlazaSettingUsage Usage, out double dLower, out double dUpper, out double dStepSize,
            out double[] dValueList, out PlazaEntryEnabled[] dValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageNone;
            dLower = dUpper = dStepSize = double.NaN;
            dValueList = null;
            dValueUsageList = null;
        }

        protected void GetUnsupportedStringCapabilities(out PlazaSettingUsage Usage, out int iLower, out int iUpper, out string[] strValueList,
            out PlazaEntryEnabled[] strValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageNone;
            iLower = iUpper = 0;
            strValueList = null;
            strValueUsageList = null;
        }

        protected void GetUnsupportedBooleanCapabilities(out PlazaSettingUsage Usage, out bool[] bValueList, out PlazaEntryEnabled[] bValueUsageList)
        {
            Usage = PlazaSettingUsage.PlazaUsageNone;
            bValueList = null;
            bValueUsageList = null;
        }
    }
}
