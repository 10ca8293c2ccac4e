/*
 * Holds, as one shared instance, the user key groups, pool values stored under the "Keys." prefix,
 * cursor navigation settings and a lazily created script manager. SaveToXml and LoadFromXml cover
 * the pool values and cursor navigation. Serialize and DeSerialize embed that XML as a string next
 * to the non-built-in groups, the script manager and the key counter. The built-in group, marked
 * by PerceptionKeysGroupID, stays through reset and deserialization and is never serialized. A
 * program reset calls SetDefault through the registered reset callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml; 
using Perception.Core.Extensions;
using Perception.Common;
using Perception.Interfaces;
using Perception.UserKeys.RPC;
using Perception.UserKeys.Scripts;
using Perception.XmlTools;
using Perception.UserKeys.Commands;


namespace Perception.UserKeys
{
    public sealed class UserKeyManager : IUserKeyManager, Interfaces.IUserKeyManager, IResetCallback
    {        
        /// <summary>
        /// Identifier of the built-in group; groups with it are kept by SetDefaultUserKeyGroups,
        /// left out of Serialize and raise no added event.
        /// </summary>
        public const string PerceptionKeysGroupID = "5058"; 
        
        /// <summary>
        /// Volatile so the unlocked first check in Instance sees an instance published by another
        /// thread.
        /// </summary>
        private static volatile UserKeyManager m_Instance;
        private PoolValuesManager m_PoolValuesManager;
        private CursorNavigation m_CursorNavigation;
        private static object syncRoot = new Object();
        /// <summary>
        /// Static, so the script manager is shared and outlives a reset, which only disposes its
        /// scripts.
        /// </summary>
        static Scripts.ScriptManager s_ScriptManager = null;
        private RPCMacros _rpcMacros;

        public ICursorNavigation CursorNavigation {
            get { return m_CursorNavigation; }
        }
        
        [Obsolete("Create new PoolValuesManager instead.")] 
        public PoolValuesManager PoolValuesManager
        {
            get { return m_PoolValuesManager; }
        }

        public void ClearAllPoolVariables()
        {
            m_PoolValuesManager.ClearAll();
        }

        List<IUserKeyGroup> m_lstUserKeyGroups = new List<IUserKeyGroup>();

        private UserKeyManager() 
        {  
            m_PoolValuesManager = new PoolValuesManager();
            // Pool values of this manager are named with this prefix.
            m_PoolValuesManager.Prefix = "Keys.";

            m_CursorNavigation = new CursorNavigation();
            // From here on Instance returns this object, even while the remaining constructor
            // steps run.
            m_Instance = this;
            _rpcMacros = new RPCMacros(this);
            RegisterResetCallback();
        }

        private void RegisterResetCallback() {
            // Without a program at construction time no reset callback is registered, so PreReset
            // will not reach this manager.
            if ((IProgram)ProgramProvider.Program != null) {
                ProgramProvider.Program.RegisterResetCallback(this);
            }
        }

        /// <summary>
        /// Double-checked locking: the lock is taken only while no instance exists, and the second
        /// check stops two threads from each creating one.
        /// </summary>
        public static UserKeyManager Instance {
            get {
                if (m_Instance == null) {
                    lock (syncRoot){
                        if (m_Instance == null) {
                            m_Instance = new UserKeyManager();
                        }
                    }
                }

                return m_Instance;
            }
        }


        /// <summary>
        /// Values are copied into the dialog and written back only on OK; any other result leaves
        /// the settings unchanged.
        /// </summary>
        public void EditCursorNavigationProperties(IWin32Window owner)
        {
            CursorNavigationPropertiesForm propertiesForm = new CursorNavigationPropertiesForm();
            propertiesForm.cLevelCrossingLevel = this.CursorNavigation.LevelCrossingLevel;
            // obsolete
            propertiesForm.LevelCrossingType = this.CursorNavigation.LevelCrossingType;
            propertiesForm.cStepsize = this.CursorNavigation.StepSize;
            
            if (propertiesForm.ShowDialog(owner) == DialogResult.OK)
            {
                this.CursorNavigation.LevelCrossingLevel = propertiesForm.cLevelCrossingLevel;
                // obsolete.
                this.CursorNavigation.LevelCrossingType = propertiesForm.LevelCrossingType;
                this.CursorNavigation.StepSize = propertiesForm.cStepsize;
               
            }
        }

        void SetDefault() {
            // Clears pool values, restores cursor defaults, disposes scripts, zeroes the script
            // counter, drops all groups but the built-in one, then zeroes the key counter.
            this.m_PoolValuesManager.ClearAll();
            if (this.m_CursorNavigation != null) {
                this.m_CursorNavigation.BackToDefaults();
            }
            var sm = this.ScriptManager as ScriptManager;
            if (sm != null) {
                sm.DisposeScripts();
            }

            Scripts.Script.s_ScriptCounter = 0;
            SetDefaultUserKeyGroups();
            UserKey.s_KeyCounter = 0;
        }
            
        /// <summary>
        /// Saves all settings
        /// </summary>
        /// <param name="myDoc">The xml document</param>
        /// <param name="myParent">The node of the xml document used as parent for this object</param>
        /// <returns>Whether the operation was successful</returns>
        public bool SaveToXml(XmlDocument myDoc, XmlNode myParent )
        {
            try
            {
                // CursorValues and CursorNavigation are both created under the given parent as
                // siblings, matching the lookups in LoadFromXml.
                XmlNode myNodeUserKeyManager = XmlHelper.CreateNode( myDoc, myParent, "CursorValues" );
                if ( myNodeUserKeyManager == null ) return false;
                 
                m_PoolValuesManager.SaveToXml( myDoc, myNodeUserKeyManager );
                
                if (m_CursorNavigation != null)
                {
                    XmlNode myNodeCursorNavigation = XmlHelper.CreateNode(myDoc, myParent, "CursorNavigation");
                    m_CursorNavigation.SaveToXml(myDoc, myNodeCursorNavigation);
                }
            }
            catch
            {
                // Any exception yields false, possibly after some nodes were already written.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads all settings from the parent node. 
        /// </summary>
        /// <param name="ParentXMLNode">The root nose containing all header to load the scene data from.</param>
        /// <returns>Whether the operation was successful</returns>
        public bool LoadFromXml(XmlNode ParentXMLNode)
        {
            try
            {
                // A null parent or a missing node is skipped and still counts as success; only an
                // exception returns false.
                if (ParentXMLNode != null)
                    {
                    XmlNode myNodeUserKeyManager = XmlHelper.GetNode(ParentXMLNode, "CursorValues");
                    if (myNodeUserKeyManager!=null && m_PoolValuesManager!=null)
                    {
                        m_PoolValuesManager.LoadFromXml(myNodeUserKeyManager);
                    }

                    if (m_CursorNavigation != null)
                    {
                        XmlNode myNodeCursorNavigation = XmlHelper.GetNode(ParentXMLNode, "CursorNavigation");
                        if (myNodeCursorNavigation != null)
                        {
                            m_CursorNavigation.LoadFromXml(myNodeCursorNavigation);
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
           
            return true;
        }

        public void DeSerialize(SerializationInfo info, StreamingContext context) {
            // alte Fassung einlesen (aus 5.x)
            var xml = Tools.GetValue<string>(info, "UserKeyManager", string.Empty);
            // The stored string holds the inner XML written by Serialize, so it is wrapped in a
            // new UserKeyManager root before LoadFromXml reads it.
            if (!string.IsNullOrEmpty(xml)) {
                XmlDocument document = new XmlDocument();
                XmlNode rootNode = XmlHelper.CreateNode(document, document, "UserKeyManager");

                rootNode.InnerXml = xml;
                LoadFromXml(rootNode);
            }

            // Groups other than the built-in group are removed and their keys detached before the
            // list is replaced. The built-in group is kept. When the stored field is absent, the
            // remaining list is kept.
            SetDefaultUserKeyGroups();
            // Example: groups [B built-in, X]; SetDefaultUserKeyGroups leaves [B]; a stored list
            // [Y, Z] replaces it and B, not contained, is inserted at index 0, giving [B, Y, Z].
            var builtInGroups = new List<IUserKeyGroup>(m_lstUserKeyGroups);
            // neu gruppiert eingelesen (ab 6.x)
            m_lstUserKeyGroups = Tools.GetValue(info, "UserKeyGroups", m_lstUserKeyGroups);
            foreach (IUserKeyGroup group in builtInGroups) {
                if (!m_lstUserKeyGroups.Contains(group)) {
                    m_lstUserKeyGroups.Insert(0, group);
                }
            }

            // A missing field passes null to Loaded.
            var sm = Tools.GetValue<Scripts.ScriptManager>(info, Field_ScriptManager, null);
            var sm2 = this.ScriptManager as ScriptManager;
            sm2.Loaded(sm);

            // KeyCounter: laden 
            UserKey.s_KeyCounter = Tools.GetValue<int>(info, "KeyCounter", UserKey.s_KeyCounter);
        }

        void SetDefaultUserKeyGroups() {
            // Runs backwards because RemoveUserKeyGroup shrinks the list; removing index 2 of
            // three leaves indices 0 and 1 still valid for the next steps.
            for (int i = m_lstUserKeyGroups.Count - 1; i >= 0; i--) {
                if (m_lstUserKeyGroups[i].Identifier != PerceptionKeysGroupID) {
                    RemoveUserKeyGroup(m_lstUserKeyGroups[i]);
                }
            }
        }
        void RemoveUserKeyGroups() {
            // Always removes the first entry until the list is empty.
            while (m_lstUserKeyGroups.Count > 0) {
                RemoveUserKeyGroup(m_lstUserKeyGroups[0]);
            }
        }


        const string Field_ScriptManager = "ScriptManager";

        /// <summary>
        /// The built-in group is left out. Its keys are kept in the program settings, and
        /// DeSerialize keeps the group that is already loaded.
        /// </summary>
        public void Serialize(SerializationInfo info, StreamingContext context) {
            // so lassen - alle alt vorhandenen keys sind in der Standard-Gruppe enthalten.
            XmlDocument document = new XmlDocument(); document = new XmlDocument();
            XmlNode rootNode = XmlHelper.CreateNode(document, document, "UserKeyManager");
            m_Instance.SaveToXml(document, rootNode);
            info.AddValue("UserKeyManager", rootNode.InnerXml, typeof(string));
            

            // neue KeyGruppen nur serialisieren wenn ungleich Perceptions Gruppen-ID
            List<IUserKeyGroup> liste = new List<IUserKeyGroup>();

            for(int i = 0; i < m_lstUserKeyGroups.Count; i++) {
                if (m_lstUserKeyGroups[i].Identifier != PerceptionKeysGroupID) {
                    liste.Add(m_lstUserKeyGroups[i]);
                }
            }

            info.AddValue("UserKeyGroups", (object)liste);
            info.AddValue(Field_ScriptManager, ScriptManager);

            // KeyCounter: speichern, wird bei CancelWorkingCopy zurückgesetzt.
            info.AddValue("KeyCounter", UserKey.s_KeyCounter);
        }

        public IScriptManager ScriptManager {
            get {
                // service instanziieren
                if (s_ScriptManager == null) {
                    // Created on first access only.
                    s_ScriptManager = new Scripts.ScriptManager();
                }
                return s_ScriptManager;
            }
        }

        #region IUserKeyManagerExtend

        public ReadOnlyCollection<IUserKeyGroup> UserKeyGroups {
            get {
                // Returns a snapshot copy, so later additions or removals do not show in a
                // collection already handed out.
                return new ReadOnlyCollection<IUserKeyGroup>(new List<IUserKeyGroup>(this.m_lstUserKeyGroups));
            }
        }

        public IUserKeyGroup CreateNewUserKeyGroup(string groupName, string identifier, IScriptManager scriptManager) {
            // Only creates the group; AddUserKeyGroup must be called to register it.
            return new UserKeyGroup(groupName, identifier, scriptManager);
        }

        public void AddUserKeyGroup(IUserKeyGroup userKeyGroup) {
            // Null and already present groups are ignored, so the added event fires at most once
            // per registration.
            if (userKeyGroup == null) {
                return;
            }
            if (this.m_lstUserKeyGroups != null && this.m_lstUserKeyGroups.Contains(userKeyGroup)) {
                return;
            }
            this.m_lstUserKeyGroups.Add(userKeyGroup);
            // don't fire a notification for the perception keys.
            if (userKeyGroup.Identifier != UserKeyManager.PerceptionKeysGroupID) {
                if (UserKeyGroupAdded != null) {
                    UserKeyGroupAdded(userKeyGroup);
                }
            }
        }

        public void RemoveUserKeyGroup(IUserKeyGroup userKeyGroup) {
            if (userKeyGroup == null) {
                return;
            }
            if (!m_lstUserKeyGroups.Remove(userKeyGroup)) {
                return;
            }
            // Keys are removed from the group before subscribers hear of its removal; a group not
            // in the list is left untouched.
            foreach (IUserKey key in userKeyGroup.UserKeys) {
                userKeyGroup.RemoveUserKey(key);
            }

            if (UserKeyGroupRemoved != null) {
                UserKeyGroupRemoved(userKeyGroup);
            }
        }

        public event UserKeyGroupEvent UserKeyGroupAdded;
        public event UserKeyGroupEvent UserKeyGroupRemoved;

        #endregion IUserKeyManagerExtend

        #region IResetable Members

        /// <summary>
        /// Resets counters, scripts, pool values and groups before the program reset.
        /// </summary>
        void IResetCallback.PreReset() {
            // Usercounter auf 0
            this.SetDefault();
        }

        void IResetCallback.PostReset() {

        }

        #endregion IResetable Members


        #region macro execution

        bool? m_bMacrosAllowed;
        internal bool MacrosAllowed {
            get {
                // Computed once on first read and cached; true when either enterprise option is
                // allowed, and later option changes are not seen.
                if (!this.m_bMacrosAllowed.HasValue) {
                    bool bAllowed;

                    // check for package enterprise or viewer
                    bAllowed = SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.PackageEnterprise);
                    bAllowed = bAllowed | SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.PackageViewerEnterprise);

                    this.m_bMacrosAllowed = bAllowed;
                }
                return m_bMacrosAllowed.Value;
            }
        }

        #endregion

    }
}
