namespace Perception.Recording.Loader.UFF58
{
   /// <summary>
   /// Holds the time base and date shared by all channels; the values from the last dataset read
   /// are the ones kept.
   /// </summary>
   internal struct XHeader
   {
      public string Name;
      public int ChannelCount;
      public string XUnits;
      public double X0;
      public double XStep;
      public string RecordingComment;
      public int SampleCount;
      public int Year;        // Year of data
      public int nYearDay;      // Day in year (1-366)
      public double dTimeOfDay;    // Time of day (seconds)
   }
}
