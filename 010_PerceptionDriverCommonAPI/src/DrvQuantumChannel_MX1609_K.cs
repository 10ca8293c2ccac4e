/*
 * Makes the MX1609 thermocouple channel concrete for type K. It reports the K type to the base
 * class's capability and read queries, sets the limits to -100 to 1300 °C again, and labels the
 * info type.
 */
using System.Runtime.InteropServices;
using Perception.Driver.Base;
using PerceptionDriver;

namespace Perception.Driver.CommonAPI
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_IDrvCtrlChannelEvents))]
    public class DrvQuantumChannel_MX1609_K : DrvQuantumChannel_MX1609
    {

        /// <summary>
        /// Runs after the base constructor, which has already set the same limits. Passing a
        /// different pair here would replace them.
        /// </summary>
        public DrvQuantumChannel_MX1609_K(DrvQXRecorder recorder, int Index) : base(recorder, Index)
        {
            SetMinMaxDegreesC(-100, 1300);  //MX1609 supports at least these values.
        }

        protected override void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict,
           ref string SerialNumber, ref int SerialNumberConflict,
           ref string Type, ref int TypeConflict,
           ref string SoftwareVersion, ref int SoftwareVersionConflict)
        {
            base.ReadInfoSettings(ref PhysicalName, ref PhysicalNameConflict,
                ref SerialNumber, ref SerialNumberConflict,
                ref Type, ref TypeConflict,
                ref SoftwareVersion, ref SoftwareVersionConflict);

            Type = "MX1609 Type-K";

        }

        internal override PlazaThermoCoupleType GetThermoCoupleType()
        {
            return PlazaThermoCoupleType.ePlazaThermoCoupleType_K;
        }


    }
}
