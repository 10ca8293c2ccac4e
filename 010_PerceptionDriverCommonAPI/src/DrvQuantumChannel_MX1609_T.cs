/*
 * Defines a Type-T thermocouple variant of the MX1609 channel that reuses all of its base
 * channel's behaviour. The constructor passes -100.0 and 400.0 to SetMinMaxDegreesC. The channel
 * reports "MX1609 Type-T" as its type and hands the T thermocouple type to the base class.
 */
using PerceptionDriver;
using System.Runtime.InteropServices;
using Perception.Driver.Base;

namespace Perception.Driver.CommonAPI
{
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(PerceptionDriver._IDrvCtrlChannelEvents))]
    [ClassInterface(ClassInterfaceType.None)]
    public class DrvQuantumChannel_MX1609_T : Perception.Driver.CommonAPI.DrvQuantumChannel_MX1609
    {
        public DrvQuantumChannel_MX1609_T(Perception.Driver.CommonAPI.DrvQXRecorder recorder, int Index)
            : base(recorder, Index)
        {
            this.SetMinMaxDegreesC(-100.0, 400.0);
        }

        protected override void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict)
        {
            // The base fills every field first, and only Type is overwritten afterwards. The name,
            // serial number, software version and all conflict flags keep the values the base
            // read.
            base.ReadInfoSettings(ref PhysicalName, ref PhysicalNameConflict, ref SerialNumber, ref SerialNumberConflict, ref Type, ref TypeConflict, ref SoftwareVersion, ref SoftwareVersionConflict);

            Type = "MX1609 Type-T";
        }

        internal override PlazaThermoCoupleType GetThermoCoupleType()
        {
            return PlazaThermoCoupleType.ePlazaThermoCoupleType_T;
        }

    }
}
