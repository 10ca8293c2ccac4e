using Perception.Core.Conversion;

namespace Perception.Controls.Engine.ViewModels
{
   /// <summary>
   /// A sample rate offered for a timebase group. Two are equal when their rates are, so a list selects
   /// the entry of the group's current rate.
   /// </summary>
   public class SampleRate
   {
      public SampleRate(double rate)
      {
         Rate = rate;
      }

      public double Rate { get; }

      public override bool Equals(object obj)
      {
         return obj is SampleRate other && other.Rate == Rate;
      }

      public override int GetHashCode()
      {
         return Rate.GetHashCode();
      }

      /// <summary>
      /// The rate as the lists show it, e.g. "1 kHz".
      /// </summary>
      public override string ToString()
      {
         return FloatingPoint.ConvertDoubleToStringTrimmed(Rate, 4, "Hz") + "Hz";
      }
   }
}
