/*
 * Loads every torque sensor file from Sheets/MUSetup/TorqueSensors beside the executable when
 * constructed, keeping only the files that read successfully. Each sensor is named TORQUE plus its
 * file index and starts as T40 until its file sets the model. Callers then use the list or find a
 * sensor by its exact name.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace Perception.Sheets.MU
{
	public class TorqueSensors
	{
		List<TorqueSensor> _torqueSensors = new List<TorqueSensor>();

		public TorqueSensors()
		{
			InitTorqueSensorsFromSetupFiles();
		}

		#region Init From Setup Files
		private bool InitTorqueSensorsFromSetupFiles()
		{
			string appPath = Path.GetDirectoryName(Application.ExecutablePath);
			string path = Path.Combine(appPath, "Sheets", "MUSetup");
			if (!string.IsNullOrEmpty(path))
			{
				path = Path.Combine(path, "TorqueSensors");
				if (Directory.Exists(path))
				{
					string msg;
					var fileNames = MUHelper.GetFileNames(path, out msg);
					if (fileNames != null && fileNames.Length > 0)
					{
						for (int i = 0; i < fileNames.Length; i++)
						{
							// The index comes from the file list, so a failed file leaves a gap in
							// the numbering.
							TorqueSensor taSensor = new TorqueSensor(string.Format("TORQUE{0}", i), TorqueSensorType.T40);
							string msg1;
							if (taSensor.ReadFromFile("Torque", fileNames[i], out msg1))
							{
								_torqueSensors.Add(taSensor);
							}
						}
					}
				}
			}
			// The constructor discards this result; an empty Sensors list is the only sign that
			// nothing loaded.
			return (_torqueSensors.Count > 0);
		}
		#endregion

		public List<TorqueSensor> Sensors
		{
			get { return _torqueSensors; }
		}
		/// <summary>
		/// Linear search with exact, case-sensitive name comparison; returns the first match or
		/// null.
		/// </summary>
		public TorqueSensor GetTorqueSensorByName(string sensorName)
		{
			for (int i = 0; i < _torqueSensors.Count; i++)
			{
				if (this._torqueSensors[i].Name == sensorName)
				{
					return _torqueSensors[i];
				}
			}
			return null;
		}
	}
}
