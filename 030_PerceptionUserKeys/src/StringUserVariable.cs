using Perception.UserVariables;
using Perception.XmlTools;
using System.Xml;

namespace Perception.UserKeys
{
    /// <summary>
    /// Class <b><em>StringUserVariable</em></b>.<br/>
    /// A <b><em>StringUserVariable</em></b> object represents a string in the memory
    /// that may be saved.
    /// Defined by a name and a value, it is both accessible from anywhere in the program,
    /// and saved (with the associated UserDataSource name).
    /// Whener the value is modified, an event is generated (see <see cref="Perception.UserVariables.StringDataSource"/>).<br/>
    /// The typical use of this class is for meta-data which needs to be passed between scripts.
    /// </summary>
    public class StringUserVariable
    {
        #region Private members
        /// <summary>
        /// Separates the fields in a SaveToAscii line; a ';' inside a value is written as is,
        /// without escaping.
        /// </summary>
        private const string SEPARATOR = ";";

        private string m_VariableName = "";
        private string m_Name = "";
        private bool m_bHidden = false;
        /// <summary>
        /// Stays at the sentinel until a value is set, so Initialize can tell "never set" apart
        /// from an empty string.
        /// </summary>
        private string m_InitialValue = UNINITIALIZED;

        /// <summary>
        /// Sentinel marking a value that has not been set yet; a real value equal to this text
        /// would be treated as unset.
        /// </summary>
        private const string UNINITIALIZED = "xxNotYetSetxx";

        private StringDataSource m_StringDataSource;
        #endregion
        #region Constructors

        private void Constructor(string VariableName, string Name, bool Hidden)
        {
            m_VariableName = VariableName;
            m_Name = Name;
            m_bHidden = Hidden;
        }

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        public StringUserVariable(string Name)
        {
            string cName = ExtractName(Name);
            Constructor(Name, cName, false);
        }

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="Hidden">
        /// If true, hide the variable from some views, otherwise show it.
        /// </param>
        public StringUserVariable(string Name, bool Hidden)
        {
            string cName = ExtractName(Name);
            Constructor(Name, cName, Hidden);
        }

        /// <summary>
        /// Keeps the text after the last '.', as in "a.b.c" giving "c"; a leading dot at index 0
        /// leaves the name unchanged.
        /// </summary>
        private string ExtractName(string VariableName)
        {
            int nIndex = VariableName.LastIndexOf('.');
            if (nIndex > 0)
            {
                return VariableName.Substring(nIndex + 1);
            }
            return VariableName;
        }

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        public StringUserVariable(string VariableName, string Name)
        {
            Constructor(VariableName, Name, false);
        }

        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="Hidden">
        /// If true, hide the variable from some views, otherwise show it.
        /// </param>
        public StringUserVariable(string VariableName, string Name, bool Hidden)
        {
            Constructor(VariableName, Name, Hidden);
        }
        #endregion
        #region Public members
        /// <summary>
        /// The name of the User Variable, as exposed to the other scripts.
        /// </summary>
        public string Name
        {
            get
            {
                // Returns the full variable name, not m_Name, so list keys and lookups use the
                // full name.
                return m_VariableName;
            }
        }

        /// <summary>
        /// The value of the user variable. Reading and writing on this value gives access to
        /// shared data with other scripts.
        /// Assignment of this value raises an OnValueChanged event.
        /// </summary>
        public string Value
        {
            get
            {
                // If the UserDataSource has not been created yet, we access the initial value
                if (m_StringDataSource == null)
                    return m_InitialValue;
                // Once initialized, the data source is the only store, and m_InitialValue is no
                // longer read.
                return m_StringDataSource.Value;
            }
            set
            {
                // A value set before Initialize is kept aside and pushed to the data source during
                // Initialize.
                if (m_StringDataSource != null)
                    m_StringDataSource.Value = value;
                else
                    m_InitialValue = value;
            }
        }

        /// <summary>
        /// Determines whether the exposed User value is visible.
        /// </summary>
        public bool Hidden
        {
            get
            {
                if (m_StringDataSource == null)
                    return m_bHidden;
                else
                    return m_StringDataSource.Hidden;
            }
            set
            {
                // The flag is kept locally too, so a later Initialize creates the source with the
                // current setting.
                m_bHidden = value;
                if (m_StringDataSource != null)
                    m_StringDataSource.Hidden = value;
            }
        }

        private StringDataSource DataSource
        {
            get
            {
                return m_StringDataSource;
            }
        }
        #endregion

        /// <summary>
        /// Initializes the <see cref="StringUserVariable"/>
        /// </summary>
        /// <returns>True for success, false on error</returns>
        public bool Initialize()
        {
            try
            {
                UserDataSources oUserDataSources = UserDataSources.Instance;

                // Each call creates a new data source and replaces the reference to any previous
                // one.
                m_StringDataSource = oUserDataSources.CreateString(m_VariableName, m_Name, m_bHidden);
                if (m_InitialValue != UNINITIALIZED)
                {
                    m_StringDataSource.Value = m_InitialValue;
                    // Resets to the sentinel so the pending value is pushed only once.
                    m_InitialValue = UNINITIALIZED;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the StringUserVariable to Xml.
        /// </summary>
        /// <param name="xmlDoc">The Xml document.</param>
        /// <param name="xmlParent">The parent node to attach to.</param>
        /// <returns>true if success, false otherwise</returns>
        public bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlParent)
        {
            try
            {
                Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlParent, "Name", m_Name);
                Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlParent, "VariableName", m_VariableName);
                // Written through the Value property, so an initialized variable saves the data
                // source's current value.
                Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlParent, "Value", Value);
                // Saves the local flag rather than the data source's, so a change made directly on
                // the source is not saved.
                Perception.XmlTools.XmlHelper.CreateAndFillElement(xmlDoc, xmlParent, "Hidden", m_bHidden);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the StringUserVariable to Ascii format.
        /// </summary>
        /// <param name="sw">StreamWriter handle of open file.</param>
        /// <returns>true if success, false otherwise</returns>
        public bool SaveToAscii(System.IO.StreamWriter sw)
        {
            try
            {
                // Line layout is Name;VariableName;Value, for example "t;Scope.t;abc".
                string cLine = m_Name + SEPARATOR + m_VariableName + SEPARATOR + Value;
                sw.WriteLine(cLine);
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Loads the StringUserVariable from Xml.
        /// </summary>
        /// <param name="xmlNode">The Xml node containing the serialized data.</param>
        /// <returns>true if success, false otherwise</returns>
        public bool LoadFromXml(XmlNode xmlNode)
        {
            try
            {
                // Each read passes the current value as its fallback, so a missing element keeps
                // the previous value.
                m_Name = Perception.XmlTools.XmlHelper.GetElement(xmlNode, "Name", m_Name);
                m_VariableName = Perception.XmlTools.XmlHelper.GetElement(xmlNode, "VariableName", m_VariableName);
                Value = Perception.XmlTools.XmlHelper.GetElement(xmlNode, "Value", Value);

                // Goes through the Hidden setter, so a registered data source picks up the loaded
                // flag.
                Hidden = Perception.XmlTools.XmlHelper.GetElement(xmlNode, "Hidden", Hidden);
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Removes the StringUserVariable from the UserDataSources list.
        /// </summary>
        public void Remove()
        {
            // After this the object reverts to local storage until Initialize is called again.
            UserDataSources.Instance.RemoveDatasource(m_StringDataSource);
            m_StringDataSource = null;
        }
    }
}
