/*
 * Lists relevance levels; a lower number means higher relevance, from High at 0 to None at 3.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWSlicerRelevanceType
   {
      High = 0,
      Medium = 1,
      Low = 2,
      None = 3,
   }
}
