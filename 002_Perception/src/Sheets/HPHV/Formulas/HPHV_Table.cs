/*
 * Wraps a Table component with a context menu that loads a default table, saves the table to a
 * file, or loads it from one. Table files are XML whose table sits under a "TableRoot" node. The
 * sheet's own XML holds the table under "TABLE1" instead. A default table is copied from an
 * embedded resource into a temporary file and then read through the same LoadFromFile path as a
 * user-chosen file. Register and UnRegister add or remove the table in the program's component
 * manager. They do nothing until Initialize has supplied the program.
 */
using System.Windows.Forms;
using Perception.UserKeys;
using System.IO;
using Perception.Common;
using System;
using Perception.Components;
using Perception.XmlTools;

// ReSharper disable once CheckNamespace
namespace Perception.Sheets.HPHV.Formulas
{
    // ReSharper disable once InconsistentNaming
    internal partial class HPHV_Table : UserControl
    {
        #region Fields ...

        /// <summary>
        /// Set by Initialize and cleared by CleanUp. While it is null, Register and UnRegister
        /// return without effect.
        /// </summary>
        private IProgram _program;
        private bool _bDistroyed;
        /// <summary>
        /// Gives the menu handler access to the sheet's current setup, so it must be assigned
        /// before the default-table menu item is used.
        /// </summary>
        private HPHV_OperationForm _parentHPHV_OperatingForm;

        #endregion
        #region Constructors and Destructor ...

        public HPHV_Table()
        {
            InitializeComponent();
        }
        #endregion
        #region Properties ...

        internal HPHV_OperationForm ParentHPHV_OperatingForm
        {
            get
            {
                return _parentHPHV_OperatingForm;
            }
            set
            {
                _parentHPHV_OperatingForm = value;
            }
        }
        #endregion
        #region Public Methods...

        internal void Initialize(IProgram iProgram)
        {
            _program = iProgram;
        }

        // ReSharper disable once UnusedMember.Global
        internal void Register()
        {
            if (_program == null)
            {
                return;
            }
            _program.ComponentManager.Add(table1);
        }

        // ReSharper disable once UnusedMember.Global
        internal void UnRegister()
        {
            if (_program == null)
            {
                return;
            }
            _program.ComponentManager.Remove(table1);
        }

        internal void SetSetup(HPHVSetup hphvSetup)
        { 
            // The default table is loaded only when the setup asks for a generated user table. Its
            // success flag is not used here.
            if (hphvSetup.CommonSetup.GenerateUserTable)
            {
                LoadDefaultTable(hphvSetup); 
            }
        }

        private void loaddefaultTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadDefaultTable(ParentHPHV_OperatingForm.ParentHPHVSheetControl.hPHVSetup);
        }

        /// <summary>
        /// Returns false if the old temp file cannot be deleted or the resource cannot be written.
        /// Otherwise it returns LoadFromFile's result, and the error text is dropped.
        /// </summary>
        private bool LoadDefaultTable(HPHVSetup hphvSetup)
        {
            // Removes any earlier temp file before the resource is written to that path.
            var tempTableFileName = Helper.GetTempTableConfigFileName();
            if (File.Exists(tempTableFileName))
            {
                try
                {
                    File.Delete(tempTableFileName);
                }
                catch
                {
                    return false;
                }
            }
            var tableResource = GetTableResourceName(hphvSetup);
            if (String.IsNullOrEmpty(tableResource))
            {
                return false;
            }
            if (!ResourceHelper.CreateFileFromResource(tableResource, tempTableFileName))
            {
                return false;
            }
            var errorMsg = string.Empty;
            return LoadFromFile(tempTableFileName, out errorMsg);
        }

        private void loadFromToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var loadDialog = new OpenFileDialog())
            {
                loadDialog.Title = "Load Table From File";
                loadDialog.DefaultExt = "Table";
                loadDialog.Filter = "Table (*.Table)|*.Table|All (*.*)|*.*";
                // Anything but OK leaves the table unchanged and shows no message.
                if (loadDialog.ShowDialog(this) == DialogResult.OK)
                {
                    string errorMsg;
                    if (LoadFromFile(loadDialog.FileName, out errorMsg))
                    {
                        PerceptionMessageBox.Show(this, "Table setup is loaded successfully", "Loading");
                    }
                    else
                    {
                        PerceptionMessageBox.Show(this, "Table setup has NOT been loade successfully to: '" + loadDialog.FileName + "'" + Environment.NewLine + errorMsg, "Loading");
                    }
                }
            }
        }

        private void saveToToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var saveDialog = new SaveFileDialog())
            {
                saveDialog.DefaultExt = "Table";
                saveDialog.Filter = "Table (*.Table)|*.Table|All (*.*)|*.*";
                if (saveDialog.ShowDialog(this) == DialogResult.OK)
                {
                    string errorMsg;
                    if (SaveToFile(saveDialog.FileName, out errorMsg))
                    {
                        PerceptionMessageBox.Show(this, "Table setup is saved successfully to: '" + saveDialog.FileName + "'", "Saving");
                    }
                    else
                    {
                        PerceptionMessageBox.Show(this, "Table setup has NOT been saved successfully to: '" + saveDialog.FileName + "'" + Environment.NewLine + errorMsg, "Saving");
                    }
                }
            }
        }

        /// <summary>
        /// Builds the whole XML document in memory first. An existing file is deleted next, and a
        /// failed delete is returned as false with the exception message.
        /// </summary>
        internal bool SaveToFile(string userKeyFileName, out string errorMsg)
        {
            errorMsg = String.Empty;
            var xmlDoc = new System.Xml.XmlDocument();
            PersistencyHelperFunctions.AddTableToXmlDoc("TableRoot", table1, xmlDoc, xmlDoc);
            if (File.Exists(userKeyFileName))
            {
                try
                {
                    File.Delete(userKeyFileName);
                }
                catch (Exception ex)
                {
                    errorMsg = ex.Message;
                    return false;
                }
            }
            xmlDoc.Save(userKeyFileName);
            return true;
        }

        internal bool LoadFromFile(string TableFileName, out string errorMsg)
        {
            // A missing file, a missing "TableRoot" node or a parse error from Load is reported
            // in errorMsg.
            errorMsg = String.Empty;
            if (!File.Exists(TableFileName))
            {
                errorMsg = System.String.Format("The file '{0}' does not exist", TableFileName);
                return false;
            }
            var xmlDocIn = new System.Xml.XmlDocument();
            // With no resolver, the loader does not fetch external resources that the file refers
            // to.
            xmlDocIn.XmlResolver = null;
            try
            {
                xmlDocIn.Load(TableFileName);
            }
            catch (System.Xml.XmlException ex)
            {
                errorMsg = ex.Message;
                return false;
            }
            var xmlNode = xmlDocIn.GetNode("TableRoot");
            if (xmlNode == null)
            {
                errorMsg = System.String.Format("The file '{0}' doe not contain user table information", TableFileName);
                return false;
            }
            // The result comes from LoadTableFromXml once the "TableRoot" node has been found.
            return PersistencyHelperFunctions.LoadTableFromXml(table1, xmlNode);
        }

        /// <summary>
        /// The "Table_" prefix plus the setup-dependent resource name gives the embedded resource
        /// copied by LoadDefaultTable.
        /// </summary>
        internal string GetTableResourceName(HPHVSetup hphvSetup)
        {
            return "Table_" + ResourceHelper.GetResourceName(hphvSetup, ResourceType.UserTable);
        }

        /// <summary>
        /// Reads the node named "TABLE1", which is the same name SaveToXml writes, so the two must
        /// stay in step.
        /// </summary>
        internal void LoadFromXml(System.Xml.XmlNode xmlNode)
        {
            PersistencyHelperFunctions.LoadTableFromXmlNode("TABLE1", table1, xmlNode);
        }

        internal void SaveToXml(System.Xml.XmlDocument xmlDoc, System.Xml.XmlNode xmlNode)
        {
            PersistencyHelperFunctions.AddTableToXmlDoc("TABLE1", table1, xmlDoc, xmlNode);
        }
        #endregion

        /// <summary>
        /// Runs once. Dropping the program makes any later Register or UnRegister call a no-op.
        /// </summary>
        public void CleanUp()
        {
            if (_bDistroyed) { return; }
            _program = null;
            _bDistroyed = true;
        }
        protected override void Dispose(bool disposing)
        {
            CleanUp();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
