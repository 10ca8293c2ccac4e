using System;
using System.Collections;
using System.Xml;
using Perception.XmlTools;

using Perception.UserKeys;

namespace Perception.UserKeys
{
    #region NumericalUserVariables

    /// <summary>
    /// Typed list of <see cref="Perception.UserVariables.NumericalUserVariable"/>
    /// </summary>
    public class NumericalUserVariables : DictionaryBase
    {
        #region Public interface
        #region Indexer ([])
        /// <summary>
        /// Get a <see cref="Perception.UserVariables.NumericalUserVariable"/> out of the list of variables.
        /// </summary>
        /// <param name="Name">Refering to the name of the variable</param>
        /// <returns>Requested variable <see cref="Perception.UserVariables.NumericalUserVariable"/></returns>
        /// <example>temperature = NumerivalUserVariables["temperature"];</example>
        /// <remarks>Returns null if variable was not found.</remarks>
        public NumericalUserVariable this[string Name]
        {
            get
            {
                // A missing name gives null here, because the non-generic Dictionary indexer
                // returns null instead of throwing.
                return ((NumericalUserVariable)(Dictionary[Name]));
            }
            set
            {
                // Stores under the given key without checking that it matches value.Name, so a
                // later Remove(variable) can miss the entry.
                Dictionary[Name] = value;
            }
        }
        #endregion

        /// <summary>
        /// Adds a <see cref="Perception.UserVariables.NumericalUserVariable" /> to the end of list
        /// </summary>
        /// <param name="Name">The name of the value.</param>
        /// <returns></returns>
        public NumericalUserVariable Add(string Name)
        {
            NumericalUserVariable value = new NumericalUserVariable(Name);
            // Dictionary.Add throws ArgumentException on a duplicate name, and the new variable is
            // not registered until Initialize is called.
            Dictionary.Add(Name, value);
            return value;
        }
        /// <summary>
        /// Adds a <see cref="Perception.UserVariables.NumericalUserVariable" /> to the end of list
        /// </summary>
        /// <param name="Name">The name of the value.</param>
        /// <param name="Hidden">If true, hide the variable from some views, otherwise show it.</param>
        /// <returns></returns>
        public NumericalUserVariable Add(string Name, bool Hidden)
        {
            NumericalUserVariable value = new NumericalUserVariable(Name, Hidden);
            Dictionary.Add(Name, value);
            return value;
        }
        /// <summary>
        /// Adds a <see cref="Perception.UserVariables.NumericalUserVariable" />  to the end of the list and sets it the specified initial value.
        /// </summary>
        /// <param name="Name">The name of the value.</param>
        /// <param name="dInitialValue">The initial value.</param>
        /// <returns></returns>
        public NumericalUserVariable Add(string Name, double dInitialValue)
        {
            NumericalUserVariable value = new NumericalUserVariable(Name);
            // Set before Initialize, so only this object holds the value until a data source
            // exists.
            value.Value = dInitialValue;
            Dictionary.Add(Name, value);
            return value;
        }
        /// <summary>
        /// Adds a <see cref="Perception.UserVariables.NumericalUserVariable" />  to the end of the list and sets the specified initial value.
        /// </summary>
        /// <param name="Name">The name of the value.</param>
        /// <param name="dInitialValue">The initial value.</param>
        /// <param name="strUnit">The Unit of the value.</param>
        /// <returns></returns>
        public NumericalUserVariable Add(string Name, double dInitialValue, string strUnit)
        {
            // Reuses the two-argument overload, so a duplicate name throws before the unit is
            // assigned.
            NumericalUserVariable value = Add(Name, dInitialValue);
            value.Units = strUnit;
            return value;
        }
        /// <summary>
        /// Adds a <see cref="Perception.UserVariables.NumericalUserVariable" />  to the end of the list and sets the specified initial value.
        /// </summary>
        /// <param name="Name">The name of the value.</param>
        /// <param name="dInitialValue">The initial value.</param>
        /// <param name="Hidden">If true, hide the variable from some views, otherwise show it.</param>
        /// <returns></returns>
        public NumericalUserVariable Add(string Name, double dInitialValue, bool Hidden)
        {
            NumericalUserVariable value = new NumericalUserVariable(Name, Hidden);
            value.Value = dInitialValue;
            Dictionary.Add(Name, value);
            return value;
        }
        /// <summary>
        /// Removes all elements from the list.
        /// </summary>
        public void Clear()
        {
            // Do not store any values in the XML file
            foreach (DictionaryEntry aEntry in Dictionary)
            {
                (aEntry.Value as NumericalUserVariable).Remove();
            }
            // Each variable's Remove runs before the entries are dropped, so no data source is
            // left registered without an owner.
            base.Clear();
        }
        /// <summary>
        /// Removes the variable from the list, so that no values are stored in xml files anymore.
        /// </summary>
        /// <param name="aNumUserVar">The <see cref="Perception.UserVariables.NumericalUserVariable"/> to remove.</param>
        public void Remove(NumericalUserVariable aNumUserVar)
        {
            // The lookup uses the variable's own Name, so a variable stored under a different key
            // is left in place.
            if (!Dictionary.Contains(aNumUserVar.Name))
            {
                return;
            }
            // Unregisters first, then drops the entry, so the variable is never kept in the list
            // after its source is gone.
            aNumUserVar.Remove();
            Dictionary.Remove(aNumUserVar.Name);
        }
        /// <summary>
        /// Removes the variable from the list, so that no values are stored in xml files anymore.
        /// </summary>
        /// <param name="Name">The name of the <see cref="Perception.UserVariables.NumericalUserVariable"/> to remove.</param>
        public void Remove(string Name)
        {
            if (!Dictionary.Contains(Name))
            {
                return;
            }
            // The indexer is safe to use here because the Contains check has just ruled out a null
            // result.
            Remove(this[Name]);
        }
        /// <summary>
        /// Removes all variables containing a string.
        /// </summary>
        /// <param name="cName">The name of the <see cref="Perception.UserVariables.NumericalUserVariable"/> to remove.</param>
        public void RemoveUserVariablesContaining(string cName)
        {
            // Copies the keys first because Remove changes the dictionary, and changing it during
            // a foreach over Keys would throw.
            foreach (var key in new ArrayList(Keys))
            {
                if (key is string)
                {
                    string cKey = key.ToString();
                    // Plain, case-sensitive substring match: "start" matches "restart1" but not
                    // "Start_pitch"; an empty cName matches every key.
                    if (cKey.Contains(cName))
                    {
                        Remove(cKey);
                    }
                }
            }
        }
        /// <summary>
        /// Check if list contains a <see cref="Perception.UserVariables.NumericalUserVariable"/> with name 'Name'
        /// </summary>
        /// <param name="Name">The name of the <see cref="Perception.UserVariables.NumericalUserVariable"/> to check.</param>
        /// <returns><c>true</c> if variable is in list, <c>false</c> else</returns>
        public bool Contains(string Name)
        {
            return Dictionary.Contains(Name);
        }
        /// <summary>
        /// Sets a value for a variable specifed by its name.
        /// </summary>
        /// <param name="Name">The name of the <see cref="Perception.UserVariables.NumericalUserVariable"/> for which to set the value.</param>
        /// <param name="dNewValue">New value for the <see cref="Perception.UserVariables.NumericalUserVariable"/>specified by <b>Name</b>.</param>
        /// <returns><c>true</c> if variable is found, <c>false</c> else</returns>
        public bool SetValue(string Name, double dNewValue)
        {
            if (Contains(Name))
            {
                // Goes through Value, so an initialized variable writes through to its data
                // source.
                this[Name].Value = dNewValue;
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Lists all the registered variable names.
        /// </summary>
        /// <value>All registered variable names.</value>
        public System.Collections.ICollection Keys
        {
            get
            {
                // Exposes the live key collection, so callers must copy it before adding or
                // removing entries.
                return Dictionary.Keys;
            }
        }
        /// <summary>
        /// Registers all the registered <see cref="Perception.UserVariables.NumericalUserVariable"/> to the UserDataSources
        /// </summary>
        public void Initialize()
        {
            // Every entry is initialized again on each call, including entries that were already
            // registered.
            foreach (DictionaryEntry aEntry in Dictionary)
            {
                (aEntry.Value as NumericalUserVariable).Initialize();
            }
        }
        /// <summary>
        /// Loads the list of <see cref="Perception.UserVariables.NumericalUserVariable"/> from Xml
        /// </summary>
        /// <param name="myNode">The Xml node containing the document.</param>
        /// <returns>true if the load function was successfull, false otherwise.</returns>
        public bool LoadListFromXml(XmlNode myNode)
        {
            try
            {
                XmlNode aListNode = Perception.XmlTools.XmlHelper.GetNode(myNode, "UserVariables");
                if (aListNode == null)
                {
                    return false;
                }

                // Nodes are matched by position, "UserVariable0", "UserVariable1", ..., following
                // the dictionary's enumeration order, which is the same order SaveToXml uses.
                int nCurrent = 0;

                foreach (DictionaryEntry aEntry in Dictionary)
                {
                    NumericalUserVariable oVariable = aEntry.Value as NumericalUserVariable;
                    // If fewer nodes exist than entries, aVarNode is null and any exception from
                    // LoadFromXml is turned into a false result.
                    XmlNode aVarNode = Perception.XmlTools.XmlHelper.GetNode(aListNode, "UserVariable" + nCurrent.ToString());
                    ++nCurrent;
                    oVariable.LoadFromXml(aVarNode);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Loads the list of <see cref="Perception.UserVariables.NumericalUserVariable"/> from Xml and deletes all registered variables before.
        /// </summary>
        /// <param name="myNode">The Xml node containing the document.</param>
        /// <returns>true if the load function was successfull, false otherwise.</returns>
        public bool ReLoadFromXml(XmlNode myNode)
        {
            try
            {
                XmlNode aListNode = Perception.XmlTools.XmlHelper.GetNode(myNode, "UserVariables");
                if (aListNode == null)
                {
                    return false;
                }
                // An empty list returns false before anything is cleared, so the current variables
                // remain in place.
                if (aListNode.ChildNodes.Count <= 0)
                {
                    return false;
                }

                // Clears the list through Clear, so each old variable's Remove runs and its data
                // source is unregistered first.
                Clear();


                foreach (XmlNode aVarNode in aListNode.ChildNodes)
                {
                    // "Temp" is only a placeholder; LoadFromXml overwrites the name from the node
                    // before the entry is keyed.
                    NumericalUserVariable oVariable = new NumericalUserVariable("Temp");
                    oVariable.LoadFromXml(aVarNode);
                    // Two nodes with the same name throw here; the catch returns false and the
                    // list keeps only what was added so far.
                    Dictionary.Add(oVariable.Name, oVariable);
                }

                // Registers data sources only after every node has loaded, so a failure partway
                // leaves the new entries unregistered.
                Initialize();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the list of <see cref="Perception.UserVariables.NumericalUserVariable"/> from Xml
        /// </summary>
        /// <param name="myNode">The Xml node containing the document.</param>
        /// <returns>true if the load function was successfull, false otherwise.</returns>
        /// <remarks>Differs from 'ReLoadFromXml' in not deleting all registered variables, i.e. 'Do not clear()'
        /// <p>This function aims at sourcelist manager that have been registered at runtime by the VIs</p>
        /// </remarks>
        public bool LoadFromXml(XmlNode myNode)
        {
            try
            {
                XmlNode aListNode = Perception.XmlTools.XmlHelper.GetNode(myNode, "UserVariables");
                if (aListNode == null)
                {
                    return false;
                }
                if (aListNode.ChildNodes.Count <= 0)
                {
                    return false;
                }

                // One scratch object is reused for each node, only to read the stored name before
                // choosing the target entry.
                NumericalUserVariable aTempVariable = new NumericalUserVariable("Temp");

                foreach (XmlNode aVarNode in aListNode.ChildNodes)
                {
                    aTempVariable.LoadFromXml(aVarNode);
                    NumericalUserVariable oVariable = null;
                    // A stored name that is already registered keeps its object, and the node's
                    // values are loaded into that object.
                    if (Dictionary.Contains(aTempVariable.Name))
                    {
                        oVariable = Dictionary[aTempVariable.Name] as NumericalUserVariable;
                    }
                    else
                    {
                        oVariable = new NumericalUserVariable(aTempVariable.Name);
                        oVariable.Value = aTempVariable.Value;
                        oVariable.Units = aTempVariable.Units;
                        oVariable.Hidden = aTempVariable.Hidden;
                        // New entries are registered before the final LoadFromXml, so the loaded
                        // value reaches the data source.
                        oVariable.Initialize();
                        Dictionary.Add(oVariable.Name, oVariable);
                    }
                    if (oVariable != null)
                    {
                        oVariable.LoadFromXml(aVarNode);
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
        /// Saves the list of <see cref="Perception.UserVariables.NumericalUserVariable"/> to Xml
        /// </summary>
        /// <param name="xmlDoc">Xml Document to write to.</param>
        /// <param name="xmlParent">The parent Node to append to.</param>
        /// <returns>true if writing the xml file was successfull, false otherwise.</returns>
        public bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlParent)
        {
            try
            {
                // All variables are written under one "UserVariables" node; the name must match
                // what the load methods look for.
                XmlNode aVariablesParentNode = Perception.XmlTools.XmlHelper.CreateNode(xmlDoc, xmlParent, "UserVariables");
                if (aVariablesParentNode == null)
                {
                    return false;
                }

                int nCurrent = 0;

                foreach (DictionaryEntry aEntry in Dictionary)
                {
                    NumericalUserVariable oVariable = aEntry.Value as NumericalUserVariable;
                    // Position-based names: the third entry enumerated becomes "UserVariable2".
                    XmlNode aVarNode = Perception.XmlTools.XmlHelper.CreateNode(xmlDoc, aVariablesParentNode, "UserVariable" + nCurrent.ToString());
                    ++nCurrent;
                    oVariable.SaveToXml(xmlDoc, aVarNode);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the values in <see cref="Perception.UserVariables.NumericalUserVariable"/> to the given ascii file handle
        /// </summary>
        /// <param name="sw">Streamwriter handle of open file.</param>
        /// <returns>true if writing the ascii file was successfull, false otherwise.</returns>
        public bool SaveToAscii(System.IO.StreamWriter sw)
        {
            try
            {
                // The return value of each variable's SaveToAscii is ignored, so only exceptions
                // raised at this level produce false.
                foreach (DictionaryEntry aEntry in Dictionary)
                {
                    (aEntry.Value as NumericalUserVariable).SaveToAscii(sw);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
    #endregion
}
