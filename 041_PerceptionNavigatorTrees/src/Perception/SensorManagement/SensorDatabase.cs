/*
 * Loads a whole sensor database from an XML file in the constructor and holds it in memory
 * afterwards. The root must be a SensorDatabase element. Groups are read recursively in document
 * order and become a tree of SensorGroup objects. Each sensor is added to its group and also to a
 * case-insensitive index by unique name, which GetSensorByUniqueName uses. A malformed file or an
 * unknown sensor kind throws, so no half-read database is returned.
 */
namespace Perception.SensorManagement
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// A sensor database read from its file. The file is XML:
    /// <code>
    /// &lt;SensorDatabase Name="Clamps" ReadOnly="false"&gt;
    ///   &lt;Group Index="1" Name="Current"&gt;
    ///     &lt;Sensor Kind="Current" Name="Clamp 1" Unique="true" Deleted="false"
    ///             CalibrationDate="2024-05-01" CalibrationExpiration="2025-05-01"&gt;
    ///       &lt;Setting Type="Custom" Value="A"/&gt;
    ///     &lt;/Sensor&gt;
    ///     &lt;Sensor Kind="Voltage" SubType="LoadCellCurrent" Name="Shunt"/&gt;
    ///     &lt;Sensor Kind="Frequency" Name="Encoder"&gt;&lt;Setting Type="SignalAdaption" Value="CtrlTimerCounterModePeriod"/&gt;&lt;/Sensor&gt;
    ///     &lt;Group ...&gt; (sub-groups)
    ///   &lt;/Group&gt;
    /// &lt;/SensorDatabase&gt;
    /// </code>
    /// Name defaults to the file's name; a file marked read-only on disk is a read-only database. Kind is
    /// Voltage (SubType: a VoltageSensor.VoltageSensorType, GenericVoltageMeasurement when absent), Current
    /// or Frequency; dates are ISO dates.
    /// </summary>
    internal class SensorDatabase : ISensorDatabase
    {
        private readonly List<SensorGroup> m_Groups = new List<SensorGroup>();
        /// <summary>
        /// Keyed by each sensor's UniqueName, ignoring case; a later sensor with the same unique
        /// name replaces the earlier one here, though both stay in their groups.
        /// </summary>
        private readonly Dictionary<string, ISensor> m_Sensors = new Dictionary<string, ISensor>(StringComparer.OrdinalIgnoreCase);

        internal SensorDatabase(string file)
        {
            FileName = file;
            // Load errors (missing file, bad XML) are not caught and reach the caller.
            XElement root = XDocument.Load(file).Root;
            if (root == null || root.Name.LocalName != "SensorDatabase")
            {
                throw new InvalidDataException("Not a sensor database: " + file);
            }

            Name = (string)root.Attribute("Name") ?? Path.GetFileNameWithoutExtension(file);
            // Read-only if the attribute says true or the file is read-only on disk; a missing
            // attribute falls through to the disk check.
            ReadOnly = (bool?)root.Attribute("ReadOnly") == true || new FileInfo(file).IsReadOnly;
            foreach (XElement group in root.Elements("Group"))
            {
                m_Groups.Add(ReadGroup(group, null));
            }
        }

        public string FileName { get; }

        public string Name { get; }

        public bool ReadOnly { get; }

        public IList<SensorGroup> Groups
        {
            get { return m_Groups; }
        }

        public ISensor GetSensorByUniqueName(string uniqueName)
        {
            ISensor sensor;
            // A null name returns null instead of the exception the dictionary would throw.
            return uniqueName != null && m_Sensors.TryGetValue(uniqueName, out sensor) ? sensor : null;
        }

        private SensorGroup ReadGroup(XElement element, SensorGroup parent)
        {
            // A missing Index becomes 0; a missing Name stays null.
            SensorGroup group = new SensorGroup(this, parent, (int?)element.Attribute("Index") ?? 0, (string)element.Attribute("Name"));
            foreach (XElement child in element.Elements())
            {
                // Only Group and Sensor children are read; other elements are ignored.
                if (child.Name.LocalName == "Group")
                {
                    group.Groups.Add(ReadGroup(child, group));
                }
                else if (child.Name.LocalName == "Sensor")
                {
                    Sensor sensor = ReadSensor(child, group);
                    group.Sensors.Add(sensor);
                    m_Sensors[sensor.UniqueName] = sensor;
                }
            }
            return group;
        }

        private static Sensor ReadSensor(XElement element, SensorGroup group)
        {
            string name = (string)element.Attribute("Name");
            // A missing Kind becomes empty and fails below as an unknown kind, which stops the
            // whole load.
            string kind = (string)element.Attribute("Kind") ?? string.Empty;
            Sensor sensor;
            if (kind.Equals("Current", StringComparison.OrdinalIgnoreCase))
            {
                sensor = new CurrentSensor(group, name);
            }
            else if (kind.Equals("Frequency", StringComparison.OrdinalIgnoreCase))
            {
                sensor = new FrequencySensor(group, name);
            }
            else if (kind.Equals("Voltage", StringComparison.OrdinalIgnoreCase))
            {
                VoltageSensor.VoltageSensorType subType;
                // The parse result is not checked: a missing or unknown SubType leaves subType at
                // the enum's zero value.
                Enum.TryParse((string)element.Attribute("SubType"), true, out subType);
                sensor = new VoltageSensor(group, name, subType);
            }
            else
            {
                throw new InvalidDataException("Unknown sensor kind '" + kind + "' of sensor " + name);
            }

            sensor.UniqueSensor = (bool?)element.Attribute("Unique") == true;
            // Only Deleted="true" marks the sensor deleted; a missing attribute gives
            // SensorStatus.None.
            sensor.Status = (bool?)element.Attribute("Deleted") == true ? SensorStatus.Deleted : SensorStatus.None;
            sensor.CalibrationDate = ReadDate(element, "CalibrationDate");
            sensor.CalibrationExpiration = ReadDate(element, "CalibrationExpiration");
            foreach (XElement setting in element.Elements("Setting"))
            {
                SensorSettingType type;
                // Settings with an unknown Type are skipped, and a missing Value is stored as an
                // empty string.
                if (Enum.TryParse((string)setting.Attribute("Type"), true, out type))
                {
                    sensor.SetSetting(type, (string)setting.Attribute("Value") ?? string.Empty);
                }
            }
            return sensor;
        }

        private static DateTime ReadDate(XElement element, string attribute)
        {
            string text = (string)element.Attribute(attribute);
            DateTime date;
            // Invariant culture, so an ISO date parses the same on every machine; a missing or
            // unreadable date gives DateTime.MinValue.
            return !string.IsNullOrEmpty(text) && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
