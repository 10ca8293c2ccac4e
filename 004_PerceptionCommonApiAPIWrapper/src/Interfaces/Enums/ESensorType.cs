namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// Values are fixed codes; 7 is unused, and NotSupported (-1) marks an undetected sensor.
    /// </summary>
    public enum ESensorType
    {
        /// <summary>
        /// Undetected
        /// </summary>
        // ReSharper disable once InconsistentNaming
        NotSupported               =-1,
        /// <summary>Voltage sensor with bridge configuration. </summary>
        Bridge                     = 0,
        /// <summary>CAN channel.</summary>
        CanBus                     = 1,
        /// <summary>Counter. </summary>
        Counter                    = 2,
        /// <summary>Current sensor.</summary>
        Current                    = 3,
        /// <summary>Frequency. </summary>
        Frequency                  = 4,
        /// <summary>IEPE power supply.</summary>
        Iepe                       = 5,
        /// <summary>LVDT sensor. </summary>
        Lvdt                       = 6,
        /// <summary>Piezo-electric sensor, passive type.</summary>
        PiezoPassive               = 8,
        /// <summary>Potentiometer. </summary>
        Potentiometer              = 9,
        /// <summary>Platinum resistance temperature sensor.</summary>
        Pt                         = 10,
        /// <summary>CUI PWM sensor.</summary>
        Pwm                        = 11,
        /// <summary>Resistive sensor. </summary>
        Resistance                 = 12,
        /// <summary>SSI channel (Synchronous Serial Interface).</summary>
        Ssi                        = 13,
        /// <summary>Thermo-couple element.</summary>
        ThermoCouple               = 14,
        /// <summary>Voltage in simple version.</summary>
        Voltage                    = 15,
        /// <summary>Voltage sensor with 1 MOhm probe. </summary>
        VoltageProbe                =16,
        /// <summary>Current sensor with 0.1 Ohm shunt. </summary>
        CurrentProbe                =17,
        /// <summary>FBG generic.</summary>
        FbgGeneric                  =18,
        /// <summary>FBG straingage.</summary>
        FbgStraingage               =19,
        /// <summary>FBG thermocouple.</summary>
        FbgThermocouple             =20,
        /// <summary>FBG wavelength.</summary>
        FbgWavelength               =21,
        /// <summary>FBG accelerometer.</summary>
        FbgAccelerometer            =22,
        SmartSensor                 =23,
        CommonApi_END_UNKNOWN       =24
    }
}
