/*
 * Reads, from a PNRF file, the settings blobs and per-mainframe data. Both properties open the
 * file through their own RecordingInfo on first access, then cache the list they built, so later
 * changes to the file are not seen.
 */
using System.Collections.Generic;
using System.IO;
using Perception.NSS;
using Perception.NSS.Helper;
using static Perception.PNRF.Merge.PNRFMerge;

namespace Perception.PNRF.Settings
{
	public class PNRFSettingsProvider 
	{
		string _filename;
		List<ISettingsInfo> _settings;
		List<IMainframeData> _mainframeData;
		/// <summary>
		/// Opens a PNRF file for reading settings and signal conditioner data.
		/// </summary>
		public PNRFSettingsProvider(string filename)
        {
			_filename = filename;
        }
		public IReadOnlyList<IMainframeData> MainframeData
        {
			get
            {
				// Built once on first access, and the same list is returned after that.
				if (_mainframeData == null)
                {
					_mainframeData = new List<IMainframeData>();
					RecordingInfo info = new RecordingInfo(_filename);
					foreach (Merge.PNRFMerge.MainframeData item in info.GetMainframeData())
						_mainframeData.Add(item);
                }
				return _mainframeData;
            }
        }
		/// <summary>
		/// All available settings in the recording. The exact number returned 
		/// depends on the kind of recording.
		/// </summary>
		public IReadOnlyList<ISettingsInfo> Settings
		{
			get
			{
				if (_settings == null)
				{
					_settings = new List<ISettingsInfo>();
					RecordingInfo info = new RecordingInfo(_filename);
                    // Any missing storage along the System/Settings path leaves es null, and then
                    // no engine entry is added.
                    var ss = info.SystemStorage?.OpenStorage(PNRFNames.Settings);
                    var es = ss?.OpenStream(PNRFNames.EngineSettings);
					// Falls back to the compressed file name when the plain Settings.xml stream is
					// missing.
					if (es == null) es = ss?.OpenStream(PNRFNames.CompressedEngineSettings);
					if (es != null)
						_settings.Add(new EngineSettings(es));
					// One blob entry is added for each mainframe whose Administration storage
					// holds Settings.blob, and mainframes without it are skipped.
					foreach (Merge.PNRFMerge.MainframeData mf in info.GetMainframeData())
					{
						NSSStorageHelper mfAdmin = mf.AdminStorage;
						INSSStream mfBlob = mfAdmin.OpenStream(PNRFNames.SettingsBlob);
						if (mfBlob != null)
							_settings.Add(new MainframeBlob(mf.NetworkName, mfBlob));
					}
				}
				return _settings;
			}
		}
		/// <summary>
		/// Provides a stream containing the settings data.
		/// </summary>
		/// <param name="settings">The settings object.</param>
		public static Stream StreamFromSettings(ISettingsInfo settings)
        {
			// Copies the bytes into a memory stream, then rewinds it so the caller reads from the
			// start.
			MemoryStream result = new MemoryStream();
			byte[] data = settings.Settings;
			result.Write(data, 0, data.Length);
			result.Position = 0;
			return result;
        }
	}
}
