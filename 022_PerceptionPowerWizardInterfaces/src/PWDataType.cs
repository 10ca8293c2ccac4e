namespace Perception.PowerWizard.Interfaces
{
   /// <summary>
   /// Data certain IPWDataSource objects can provide via IPWDataSourceProvider.DataReceived.
   /// The kind of data factor in the most part whether layers on top ahve to do something or
   /// whether we just provide and forget. It will also affect where the data goes to in here,
   /// but this is purely internal.
   /// </summary>
   public enum PWDataType
   {
      /// <summary>
      /// Stored as ints, so appending a new member keeps the existing values the same.
      /// </summary>
      Unknown = 0,
      Raw,
      Calculated_sync,
      Calculated_async,
      Scalar,
   }
}
