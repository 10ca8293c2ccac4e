/*
 * Lists minimum pulse widths; each member's number is its index, 0 to 6, and the width appears
 * only in its name.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWMinimumPulseWidth
   {
      MinimumPulseWidth_01us,
      MinimumPulseWidth_02us,
      MinimumPulseWidth_05us,
      MinimumPulseWidth_1us,
      MinimumPulseWidth_2us,
      MinimumPulseWidth_5us,
      MinimumPulseWidth_10us,
   }
}
