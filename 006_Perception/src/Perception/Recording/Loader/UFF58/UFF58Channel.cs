/*
 * Exposes one data set of a UFF58 file as a channel. The constructor takes the name, units and a
 * padded display range from the parsed header. Sample requests are passed, together with the
 * channel's index, to the owning recorder.
 */
namespace Perception.Recording.Loader.UFF58
{
   [System.Runtime.InteropServices.ComVisible(true)]
   [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
   internal class UFF58Channel : Perception.Recording.Loader.Base.DataChannel
   {
      #region Private members

      private YHeader m_YHeader;
      private int m_nChannelID;
      #endregion
      #region Public members
      /// <summary>
      /// The cast expects the owning recorder to be a UFF58Recorder, whose lock guards the shared
      /// file reader.
      /// </summary>
      public override void Waveform(Perception.Recording.Loader.Base.DataSweep Sweep, int FirstSample, int ResultCount, out object Data)
      {
         Data = null;
         (Recorder as UFF58Recorder).Waveform(this, Sweep, FirstSample, ResultCount, out Data);
      }
      public int ChannelID
      {
         get { return m_nChannelID; }
      }
      #endregion
      #region Internal members
      internal UFF58Channel(Perception.Recording.Loader.Base.DataRecorder Recorder, YHeader hdr, int ChannelID) : base(Recorder)
      {
         m_YHeader = hdr;
         m_nChannelID = ChannelID;
         Name = hdr.Name;
         YUnits = hdr.YUnits;
         Perception.Recording.Loader.Base.DataVNorm vn = new Perception.Recording.Loader.Base.DataVNorm(hdr.StartTime, 0.0, 1.0);
         // The display range is padded by 10% of the data span on each side, with the top value
         // first. For example, data from 0 to 10 gives DisplayFrom 11 and DisplayTo -1.
         double dRange = hdr.Maximum - hdr.Minimum;
         vn.DisplayFrom = hdr.Maximum + 0.1 * dRange;
         vn.DisplayTo = hdr.Minimum - 0.1 * dRange;
         AddVNorm(vn);
      }
      #endregion
   }
}
