/// <summary>
/// Pool values manager for the purpose of sharing value pairs (name, value) among scripts 
/// </summary>
using System;
using System.Xml;

using Perception.XmlTools;

namespace Perception.UserKeys
{
    /// <summary>
    /// To use the Autodispose from outside
    /// </summary>
    public class PoolValuesManager : IDisposable
    {
        private NumericalUserVariables m_numVariables;
        private StringUserVariables m_strVariables;

        private bool m_bDisposed = false;

        /// <summary>
        /// To determine whether the instance has already been disposed.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return m_bDisposed;
            }
        }

        /// <summary>
        /// Empty by default, which leaves names unchanged; the value is applied to every name
        /// lookup at the time of the call.
        /// </summary>
        private string m_strPrefix = "";
        /// <summary>
        /// Sets or gets the prefix prepended to the names of the variables.
        /// Uder general a consitant method of prefixing variables is required.
        /// This is the aim of the prefix property.
        /// As a result, the scripts need not follow this naming convention.
        /// </summary>    
        public string Prefix
        {
            get
            {
                return m_strPrefix;
            }
            set
            {
                m_strPrefix = value;
            }
        }
        /// <summary>
        /// Determines if the given variable name is in the list of the stored variables
        /// </summary>
        /// <param name="cVarName">Name of the variable</param>
        /// <returns><c>true</c> if variable has been stored before, <c>false</c> otherwise.</returns>
        public bool Contains(string cVarName)
        {
            if (m_numVariables.Contains(DSName(cVarName)))
            {
                return true;
            }
            if (m_strVariables.Contains(DSName(cVarName)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the value of the given variable name to <c>double.NaN</c>, or to an empty string for a string variable
        /// </summary>
        /// <param name="cVarName">Name of the variable</param>
        public void ReSetValue(string cVarName)
        {
            // A name can exist as both a numeric and a string variable, so both lists are checked
            // and reset.
            if (m_numVariables.Contains(DSName(cVarName)))
            {
                m_numVariables[DSName(cVarName)].Value = double.NaN;
                // The unit is cleared together with the value, so a later SetValue without units
                // does not keep the old unit.
                m_numVariables[DSName(cVarName)].Units = "";
            }
            if (m_strVariables.Contains(DSName(cVarName)))
            {
                m_strVariables[DSName(cVarName)].Value = string.Empty;
            }
        }
        /// <summary>
        /// Sets the value of the given variable. A new variable is created if it does not exist.
        /// </summary>
        /// <param name="cVarName">Name of the to be <see cref="Perception.UserKeys.NumericalUserVariable"/>.</param>
        /// <param name="dValue">The number <see cref="Perception.UserKeys.NumericalUserVariable.Value"/> of the variable.</param>
        /// <param name="cUnits"><see cref="Perception.UserKeys.NumericalUserVariable.Units" />The units of the value, optional. <p> Defaults to no units.</p></param>
        public void SetValue(string cVarName, double dValue, string cUnits = "")
        {
            if (!m_numVariables.Contains(DSName(cVarName)))
            {
                NumericalUserVariable aUserVariable;
                // Added with its value before Initialize, so the data source is created already
                // holding the value.
                aUserVariable = m_numVariables.Add(DSName(cVarName), dValue, cUnits);
                aUserVariable.Initialize();
            }
            else
            {
                m_numVariables[DSName(cVarName)].Value = dValue;
                // Always overwrites the unit, so leaving cUnits out clears a unit that was set
                // earlier.
                m_numVariables[DSName(cVarName)].Units = cUnits;
            }
        }
        /// <summary>
        /// Sets the value of the given variable. A new variable is created if it does not exist.
        /// </summary>
        /// <param name="cVarName">Name of the to be <see cref="Perception.UserKeys.StringUserVariable"/>.</param>
        /// <param name="cValue">The string <see cref="Perception.UserKeys.StringUserVariable.Value"/></param>
        public void SetValue(string cVarName, string cValue)
        {
            if (!m_strVariables.Contains(DSName(cVarName)))
            {
                StringUserVariable aUserVariable;
                aUserVariable = m_strVariables.Add(DSName(cVarName), cValue);
                aUserVariable.Initialize();
            }
            else
            {
                m_strVariables[DSName(cVarName)].Value = cValue;
            }
        }
        /// <summary>
        /// Removes the variable with given name, if it exists.
        /// </summary>
        /// <param name="cVarName">Name of the variable</param>
        /// <remarks>If the given name ends with a '*' (i.e. wilcard) or a '＊' (i.e. fullwidth wildcard) notation all variables are removed 
        /// whose names contain the string given by cVarName. In this case the wildcard is operative.<br />
        /// <example>If the reference list contains the following variables: start, start1, start2, start_channel, Start_pitch,
        /// the function call Remove("start*") removes start, start1, start2 and start_channel, but not Start_pitch.
        /// </example>
        /// </remarks>
        public void Remove(string cVarName)
        {
            // Both the ASCII '*' and the fullwidth '＊' act as wildcards; only a trailing one
            // counts.
            if ((cVarName.EndsWith("*")) || (cVarName.EndsWith("＊")))
            {
                // The prefix is prepended here, and the match is on a substring of the prefixed
                // name.
                string cVarNameRoot = DSName(cVarName.Substring(0, (cVarName.Length - 1)));
                // A bare "*" leaves only the prefix as root, which removes every variable containing
                // it from both lists.
                m_strVariables.RemoveUserVariablesContaining(cVarNameRoot);
                m_numVariables.RemoveUserVariablesContaining(cVarNameRoot);
            }
            else
            {
                // Without a wildcard the name gets the prefix added and is removed from both lists
                // if present.
                if (m_strVariables.Contains(DSName(cVarName)))
                {
                    m_strVariables.Remove(DSName(cVarName));
                }
                if (m_numVariables.Contains(DSName(cVarName)))
                {
                    m_numVariables.Remove(DSName(cVarName));
                }
            }
        }
        /// <summary>
        /// Deletes all variables.
        /// </summary>
        public void ClearAll()
        {
            if (m_numVariables != null)
            {
                m_numVariables.Clear();
            }
            if (m_strVariables != null)
            {
                m_strVariables.Clear();
            }
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public PoolValuesManager()
        {
            DoConstruct();

        }
        internal void DoConstruct()
        {
            m_bDisposed = false;

            m_numVariables = new NumericalUserVariables();
            m_strVariables = new StringUserVariables();
            // Runs before the lists are initialized, so anything it adds gets registered by the
            // two calls that follow.
            InitializeVariables();
            m_numVariables.Initialize();
            m_strVariables.Initialize();

        }
        /// <summary>
        /// Prepends the prefix to the given reference list entry.
        /// </summary>
        /// <param name="myEntry">Entry to be prefixed.</param>
        /// <returns>string of form&quot;PREFIX" + "myEntry"&quot;.</returns>
        private string DSName(string myEntry)
        {
            // Plain concatenation: prefix "Ch1." with "max" gives "Ch1.max".
            return (m_strPrefix + myEntry);
        }
        /// <summary>
        /// Registers the variables in the list to the global user personal list of variables.
        /// </summary>
        private void InitializeVariables()
        {
        }

        /// <summary>
        /// Stores the user keys lists to Xml.
        /// </summary>
        /// <param name="myDoc">Xml document to write to.</param>
        /// <param name="myParent">Parent node to append to.</param>
        /// <returns>true on success, false on error.</returns>
        public bool SaveToXml(XmlDocument myDoc, XmlNode myParent)
        {
            // Numbers and strings go under separate nodes whose names LoadFromXml looks up; the
            // child Save results are ignored.
            XmlNode myNode = Perception.XmlTools.XmlHelper.CreateNode(myDoc, myParent, "NumberReferences");
            if (myNode == null)
            {
                return false;
            }
            m_numVariables.SaveToXml(myDoc, myNode);
            myNode = Perception.XmlTools.XmlHelper.CreateNode(myDoc, myParent, "StringReferences");
            if (myNode == null)
            {
                return false;
            }
            m_strVariables.SaveToXml(myDoc, myNode);
            return true;
        }
        /// <summary>
        /// Loads the user keys lists from Xml.
        /// </summary>
        /// <param name="myParent">Parent node to search.</param>
        /// <returns>true on success, false on error.</returns>
        public bool LoadFromXml(XmlNode myParent)
        {
            try
            {
                if (myParent != null)
                {
                    XmlNode myNode = Perception.XmlTools.XmlHelper.GetNode(myParent, "NumberReferences");
                    if (myNode != null)
                    {
                        // Merges into the existing lists rather than replacing them, and a false
                        // result from the child load is ignored.
                        m_numVariables.LoadFromXml(myNode);
                    }
                    myNode = Perception.XmlTools.XmlHelper.GetNode(myParent, "StringReferences");
                    if (myNode != null)
                    {
                        m_strVariables.LoadFromXml(myNode);
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Disposes object.
        /// </summary>        
        public void Dispose()
        {
            Dispose(true);
            // There is no finalizer here, so this call only matters to a subclass that declares
            // one.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Real implemented <see cref="Dispose()"/> function
        /// </summary>
        /// <param name="bDisposing">Indicates wether we're in the last call for this instance.
        /// <p>When 'true'. clean up managed and internal resources, when 'false', clean up internal resources
        /// only.</p> </param>
        protected virtual void Dispose(bool bDisposing)
        {
            // A second Dispose does nothing, because the lists are already null by then.
            if (m_bDisposed)
            {
                return;
            }
            // Clean up manager variables first
            if (m_numVariables != null)
            {
                // Clear unregisters each variable's data source before the list is dropped.
                m_numVariables.Clear();
            }
            m_numVariables = null;
            if (m_strVariables != null)
            {
                m_strVariables.Clear();
            }
            m_strVariables = null;

            m_bDisposed = true;
        }
    }
}
