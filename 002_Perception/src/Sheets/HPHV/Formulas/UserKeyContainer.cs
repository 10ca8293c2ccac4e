/*
 * A WinForms user control that owns one user-key group, shows it in an embedded group control, and
 * loads or saves it in several ways. The group sits behind the UserKeyGroup property, and every
 * load path assigns through it; its setter disposes the previous group and passes the new one to
 * the child control. SaveToStream produces an XML stream through XMLLoaderSaver, which
 * SaveToXmlString turns into text for a project node and SaveToFile hands to the workbench;
 * LoadFromFile and LoadFromStream rebuild the group. Default keys come from an embedded resource
 * chosen by the HPHV setup and ID, extracted to a temp file and loaded from there. Initialize and
 * SetParent must run before file saving and loading or the load-default menu item are used.
 */
using Perception.Common;
using Perception.UserKeys;
using Perception.UserKeys.Usercontrols;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Perception.Win32;
using Perception.Interfaces;
using Perception.XmlTools;
using XmlHelper = Perception.XmlTools.XmlHelper;
using System.IO;
using Perception.Controls;
using System.ComponentModel;
using System.Xml;
using Perception.Core.Extensions;

namespace Perception.Sheets.HPHV.Formulas
{
    internal partial class UserKeyContainer : System.Windows.Forms.UserControl
    {
        #region Fields and Properties

        /// <summary>
        /// Passed to the workbench when saving a file and to XMLLoaderSaver when loading one, so a
        /// saved file loads only if both use this same name.
        /// </summary>
        private const string STORAGE_NAME = "HPHV_Formulas_Userkeys";
        /// <summary>
        /// Data and root names given to XMLLoaderSaver when the group is serialized.
        /// </summary>
        private const string DATA_NAME = "HPHV_Formulas";
        private const string ROOT_NAME = "UserkeyGroup";


        private string _groupName;
        private IProgram m_iProgram;
        private MainMenu _parentMainMenu;

        private IUserKeyGroup _userKeyGroup;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// Selects the XML node name (GetNodeName) and the default-key resource and temp file; 1 is
        /// the base container.
        /// </summary>
        private int _ID = 1;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        private IUserKeyGroup UserKeyGroup
        {
            get { return _userKeyGroup; }
            // Disposes the old group only when a different instance is assigned, so setting the
            // same group twice keeps it alive. The child control is updated in either case, and
            // null is allowed; OnDisposed uses null to release the group.
            set
            {
                if (this._userKeyGroup != value)
                {
                    _userKeyGroup?.Dispose();
                    _userKeyGroup = value;
                }

                if (userKeyGroupControl1 != null)
                    userKeyGroupControl1.UserKeyGroup = value;
            }
        }

        public string GroupName
        {
            get { return _groupName; }
            // A new group backed by "SWG_" plus the name is created only when the name actually
            // changes. The replaced group is disposed by the UserKeyGroup setter.
            set
            {
                if (_groupName != value)
                {
                    _groupName = value;
                    string userKeyFileName = "SWG_" + _groupName;
                    UserKeyGroup = UserKeyManager.Instance.CreateNewUserKeyGroup(_groupName, userKeyFileName, UserKeyManager.Instance.ScriptManager);
                }
            }
        }


        #endregion

        /// <summary>
        /// InitializeComponent must run first, because InitUserKeyGroupControl uses the
        /// designer-created menu and child control. Assigning GroupName afterwards creates the
        /// group and hands it to the already wired child control.
        /// </summary>
        public UserKeyContainer()
        {
            InitializeComponent();

            InitUserKeyGroupControl();
            GroupName = "SwitchgearGroup";

            this.Disposed += OnDisposed;
        }

        /// <summary>
        /// Assigning null disposes the owned group and detaches it from the child control once this
        /// control is disposed.
        /// </summary>
        void OnDisposed(object sender, EventArgs e)
        {
            this.UserKeyGroup = null;
        }

        internal void SetParent(MainMenu mainMenu)
        {
            _parentMainMenu = mainMenu;
        }


        public void Initialize(IProgram iProgram)
        {
            m_iProgram = iProgram;
        }

        /// <summary>
        /// Builds the items this control adds to a shared menu. ClonableToolStripMenuItem entries
        /// are returned as the same instances, separators are replaced by new ones, and any other
        /// item type is skipped. Returns null once disposal has begun.
        /// </summary>
        public ToolStripItem[] GetDynamicMenu()
        {
            if (IsDisposed || Disposing)
                return null;

            List<ToolStripItem> dynamicToolstripItems = new List<ToolStripItem>();
            for (int i = 0; i < contextMenuStrip1.Items.Count; i++)
            {
                ClonableToolStripMenuItem item = contextMenuStrip1.Items[i] as ClonableToolStripMenuItem;
                if (item == null)
                {
                    if (contextMenuStrip1.Items[i] is ToolStripSeparator)
                        dynamicToolstripItems.Add(new ToolStripSeparator());
                }
                else
                    dynamicToolstripItems.Add(item);
            }
            return dynamicToolstripItems.ToArray();
        }

        /// <summary>
        /// Merges the child control's dynamic items and this control's items into one context menu
        /// for the child control. Because the same item instances are added, their Click handlers
        /// from the designer still fire.
        /// </summary>
        private void InitUserKeyGroupControl()
        {
            ContextMenuStrip userKeyGroupContextMenu = new ContextMenuStrip();

            userKeyGroupContextMenu.Items.AddRange(userKeyGroupControl1.GetDynamicMenu());
            userKeyGroupContextMenu.Items.AddRange(this.GetDynamicMenu());


            userKeyGroupControl1.ContextMenuStrip = userKeyGroupContextMenu;
            userKeyGroupControl1.ContextMenuStrip.Opening += ContextMenuStrip_Opening;
        }



        /// <summary>
        /// Loads the setup's default keys only when its common setup asks for generated user keys;
        /// a failed load is not reported.
        /// </summary>
        internal void SetSetup(HPHVSetup hphvSetup)
        {
            if (hphvSetup.CommonSetup.GenerateUserKeys)
                LoadDefaultUserKeys(hphvSetup);

        }

        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            userKeyGroupControl1.UpdateDynamicMenuStatus(userKeyGroupControl1.ContextMenuStrip.Items);

            // GetKeyState sets its high bit (0x8000) while the key is down. So the save-to and
            // load-from items show only when Shift is held as the menu opens; the load-default
            // item always stays visible.
            if (Convert.ToBoolean(User32.GetKeyState(VK.SHIFT) & 0x8000))
            {
                ToolStripMenuItemSavekeysTo.Available = true;
                ToolStripMenuItemLoadFrom.Available = true;
            }
            else
            {
                ToolStripMenuItemSavekeysTo.Available = false;
                ToolStripMenuItemLoadFrom.Available = false;
            }


        }

        internal int NumberOfUserKeys()
        {
            // Returns 0 when there is no group or it has no key collection.
            return UserKeyGroup?.UserKeys?.Count ?? 0;
        }

        #region Save/Load to XML

        /// <summary>
        /// Reads the serialized group text from the "UserKeys" element under this container's node.
        /// A missing node or empty text keeps the current group, and any load error message is
        /// discarded.
        /// </summary>
        internal void LoadFromXml(XmlNode xmlNode)
        {
            XmlNode containerNode = XmlHelper.GetNode(xmlNode, GetNodeName());
            if (containerNode != null)
            {
                string strXml = XmlHelper.GetElement(containerNode, "UserKeys", string.Empty);
                if (!string.IsNullOrEmpty(strXml))
                {
                    string errorMsg;
                    LoadFromXMLString(strXml, out errorMsg);
                }
            }
        }

        /// <summary>
        /// ID 1 gives "UserKeyContainer" and ID 2 gives "UserKeyContainer2", so several containers
        /// can share one parent node.
        /// </summary>
        private string GetNodeName()
        {
            string nodeName;
            if (_ID == 1)
                nodeName = "UserKeyContainer";
            else
                nodeName = "UserKeyContainer" + _ID.ToString();

            return nodeName;
        }


        /// <summary>
        /// The container node is created even when serialization yields no text. In that case no
        /// "UserKeys" element is written, and LoadFromXml later keeps the existing group.
        /// </summary>
        internal void SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
        {
            XmlNode containerNode = XmlHelper.CreateNode(xmlDoc, xmlNode, GetNodeName());

            //Store the UserKeys via XmlText
            string errorMsg2;
            string strXMLUserKeysAsXml = SaveToXmlString(out errorMsg2);
            if (!string.IsNullOrEmpty(strXMLUserKeysAsXml))
            {
                XmlHelper.CreateAndFillElement(xmlDoc, containerNode, "UserKeys", strXMLUserKeysAsXml);
            }
        }


        /// <summary>
        /// Load from XML-String represent the complete userKeys, as they were loaded/saved from a file earlier.
        /// </summary>
        private bool LoadFromXMLString(string strXMLUserKeyText, out string errorMsg)
        {
            errorMsg = string.Empty;
            // The text is encoded as UTF-8, the encoding its XML declaration names (SaveToXmlString).
            Byte[] xmlBytes = System.Text.Encoding.UTF8.GetBytes(strXMLUserKeyText);
            Stream xmlStream = null;
            try
            {
                // Wrapping the bytes in a memory stream lets the stream loader rebuild the group.
                // Any exception becomes a message and a false result.
                xmlStream = new MemoryStream(xmlBytes);
                return LoadFromStream(xmlStream, out errorMsg);
            }
            catch (Exception e)
            {
                errorMsg = "Error loading from XML String: " + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Serializes the group and reads the whole stream back as text. On failure it returns an
        /// empty string, which SaveToXml treats as nothing to store; the stream is closed in every
        /// case.
        /// </summary>
        private string SaveToXmlString(out string errorMsg)
        {
            Stream xmlStream = null;
            try
            {
                xmlStream = SaveToStream(out errorMsg);
                if (xmlStream == null)
                    return string.Empty;


                StreamReader reader = new StreamReader(xmlStream);
                return reader.ReadToEnd();
            }
            catch (Exception e)
            {
                errorMsg = @"Can not save stream', Error message: " + e.Message;
                return string.Empty;
            }
            finally
            {
                if (xmlStream != null)
                    xmlStream.Close();
            }
        }
        #endregion Save/Load to XML

        #region Save/Load to File

        public bool SaveToFile(string userKeyFileName, out string errorMsg)
        {
            errorMsg = string.Empty;

            // An existing file is deleted first. If the delete fails, the method returns a message
            // before anything is serialized.
            if (File.Exists(userKeyFileName))
            {
                try
                {
                    File.Delete(userKeyFileName);
                }
                catch (Exception e)
                {
                    errorMsg = @"Can not save to file '" + userKeyFileName + "', Error message: " + e.Message;
                    return false;
                }
            }

            Stream xmlStream = null;
            try
            {
                xmlStream = SaveToStream(out errorMsg);
                if (xmlStream == null) return false;

                // A missing program or workbench yields a null result, which is treated like a
                // failed save.
                bool? isStoreOK = m_iProgram?.Workbench?.SaveData(userKeyFileName, STORAGE_NAME, xmlStream);
                if (!isStoreOK.HasValue || !isStoreOK.Value)
                {
                    errorMsg = @"Can not save to file '" + userKeyFileName + "'";
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                errorMsg = @"Can not save to file '" + userKeyFileName + "', Error message: " + e.Message;
                return false;
            }
            finally
            {
                if (xmlStream != null)
                    xmlStream.Close();
            }
        }
        /// <summary>
        /// Returns null on failure, with errorMsg set by XMLLoaderSaver or from the caught
        /// exception. On success the caller owns the stream and must close it, as SaveToFile and
        /// SaveToXmlString do.
        /// </summary>
        public Stream SaveToStream(out string errorMsg)
        {
            Stream xmlStream = null;

            try
            {
                xmlStream = XMLLoaderSaver.SaveToXMLStream(UserKeyGroup, DATA_NAME, ROOT_NAME, out errorMsg);
                if (xmlStream == null)
                    return null;

                return xmlStream;
            }
            catch (Exception e)
            {
                errorMsg = @"Can not save user-key-group to stream, Error message: " + e.Message;
                return null;
            }
        }


        /// <summary>
        /// Loads an object from the file using STORAGE_NAME and the program set by Initialize. A
        /// null result returns false with the loader's message and leaves the current group
        /// untouched.
        /// </summary>
        public bool LoadFromFile(string FileName, out string errorMsg)
        {
            errorMsg = string.Empty;
            object _load_result;
            bool _result_ = false;
            _load_result = XMLLoaderSaver.LoadObjectFromFile(FileName, STORAGE_NAME, m_iProgram, out errorMsg);
            if (_load_result == null)
                return false;

            try
            {
                // The assignment comes before the type check. An object that is not an
                // IUserKeyGroup therefore sets the group to null, disposing the previous one,
                // before false is returned.
                UserKeyGroup = _load_result as IUserKeyGroup;
                if (UserKeyGroup == null)
                {
                    errorMsg = "Object does not support IUserKeyGroup";
                    return false;
                }
                _result_ = true;
            }
            catch (Exception ex)
            {
                errorMsg = "Problem reading user-key-group data from the file: '" + FileName + "': Error message: " + ex.Message;
                _result_ = false;
            }
            return (_result_);
        }

        /// <summary>
        /// Same flow as LoadFromFile, but the object comes from an already open stream, which this
        /// method does not close itself.
        /// </summary>
        public bool LoadFromStream(Stream stream, out string errorMsg)
        {
            errorMsg = string.Empty;
            object _load_result;
            bool _result_ = false;
            _load_result = XMLLoaderSaver.LoadObjectFromStream(stream, out errorMsg);
            if (_load_result == null)
                return false;

            try
            {
                UserKeyGroup = _load_result as IUserKeyGroup;
                if (UserKeyGroup == null)
                {
                    errorMsg = "Object does not support IUserKeyGroup";
                    return false;
                }
                _result_ = true;
            }
            catch (Exception ex)
            {
                errorMsg = "Problem reading user-key-group data from the stream; Error message: " + ex.Message;
                _result_ = false;
            }
            return (_result_);
        }

        #endregion Save/Load to File



        #region loadKeysFromWPMStorage

        private void loadDefaultKeysToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // _parentMainMenu is set only through SetParent, which must have run before this item
            // is clicked.
            LoadDefaultUserKeys(_parentMainMenu.HPHVSetup);
        }


        private bool LoadDefaultUserKeys(HPHVSetup hphvSetup)
        {
            // The temp file name depends on ID, so each container extracts its defaults to its own
            // file. A stale copy is deleted first, and if that delete fails the load is abandoned.
            string WPMCFGfilename = Helper.GetTempUserkeyConfigFileName(this._ID);
            if (File.Exists(WPMCFGfilename))
            {
                try
                {
                    File.Delete(WPMCFGfilename);
                }
                catch
                {
                    return false;
                }
            }

            // The resource name comes from the setup and ID. A failed extraction or load returns
            // false without any message.
            string resourceName = GetUserKeysResourceName(hphvSetup, this._ID);
            if (string.IsNullOrEmpty(resourceName))
                return false;

            if (!ResourceHelper.CreateFileFromResource(resourceName, WPMCFGfilename))
                return false;

            string errorMsg = string.Empty;
            if (!LoadFromFile(WPMCFGfilename, out errorMsg))
                return false;

            return true;
        }

        /// <summary>
        /// Prefixes "UserKeys_" to the setup- and ID-specific name returned by ResourceHelper.
        /// </summary>
        internal string GetUserKeysResourceName(HPHVSetup hphvSetup, int id)
        {
            return @"UserKeys_" + ResourceHelper.GetResourceName(hphvSetup, ResourceType.Userkeys, id);
        }

        #endregion loadKeysFromWPMStorage

        #region loadKeysFromPerceptionLocalDrive


        /// <summary>
        /// Asks for a target file with the *.UserKeys extension and reports the outcome in a
        /// message box, including SaveToFile's error text.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog saveFileDialog1 = new SaveFileDialog())
            {
                saveFileDialog1.DefaultExt = "UserKeys";
                saveFileDialog1.Filter = "User-Keys (*.UserKeys)|*.UserKeys|All (*.*)|*.*";

                if (saveFileDialog1.ShowDialog(this) == DialogResult.OK)
                {
                    string errorMsg;
                    if (SaveToFile(saveFileDialog1.FileName, out errorMsg))
                    {
                        PerceptionMessageBox.Show(this, @"Userkeys setup is saved successfully to: '" + saveFileDialog1.FileName + @"'", @"Saving", MessageBoxButtons.OK, MessageBoxIcon.None);
                    }
                    else
                    {
                        PerceptionMessageBox.Show(this, @"Userkeys setup has NOT been saved successfully to: '" + saveFileDialog1.FileName + @"'" + Environment.NewLine + errorMsg, @"Saving", MessageBoxButtons.OK, MessageBoxIcon.None);
                    }
                }
            }
        }

        /// <summary>
        /// Picks a file, loads it through LoadFromFile (which replaces the current group) and shows
        /// the result in a message box.
        /// </summary>
        private void ToolStripMenuItemLoadFrom_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog saveFileDialog1 = new OpenFileDialog())
            {
                saveFileDialog1.Title = @"Load User-Keys From File";
                saveFileDialog1.DefaultExt = "UserKeys";
                saveFileDialog1.Filter = "User-Keys (*.UserKeys)|*.UserKeys|All (*.*)|*.*";

                if (saveFileDialog1.ShowDialog(this) == DialogResult.OK)
                {
                    string errorMsg;
                    if (LoadFromFile(saveFileDialog1.FileName, out errorMsg))
                    {
                        PerceptionMessageBox.Show(this, @"Userkeys setup is loaded successfully", @"Loading", MessageBoxButtons.OK, MessageBoxIcon.None);
                    }
                    else
                    {
                        PerceptionMessageBox.Show(this, @"Userkeys setup has NOT been loade successfully to: '" + saveFileDialog1.FileName + @"'" + Environment.NewLine + errorMsg, @"Loading", MessageBoxButtons.OK, MessageBoxIcon.None);
                    }
                }
            }
        }
        #endregion loadKeysFromPerceptionLocalDrive

    }
}
