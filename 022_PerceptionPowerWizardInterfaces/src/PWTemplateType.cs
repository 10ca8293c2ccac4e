/*
 * Names setup templates: basic mains and eMachine, three- and six-phase drive lines, eAxle and
 * eGrid layouts, and the classic setups. Members are numbered in order from Basic_Mains at 0.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWTemplateType
   {
      Basic_Mains = 0,
      Basic_eMachine,
      ThreePhase_DriveLine,
      ThreePhase_DriveLine_AnalogTorque,
      ThreePhase_DriveLine_SinglePhasePower_AnalogTorque,
      MotorGenerator_DriveLine,
      MotorGenerator_DriveLine_SinglePhasePower,
      SixPhase_DualPower_DualInverter,
      SixPhase_DualSinglePhasePower_DualInverter,
      SixPhase_SinglePower_DualInverter,
      /// <summary>
      /// Empty takes 10, between the drive-line templates (0 to 9) and the eAxle and eGrid ones (11
      /// to 24).
      /// </summary>
      Empty,

      eAxle_DC_Powered_Single,
      eAxle_DC_Powered_Dual_SinglePower,
      eAxle_DC_Powered_Dual_DualPower,
      eAxle_DC_Powered_DriveLine,

      eAxle_Inverter_Powered_Single,
      eAxle_Inverter_Powered_Dual,

      eGrid_Mains_Load,
      eGrid_Mains_Transformer_Load,
      eGrid_DC_Inverter_Mains,
      eGrid_ThreePhase_Mains_Load,
      eGrid_ThreePhase_Mains_Transformer_Load,
      eGrid_ThreePhase_Mains_Inverter_Load,
      eGrid_ThreePhase_Generator_Load,
      eGrid_ThreePhase_Generator_Transformer_Load,

      /// <summary>
      /// The setups of the classic eDrive modes, which the classic conversion builds diagrams
      /// for.
      /// </summary>
      Classic,
      /// <summary>
      /// After Classic at 25, numbering continues with EDrive at 26 through LintBrakeSimple_Only at
      /// 36.
      /// </summary>
      EDrive,
      WindIg,
      BrakeInverter,
      BrakeInverterSimple,
      eAxle,
      e2Axle,
      eAxle_Only,
      Axle,
      TandemAxle,
      BrakeAxle,
      LintBrakeSimple_Only
   }
}
