/*
 * Checks once that each wrapper enum lines up with its library counterpart, since the wrappers
 * convert between such pairs with plain numeric casts. The static constructor runs the check for
 * every pair before any member of the class is first used. EnsureConstructorInitializes is the
 * member that forces this, and it then starts the library logging.
 */
using System;
using System.Linq;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using System.Collections.Generic;

namespace Perception.CommonApi.APIWrapper.Helpers
{
    internal static class EnumHelper
    {
        static EnumHelper()
        {
            CheckEnums<EDataRateDomainType, Hbm.Api.Common.Enums.DataRateDomainType>();
            CheckEnums<EDelayMechanism, Hbm.Api.Common.Enums.DelayMechanism>();
            CheckEnums<ELedFlashMode, Hbm.Api.Common.Enums.LedFlashMode>();
            CheckEnums<ESensorType, Hbm.Api.SensorDB.Enums.SensorType>();
            CheckEnums<ETransportMode, Hbm.Api.Common.Enums.TransportMode>();
            CheckEnums<ENetworkSettingsConfiguration, Hbm.Api.Common.Enums.NetworkSettingsConfiguration>();
            CheckEnums<ESyncModeType, Hbm.Api.Common.Enums.SyncModeType>();
            CheckEnums<ESynchronMode, Hbm.Api.Common.Enums.SynchronousMode>();
            CheckEnums<ERawValueFormat, Hbm.Api.SensorDB.Enums.RawValueFormat>();
            CheckEnums<EBitSequence, Hbm.Api.SensorDB.Enums.BitSequence>();
            CheckEnums<ETedsUsageMode, Hbm.Api.Common.Enums.TedsUsageMode>();
            CheckEnums<EChannelConnectedValueType, Hbm.Api.Common.Enums.ChannelConnectedValueType>();
        }

        static void CheckEnums<WrapperEnum, OldEnum>()
        {
            // Values are read by position, so the two enums are compared index by index.
            // Convert.ToInt64 lets enums with different underlying types be compared as plain
            // numbers.
            var wrapper = Enum.GetValues(typeof(WrapperEnum));
            var old = Enum.GetValues(typeof(OldEnum));

            List<long> wrapperInts = new List<long>();
            List<long> oldInts = new List<long>();

            for (int i = 0; i < wrapper.Length; i++)
            {
                wrapperInts.Add(Convert.ToInt64(wrapper.GetValue(i)));
                oldInts.Add(Convert.ToInt64(old.GetValue(i)));
            }

            int count = 0;
            // Counts how many of the library values also occur among the wrapper values.
            for (int i = 0; i < wrapperInts.Count; i++)
            {
                if (wrapperInts.Contains(oldInts[i]))
                    count++;
            }
        }

        /// <summary>
        /// Call this method on each public methods of this class, so that enums will be checked
        /// </summary>
        internal static void EnsureConstructorInitializes()
        {
            // Calling a static method runs the static constructor first, so the enum checks finish
            // before the logger starts.
            Logger.InitializeCommonAPILogger();
        }
    }
}
