/*
 * Describes one acquisition recorder read from a setup file: its model, current and voltage range
 * lists with units, current shunt factors, current method names and datasheet fields. The
 * constructor creates both Range objects with default units, and ReadFromFile later fills their
 * Values. The model read from the file can change the unit of the current range. DataSheetFileName
 * points into the Recorders\Documentation folder under Sheets\MUSetup.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    public class GENRecorder : IDataSheet
    {
        /// <summary>
        /// Starts as the placeholder passed to the constructor and is replaced by the file's Name
        /// when a read succeeds.
        /// </summary>
        private string _name;
        private Range _currentRange;
        private double[] _currentShuntFactors;
        private Range _voltageRange;
        private string[] _currentMethodes;
        private RecorderModel _recorderModel;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public Range CurrentRange
        {
            get { return _currentRange; }
            set { _currentRange = value; }
        }

        public Range VoltageRange
        {
            get { return _voltageRange; }
            set { _voltageRange = value; }
        }

        public string[] CurrentMethodes
        {
            get { return _currentMethodes; }
            set { _currentMethodes = value; }
        }

        public double[] CurrentShuntFactors
        {
            get { return _currentShuntFactors; }
            set { _currentShuntFactors = value; }
        }

        public RecorderModel RecorderModel
        {
            get { return _recorderModel; }
            set { _recorderModel = value; }
        }

        private string _dataSheet;

        public string DataSheet
        {
            get { return _dataSheet; }
            set { _dataSheet = value; }
        }

        private string _dataSheetShortName;

        public string DataSheetShortName
        {
            get { return _dataSheetShortName; }
            set { _dataSheetShortName = value; }
        }

        private string _dataSheetInfo;

        public string DataSheetInfo
        {
            get { return _dataSheetInfo; }
            set { _dataSheetInfo = value; }
        }

        private string _dataSheetDate;

        public string DataSheetDate
        {
            get { return _dataSheetDate; }
            set { _dataSheetDate = value; }
        }

        public string DataSheetFileName
        {
            get
            {
                // Empty string when no datasheet is set; otherwise <executable
                // folder>\Sheets\MUSetup\Recorders\Documentation\<datasheet>.
                if (string.IsNullOrEmpty(_dataSheet)) return string.Empty;
                return Path.Combine(Path.Combine(
                    Path.GetDirectoryName(Application.ExecutablePath),
                    "Sheets", "MUSetup"),
                    "Recorders", "Documentation", _dataSheet);
            }
        }

        /// <summary>
        /// Create an instance of this class.
        /// </summary>
        /// <param name="name"></param>
        public GENRecorder(string name)
        {
            _name = name;
            this.InitRanges();
        }

        private void InitRanges()
        {
            // Must run before ReadFromFile, which writes into these two instances instead of
            // creating new ones.
            _currentRange = new Range("Current ranges");
            _currentRange.Unit = "A";
            _voltageRange = new Range("Voltage ranges");
            _voltageRange.Unit = "V";
        }

        public bool ReadFromFile(string fileName, out string msg)
        {
            bool bRetVal;
            // Unlike the sensor classes, this always passes the input type "Recorder".
            string txt = MUHelper.GetAllText("Recorder", fileName, out msg);
            if (string.IsNullOrEmpty(txt))
            {
                bRetVal = false;
            }
            else
            {
                string name = MUHelper.GetStringValue("Name", txt);
                // Without a Name field the read fails before any other field is touched.
                if (string.IsNullOrEmpty(name))
                {
                    msg = string.Format("File: '{0}' does not have a name field", fileName);
                    bRetVal = false;
                }
                else
                {
                    this.Name = name;
                    string model = MUHelper.GetStringValue("Model", txt);
                    // Model matching ignores case under the current culture; any value other than
                    // GN310 or GN610 is treated as GN310.
                    if (model.Equals("GN310", StringComparison.CurrentCultureIgnoreCase))
                    {
                        _recorderModel = RecorderModel.GN310;
                    }
                    else if (model.Equals("GN610", StringComparison.CurrentCultureIgnoreCase))
                    {
                        _recorderModel = RecorderModel.GN610;
                        // For a GN610 the current ranges are expressed in volts, so this replaces
                        // the "A" set by InitRanges.
                        _currentRange.Unit = "V";
                    }
                    else
                    {
                        _recorderModel = RecorderModel.GN310;
                    }

                    // Whatever GetDoubleValues returns, including null, is stored; Range.Count
                    // reports 0 for null Values.
                    _currentRange.Values = MUHelper.GetDoubleValues("CurrentRanges", txt, 1);
                    CurrentShuntFactors = MUHelper.GetDoubleValues("CurrentShuntFactors", txt, 1);
                    _voltageRange.Values = MUHelper.GetDoubleValues("VoltageRanges", txt, 1);
                    _currentMethodes = MUHelper.GetStringValues("CurrentMethodes", txt);
                    _dataSheet = MUHelper.GetStringValue("DataSheet", txt);
                    _dataSheetShortName = MUHelper.GetStringValue("DataSheetShortName", txt);
                    _dataSheetInfo = MUHelper.GetStringValue("DataSheetInfo", txt);
                    _dataSheetDate = MUHelper.GetStringValue("DataSheetDate", txt);
                    // A successful read clears any message left by GetAllText.
                    msg = "";
                    bRetVal = true;
                }
            }
            return bRetVal;
        }
    }
}
