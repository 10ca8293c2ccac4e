/*
 * Builds the sensor list from the setup files in the BELROFENSensors folder under Sheets\MUSetup
 * beside the executable, keeping only the files that parse, and finds a sensor by the Name its
 * file declares.
 */
using Perception.Common;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Loads every setup file in Sheets\MUSetup\BELROFENSensors once, at construction.
    /// </summary>
    public class BELROFENSensors
    {
        public BELROFENSensors()
        {
            InitBELROFENSensorsFromSetupFiles();
        }

        private List<BELROFENSensor> _belrofenSensors = new List<BELROFENSensor>();

        private bool InitBELROFENSensorsFromSetupFiles()
        {
            string directory = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Sheets", "MUSetup");
            if (!string.IsNullOrEmpty(directory))
            {
                directory = Path.Combine(directory, "BELROFENSensors");
                if (Directory.Exists(directory))
                {
                    string[] fiNames;
                    string errorMsg;
                    fiNames = MUHelper.GetFileNames(directory, out errorMsg);
                    if (fiNames != null && fiNames.Length > 0)
                    {
                        for (int i = 0; i < fiNames.Length; i++)
                        {
                            // The placeholder name never survives in the list, because a
                            // successful read requires a non-empty Name field and assigns it;
                            // files that fail to parse are dropped without a message.
                            BELROFENSensor sensor = new BELROFENSensor(string.Format("SELDAVIK{0}", i));
                            {
                                string msg;
                                if (sensor.ReadFromFile("BELROFENSensor", fiNames[i], out msg))
                                {
                                    _belrofenSensors.Add(sensor);
                                }
                            }
                        }
                    }
                }
            }
            // The constructor ignores this result, so an absent or empty folder just leaves
            // Sensors empty.
            return _belrofenSensors.Count > 0;
        }

        public List<BELROFENSensor> Sensors
        {
            get { return _belrofenSensors; }
        }

        public BELROFENSensor GetBELROFENSensorByName(string sensorName) 
        {
            // Linear search with an exact, case-sensitive comparison: when two files declare the
            // same Name the one loaded first wins, and null means no match.
            for (int i = 0; i < _belrofenSensors.Count; i++)
            {
                if (_belrofenSensors[i].Name == sensorName)
                {
                    return _belrofenSensors[i];
                }
            }
            return null;
        }

    }
}
