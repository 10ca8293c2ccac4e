// Stand-in for the Hbm.Api device library (simulated QuantumX system): kind of a sensor; numbered like ESensorType (cast by number).
namespace Hbm.Api.SensorDB.Enums
{
    public enum SensorType
    {
        NotSupported = -1,
        Bridge = 0,
        CanBus = 1,
        Counter = 2,
        Current = 3,
        Frequency = 4,
        Iepe = 5,
        Lvdt = 6,
        PiezoPassive = 8,
        Potentiometer = 9,
        Pt = 10,
        Pwm = 11,
        Resistance = 12,
        Ssi = 13,
        ThermoCouple = 14,
        Voltage = 15,
        VoltageProbe = 16,
        CurrentProbe = 17,
        FbgGeneric = 18,
        FbgStraingage = 19,
        FbgThermocouple = 20,
        FbgWavelength = 21,
        FbgAccelerometer = 22,
        SmartSensor = 23,
        Unknown = 24
    }
}
