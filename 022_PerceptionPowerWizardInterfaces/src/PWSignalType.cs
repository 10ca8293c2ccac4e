namespace Perception.PowerWizard.Interfaces
{
   /// <summary>
   /// Identifies the type of signal represented in a data provider. 
   /// 
   /// It is used by various parts of the back end such as the Averager, 
   /// the data display and the VDL in order to pipe, color or otherwise utilize 
   /// certain data to and for where it's interesting.
   /// </summary>
   public enum PWSignalType
   {
      Unknown,
      Voltage,
      Current,
      Speed,
      Torque,
      Angle,
      Temperature,

      Voltage_Calculated,
      Current_Calculated,

      Cycle_Master,
      Cycle_Check,
      Cycle_Freq,

      CAN,

      RTFDB,

      ActivePower,
      ApparentPower,
      ReactivePower,
      MechanicalPower,
      SpaceVector,

      PhasorAngleUtoU,
      PhasorAngleUtoI,

      CycleVoltage,
      CycleCurrent,

      Phi_Fund,
      CosPhi_Fund,

      Voltage_Fund,
      Voltage_Fund_Sum,

      Current_Fund,
      Current_Fund_Sum,

      CycleSpeed,
      CycleTorque,

      Efficiency,

      Voltage_HarmonicAnalysis,
      Current_HarmonicAnalysis,

      /// <summary>
      /// Flag ORed onto a signal type for the averaged version; Voltage | Averaged is 1048577.
      /// </summary>
      Averaged = 1024 * 1024,
   }
}
