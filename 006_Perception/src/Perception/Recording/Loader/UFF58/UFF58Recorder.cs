/*
 * Wraps one UFF58Reader as the recorder of a recording. The file is loaded in the constructor,
 * each parsed dataset becomes a channel, and all channels share one sweep built from the abscissa
 * header. Channel sample requests come back here and reach the reader under a lock.
 */
namespace Perception.Recording.Loader.UFF58
{
   [System.Runtime.InteropServices.ComVisible(true)]
   [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
   internal class UFF58Recorder : Perception.Recording.Loader.Base.DataRecorder, System.IDisposable
   {
      #region Private members
      private bool m_Valid;
      private UFF58Reader m_Reader;
      private string m_strComment;
      private object m_MyLock = new object();
      #endregion
      #region Public members
      public bool Valid
      {
         get { return m_Valid; }
      }
      /// <summary>
      /// Without the file, m_Reader stays null and the comment is empty; m_Valid is set true in
      /// both cases.
      /// </summary>
      internal UFF58Recorder(string RecorderName, string Filename, Perception.Recording.Loader.Base.DataGroup Group)
      : base(RecorderName, Group)
      {
         if (System.IO.File.Exists(Filename))
         {
            m_Reader = new UFF58Reader(Filename);
            m_strComment = m_Reader.XHeader.RecordingComment;
            SetRecordingTime();
         }
         else
         {
            m_strComment = string.Empty;
         }
         m_Valid = true;
      }

      /// <summary>
      /// Writes the file's date only when the recording has none yet, shown by NaN seconds, so an
      /// earlier time is kept.
      /// </summary>
      private void SetRecordingTime()
      {
         int y, dt;
         double s;
         (Recording as Perception.Recording.Loader.Base.DataRecording).GetUTCTime(out y, out dt, out s);
         if (double.IsNaN(s))
         {
            (Recording as Perception.Recording.Loader.Base.DataRecording).SetUTCTime(m_Reader.XHeader.Year, m_Reader.XHeader.nYearDay, m_Reader.XHeader.dTimeOfDay);
         }
      }

      protected override void InitChannels()
      {
         if (m_Reader.YHeaders == null)
         {
            return;
         }
         // The list index becomes the channel ID that Waveform later uses to find the buffer.
         for (int i = 0; i < m_Reader.YHeaders.Count; i++)
         {
            UFF58Channel chn = new UFF58Channel(this, m_Reader.YHeaders[i], i);
            AddChannel(chn);
         }
      }
      protected override void InitData()
      {
         m_Reader.ReadData();
         // One sweep serves all channels, using the last dataset's start, step and sample count.
         // ReadData returns at once here, because the constructor already loaded the file.
         Perception.Recording.Loader.Base.DataSweep sw = new Perception.Recording.Loader.Base.DataSweep(m_Reader.XHeader.X0, m_Reader.XHeader.XStep, m_Reader.XHeader.SampleCount);
         sw.SetTriggerInfo(0.0, RecordingInterface.TriggerSourceInfo.Manual);
         AddSweep(RecordingInterface.DataSourceSelect.rSourceRAW, sw);
      }
      public string Comment
      {
         get { return m_strComment; }
         set { m_strComment = value; }
      }
      internal void Waveform(UFF58Channel Channel, Perception.Recording.Loader.Base.DataSweep Sweep, int FirstSample, int ResultCount, out object Data)
      {
         // Serialises access to the reader, which is a single stream shared by every channel.
         lock (m_MyLock)
         {
            Data = null;
            m_Reader.Waveform(Channel.ChannelID, FirstSample, ResultCount, out Data);
         }
      }
      #region IDisposable Members
      public void Dispose()
      {

      }
      #endregion
      #endregion
   }
}
