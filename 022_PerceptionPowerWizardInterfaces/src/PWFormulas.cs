
/*
 * Lists the operation types IPWFormulaFactory can create: a constant, comment and region markers,
 * arithmetic, cycle measurements, power, triggers, statistics and efficiency.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWFormulas
   {
      /// <summary>
      /// Members are numbered from 0 upward in order, PI being 0, so inserting one renumbers every
      /// member after it.
      /// </summary>
      PI,

      Comment,
      RegionStart,
      RegionEnd,

      Add,
      Multiply,
      Subtract,
      Divide,
      Sqrt,
      Cosine,

      RadiansToDegrees,
      Alias,

      CycleRMS,
      CycleMean,
      CycleFrequency,
      CycleRPM,
      CycleFundamentalPhase,
      CycleFundamentalRMS,
      CycleHarmonicsIEC61000,

      Power1Phase,

      CycleEvent,
      CycleDetector,
      CycleInterval,

      HWFilter,
      SpaceVectorTransformation,
      UnaryMinus,
      AsyncBool,
      StartStopTriggerOnBooleanChange,
      TimedMean,
      TimedStdDev,
      NumSamplesMean,
      NumSamplesStdDev,
      EfficiencyMode,
      EfficiencyValue,
      PowerLoss,
   }

}
