using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Perception.Core.Diagnostics;
using Perception.NSS;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// Writes setpoints as XML: a Setpoints element with the start time, one Setpoint element a
    /// setpoint (its time in seconds and as the preferences format it) holding one Value element a
    /// value (with its role on the setpoint map). The same XML goes into an XML file, into the
    /// stream Setpoints of a structured-storage file, and into the workbench file a recording is
    /// saved with.
    /// </summary>
    public class SetpointXMLFileWriter : ISetpointFileWriter
    {
        /// <summary>
        /// The stream of a structured-storage (workbench) file that holds the setpoints.
        /// </summary>
        internal const string NSS_STREAM = "Setpoints";

        private const string elSetpoints = "Setpoints";
        private const string elSetpoint = "Setpoint";
        private const string elValue = "Value";
        private const string atStartTimeUtc = "StartTimeUtc";
        private const string atTime = "Time";
        private const string atFormattedTime = "FormattedTime";
        private const string atName = "Name";
        private const string atUnit = "Unit";
        private const string atValue = "Value";
        private const string atRole = "Role";

        public SetpointXMLFileWriter(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }

        /// <summary>
        /// Writes the setpoints to FileName.
        /// </summary>
        internal void Write(IEnumerable<IPWSetpoint> setpoints, DateTime startTimeUtc)
        {
            File.WriteAllText(FileName, CreateXml(setpoints, startTimeUtc), Encoding.UTF8);
        }

        /// <summary>
        /// Writes the setpoints of the SetpointManager into the workbench file vwbFile, a
        /// structured-storage file; nothing happens without a file or without setpoints.
        /// </summary>
        public static void SaveToNSSFile(string vwbFile)
        {
            IReadOnlyList<IPWSetpoint> setpoints = SetpointManager.Instance.Setpoints;
            if (string.IsNullOrEmpty(vwbFile) || !File.Exists(vwbFile) || setpoints.Count == 0)
            {
                return;
            }
            try
            {
                NSSFiles files = new NSSFiles();
                files.OpenStorage(vwbFile, nssFlags.nssACCESS_READ_WRITE | nssFlags.nssOPEN_EXISTING, out INSSStorage root);
                if (root == null)
                {
                    DiagnosticsLogger.AssertWarning(false, "PW: no structured storage to save the setpoints into: " + vwbFile);
                    return;
                }
                try
                {
                    WriteStream(root, CreateXml(setpoints, SetpointManager.Instance.GetStartTimeUtc()));
                }
                finally
                {
                    (root as IDisposable)?.Dispose();
                }
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
            }
        }

        internal static void WriteStream(INSSStorage storage, string xml)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(xml);
            storage.CreateStream(NSS_STREAM, nssFlags.nssACCESS_READ_WRITE | nssFlags.nssCREATE_NEW, out INSSStream stream);
            int written = 0;
            stream.Write(bytes, bytes.Length, ref written);
            storage.Flush();
        }

        /// <summary>
        /// The XML of the stream Setpoints of storage, or null.
        /// </summary>
        internal static string ReadStream(INSSStorage storage)
        {
            storage.OpenStream(NSS_STREAM, nssFlags.nssACCESS_READ_ONLY | nssFlags.nssOPEN_EXISTING, out INSSStream stream);
            if (stream == null)
            {
                return null;
            }
            string name = null;
            nssFlags flags = 0;
            long size = 0, compressed = 0;
            stream.GetInfo(ref name, ref flags, ref size, ref compressed);
            byte[] bytes = new byte[size];
            stream.Read(bytes, bytes.Length, out int read);
            return Encoding.UTF8.GetString(bytes, 0, read);
        }

        internal static string CreateXml(IEnumerable<IPWSetpoint> setpoints, DateTime startTimeUtc)
        {
            XElement root = new XElement(elSetpoints, new XAttribute(atStartTimeUtc, startTimeUtc.ToString("o", CultureInfo.InvariantCulture)));
            foreach (IPWSetpoint setpoint in setpoints)
            {
                XElement element = new XElement(elSetpoint,
                    new XAttribute(atTime, setpoint.Time.ToString("R", CultureInfo.InvariantCulture)),
                    new XAttribute(atFormattedTime, setpoint.FormatSpecificTime ?? string.Empty));
                foreach (IPWSetpointSingleValue value in setpoint.Values)
                {
                    element.Add(new XElement(elValue,
                        new XAttribute(atName, value.Name ?? string.Empty),
                        new XAttribute(atUnit, value.Unit ?? string.Empty),
                        new XAttribute(atValue, value.Value.ToString("R", CultureInfo.InvariantCulture)),
                        new XAttribute(atRole, Role(setpoint, value))));
                }
                root.Add(element);
            }
            return new XDocument(new XDeclaration("1.0", "utf-8", null), root).ToString();
        }

        /// <summary>
        /// The setpoints of an XML text CreateXml wrote, with their start time.
        /// </summary>
        internal static List<IPWSetpoint> ParseXml(string xml, out DateTime startTimeUtc)
        {
            XElement root = XDocument.Parse(xml).Root;
            startTimeUtc = DateTime.MinValue;
            string start = (string)root.Attribute(atStartTimeUtc);
            if (!string.IsNullOrEmpty(start))
            {
                startTimeUtc = DateTime.Parse(start, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            List<IPWSetpoint> setpoints = new List<IPWSetpoint>();
            foreach (XElement element in root.Elements(elSetpoint))
            {
                Setpoint setpoint = new Setpoint(double.Parse((string)element.Attribute(atTime), CultureInfo.InvariantCulture), startTimeUtc);
                foreach (XElement value in element.Elements(elValue))
                {
                    AddValue(setpoint, new SetpointSingleValue((string)value.Attribute(atName),
                        double.Parse((string)value.Attribute(atValue), CultureInfo.InvariantCulture), (string)value.Attribute(atUnit)), (string)value.Attribute(atRole));
                }
                setpoints.Add(setpoint);
            }
            return setpoints;
        }

        /// <summary>
        /// The role (X, Y or Z: its axis on the setpoint map) the setpoint gives the value, or an
        /// empty text.
        /// </summary>
        internal static string Role(IPWSetpoint setpoint, IPWSetpointSingleValue value)
        {
            foreach (PWSetpointValue role in Enum.GetValues(typeof(PWSetpointValue)))
            {
                if (value != null && setpoint[role] == value)
                {
                    return role.ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds the value to the setpoint, in its role when it has one.
        /// </summary>
        internal static void AddValue(Setpoint setpoint, IPWSetpointSingleValue value, string role)
        {
            if (Enum.TryParse(role, out PWSetpointValue setpointValue))
            {
                setpoint.AddValue(value, setpointValue);
            }
            else
            {
                setpoint.AddValue(value);
            }
        }
    }
}
