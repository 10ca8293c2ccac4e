/*
 * Base for sensors described by a text setup file. It stores the name, nominal temperature and
 * datasheet fields, and builds the path to the sensor's datasheet document. ReadFromFile is the
 * first link of a chain: each subclass calls it and then parses more keys from the same file. A
 * subclass sets _subFolder in its constructor so that DataSheetFileName points into that
 * subclass's own folder.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    public abstract class BaseSensor : IDataSheet
    {
        #region fields

        /// <summary>
        /// Stays empty unless a subclass sets it; Path.Combine then skips it and the path becomes
        /// Sheets\MUSetup\Documentation\&lt;datasheet&gt;.
        /// </summary>
        protected string _subFolder = "";
        private string _name;
        /// <summary>
        /// Used whenever the file gives no usable NominalTemp value.
        /// </summary>
        private double _nominalTemperature = 23.0;
        private string _dataSheet;
        private string _extendedName;
        private string _dataSheetShortName;
        private string _dataSheetInfo;
        private string _dataSheetDate;

        #endregion

        #region properties

        /// <summary>
        /// The name of the sensor.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string ExtendedName
        {
            get { return _extendedName; }
            set { _extendedName = value; }
        }

        public double NominalTemperature
        {
            get { return _nominalTemperature; }
            set { _nominalTemperature = value; }
        }

        public string DataSheet
        {
            get { return _dataSheet; }
            set { _dataSheet = value; }
        }

        public string DataSheetShortName
        {
            get { return _dataSheetShortName; }
            set { _dataSheetShortName = value; }
        }

        public string DataSheetInfo
        {
            get { return _dataSheetInfo; }
            set { _dataSheetInfo = value; }
        }

        public string DataSheetDate
        {
            get { return _dataSheetDate; }
            set { _dataSheetDate = value; }
        }

        public string DataSheetFileName
        {
            get
            {
                // Returns an empty string, not a folder path, when no datasheet is named, so
                // callers can test for emptiness before opening anything.
                if (string.IsNullOrEmpty(_dataSheet))
                {
                    return String.Empty;
                }
                // Builds <executable folder>\Sheets\MUSetup\<subfolder>\Documentation\<datasheet>;
                // for a BELROFENSensor the subfolder is BELROFENSensors.
                return Path.Combine(Path.Combine(Path.Combine(
                    Path.GetDirectoryName(Application.ExecutablePath),
                    "Sheets", "MUSetup"), 
                    _subFolder, "Documentation"), _dataSheet);
            }
        }
        #endregion

        /// <summary>
        /// Create an instance of this class.
        /// </summary>
        /// <param name="name">The name of the sensor</param>
        public BaseSensor(string name)
        {
            _name = name;
        }

        public override string ToString()
        {
            return _name;
        }

        public virtual bool ReadFromFile(string inputType, string fileName, out string msg)
        {
            // On empty text, msg keeps whatever GetAllText reported and the instance is left
            // unchanged.
            string txt = MUHelper.GetAllText(inputType, fileName, out msg);
            bool retVal;
            if (string.IsNullOrEmpty(txt))
            {
                retVal = false;
            }
            else
            {
                string name = MUHelper.GetStringValue("Name", txt);
                // Name is the only required key; without it the read fails even if every other
                // entry is valid.
                if (String.IsNullOrEmpty(name))
                {
                    msg = "File '" + fileName + "' does not have a name field";
                    retVal = false;
                }
                else
                {
                    this.Name = name;
                    string ename = MUHelper.GetStringValue("ExtendedName", txt);
                    if (!string.IsNullOrEmpty(ename)) this.ExtendedName = ename;
                    string datasheet = MUHelper.GetStringValue("DataSheet", txt);
                    if (!string.IsNullOrEmpty(datasheet)) this.DataSheet = datasheet;
                    // A NaN result falls back to the same 23.0 default the field starts with.
                    double nt = MUHelper.GetDoubleValue("NominalTemp", txt, 1.0);
                    if (double.IsNaN(nt)) 
                        this.NominalTemperature = 23.0;
                    else
                        this.NominalTemperature = nt;
                    this.DataSheet = MUHelper.GetStringValue("DataSheet", txt);
                    // These datasheet strings are assigned without an emptiness check, so each
                    // read replaces earlier values with whatever GetStringValue returns.
                    this.DataSheetShortName = MUHelper.GetStringValue("DataSheetShortName", txt);
                    this.DataSheetInfo = MUHelper.GetStringValue("DataSheetInfo", txt);
                    this.DataSheetDate = MUHelper.GetStringValue("DataSheetDate", txt);
                    retVal = true;
                }
            }
            return retVal;
        }
    }
}
