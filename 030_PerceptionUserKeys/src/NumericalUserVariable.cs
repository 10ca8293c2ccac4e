/*
 * Holds one user-defined numeric variable that lives in local fields until Initialize creates a
 * data source for it in the shared UserDataSources registry. Before that, Value, Units and Hidden
 * read and write the local fields; afterwards they go through the data source, with Units and
 * Hidden also kept locally. Initialize moves any pending value into the source, and Remove drops
 * the source from the registry. The variable writes itself to XML or to a semicolon-separated text
 * line and reads back from XML.
 */
using Perception.UserVariables;
using Perception.XmlTools;
using System.IO;
using System.Xml;

namespace Perception.UserKeys
{
    public class NumericalUserVariable
    {
        private const string SEPARATOR = ";";

        private bool m_bHidden;
        private NumericalDataSource m_NumericalDataSource;
        /// <summary>
        /// NaN marks that no pending value is waiting to be pushed into the data source.
        /// </summary>
        private double m_dInitialValue = double.NaN;
        private string m_VariableName = "";
        private string m_Name = "";
        private string m_Units = "";

        public NumericalUserVariable(string Name) {
            // The full string is kept as the variable name and only the part after the last dot
            // becomes the display name, e.g. "Group.Speed" gives "Speed".
            string strName = ExtractName(Name);
            Constructor(Name, strName, false);
        }

        public NumericalUserVariable(string Name, bool Hidden) {
            string strName = ExtractName(Name);
            Constructor(Name, strName, Hidden);
        }

        private string ExtractName(string VariableName) {
            int nIndex = VariableName.LastIndexOf('.');
            // A dot at index 0 or no dot keeps the whole string, so ".Speed" stays ".Speed".
            if (nIndex > 0) {
                return VariableName.Substring(nIndex + 1);
            }
            return VariableName;
        }

        public NumericalUserVariable(string VariableName, string Name) {
            Constructor(VariableName, Name, false);
        }

        public NumericalUserVariable(string VariableName, string Name, bool Hidden) {
            Constructor(VariableName, Name, Hidden);
        }

        private void Constructor(string VariableName, string Name, bool Hidden) {
            m_VariableName = VariableName;
            m_Name = Name;
            m_bHidden = Hidden;
        }

        /// <summary>
        /// Returns the full variable name, not the short display name kept in m_Name.
        /// </summary>
        public string Name {
            get {
                return m_VariableName;
            }
        }

        public double Value {
            get {
                if (m_NumericalDataSource == null) {
                    return m_dInitialValue;
                }
                return m_NumericalDataSource.Value;
            }
            set {
                if (m_NumericalDataSource != null) {
                    m_NumericalDataSource.Value = value;
                    return;
                }
                m_dInitialValue = value;
            }
        }

        public string Units {
            get {
                if (m_NumericalDataSource == null) {
                    return m_Units;
                }
                return m_NumericalDataSource.Units;
            }
            set {
                m_Units = value;
                if (m_NumericalDataSource != null) {
                    m_NumericalDataSource.Units = value;
                }
            }
        }

        /// <summary>
        /// Once initialized, the getter reads the flag through a UserDataSource cast, so the source
        /// must be of that type.
        /// </summary>
        public bool Hidden {
            get {
                if (m_NumericalDataSource == null) {
                    return m_bHidden;
                }
                return ((UserDataSource)m_NumericalDataSource).Hidden;
            }
            set {
                m_bHidden = value;
                if (m_NumericalDataSource != null) {
                    ((UserDataSource)m_NumericalDataSource).Hidden = value;
                }
            }
        }

        private NumericalDataSource DataSource {
            get {
                return m_NumericalDataSource;
            }
        }

        public bool Initialize() {
            try {
                UserDataSources dataSources = UserDataSources.Instance;
                m_NumericalDataSource = dataSources.CreateNumber(m_VariableName, m_Name, m_bHidden);
                // Units is pushed before the value; a NaN pending value is not pushed, and a
                // pushed value is reset to NaN so it is not applied twice.
                m_NumericalDataSource.Units = m_Units;
                if (!double.IsNaN(m_dInitialValue)) {
                    m_NumericalDataSource.Value = m_dInitialValue;
                    m_dInitialValue = double.NaN;
                }
            } catch {
                return false;
            }
            return true;
        }

        public bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlParent) {
            try {
                XmlHelper.CreateAndFillElement(xmlDoc, xmlParent, "Name", (object)m_Name);
                XmlHelper.CreateAndFillElement(xmlDoc, xmlParent, "VariableName", (object)m_VariableName);
                XmlHelper.CreateAndFillElement(xmlDoc, xmlParent, "Units", (object)Units);
                XmlHelper.CreateAndFillElement(xmlDoc, xmlParent, "Value", Value);
                // Writes the local field m_bHidden rather than the Hidden property.
                XmlHelper.CreateAndFillElement(xmlDoc, xmlParent, "Hidden", (object)m_bHidden);
            } catch {
                return false;
            }
            return true;
        }

        public bool SaveToAscii(StreamWriter sw) {
            try {
                // One line in the order display name, variable name, value, units, e.g.
                // "Speed;Group.Speed;12.5;km/h"; the value uses the current culture's number
                // format.
                string strLine = m_Name + SEPARATOR + m_VariableName + SEPARATOR + Value.ToString() + SEPARATOR + Units;
                sw.WriteLine(strLine);
            } catch {
                return false;
            }
            return true;
        }

        public bool LoadFromXml(XmlNode xmlNode) {
            try {
                // Each element falls back to the current value when absent; Units, Value and
                // Hidden go through their setters, so an initialized data source is updated too.
                m_Name = XmlHelper.GetElement(xmlNode, "Name", m_Name);
                m_VariableName = XmlHelper.GetElement(xmlNode, "VariableName", m_VariableName);
                Units = XmlHelper.GetElement(xmlNode, "Units", Units);
                Value = XmlHelper.GetElement(xmlNode, "Value", Value);
                Hidden = XmlHelper.GetElement(xmlNode, "Hidden", Hidden);
            } catch {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Afterwards Value falls back to the local field, which is NaN if Initialize already
        /// pushed the pending value.
        /// </summary>
        public void Remove() {
            UserDataSources.Instance.RemoveDatasource(m_NumericalDataSource);
            m_NumericalDataSource = null;
        }
    }
}
