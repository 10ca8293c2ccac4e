/*
 * Lets the user capture the layout of an embedded display as the saved user setup, or reset the
 * display to a stored default. Apply has the display's COM object save itself through
 * IPersistStreamInit into an in-memory stream, decodes that as UTF-16 text, stores it in the
 * UserDisplaySetup setting and saves the settings. Default blanks that setting and loads the
 * DefaultDisplaySetup text back into the display through the same interface.
 */
namespace Perception.Settings.Display.Controls
{
    using System;
    using System.Configuration;
    using System.Text;
    using System.Windows.Forms;

    using Perception.Components;
    using Perception.Core.Serialization;
    using Perception.Interfaces;
    using Perception.Win32;

    using TimeView;

    internal class GeneralControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private GroupBox grpUserPreferences;
        /// <summary>
        /// Preview display built in InitializeComponent; its Settings hold both setup strings and
        /// its ComInterface is the object saved and loaded.
        /// </summary>
        private Components.Display m_Display;
        private Label lblInfo;

        public GeneralControl()
        {
            this.InitializeComponent();
        }

        public bool Apply()
        {
            SettingsPropertyValue psSetupValue = this.m_Display.Settings.PropertyValues["UserDisplaySetup"];
            if (psSetupValue != null)
            {
                // ChangeType converts the captured text to the type the setting is declared with
                // before it is stored.
                psSetupValue.PropertyValue = Convert.ChangeType(this.GetCurrentDisplaySetup(), psSetupValue.Property.PropertyType);
            }

            this.m_Display.Settings.Save();
            return true;
        }

        public void Default()
        {
            SettingsPropertyValue psSetupValue = this.m_Display.Settings.PropertyValues["UserDisplaySetup"];
            if (psSetupValue != null)
            {
                // Nothing is saved here; a later Apply replaces this value with the setup then
                // read from the display.
                psSetupValue.PropertyValue = Convert.ChangeType(string.Empty, psSetupValue.Property.PropertyType);
            }

            SettingsPropertyValue psDefaultValue = this.m_Display.Settings.PropertyValues["DefaultDisplaySetup"];
            if (psDefaultValue != null)
            {
                string defaultSetup = Convert.ChangeType(psDefaultValue.PropertyValue, typeof(string)) as string;
                this.SetCurrentDisplaySetup(defaultSetup);
            }
        }

        private void SetCurrentDisplaySetup(string Setup)
        {
            // A null or empty setup leaves the display unchanged.
            if (string.IsNullOrEmpty(Setup))
            {
                return;
            }

            PersistStream obStorage = null;
            try
            {
                IPersistStreamInit init = this.m_Display.ComInterface as IPersistStreamInit;
                if (init == null)
                {
                    return;
                }

                obStorage = new PersistStream();

                // UTF-16 uses two bytes per character, so a 40-character setup becomes 80 bytes;
                // GetCurrentDisplaySetup decodes with the same encoding.
                byte[] title = Encoding.Unicode.GetBytes(Setup);
                IntPtr p = new IntPtr(0);
                obStorage.Write(title, title.Length, p);
                // Rewinding after the write lets Load read from the first byte instead of from
                // where the write ended.
                obStorage.Position = 0;

                init.Load(obStorage);
            }
            catch (Exception ex)
            {
                // Exceptions are caught here and passed to the assertion helper; the stream is
                // still closed in finally.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            finally
            {
                if (obStorage != null)
                {
                    obStorage.Close();
                }
            }
        }

        private string GetCurrentDisplaySetup()
        {
            PersistStream obStorage = null;
            try
            {
                IPersistStreamInit init = this.m_Display.ComInterface as IPersistStreamInit;
                if (init == null)
                {
                    return null;
                }

                obStorage = new PersistStream();
                // false is the clear-dirty flag of IPersistStreamInit.Save, leaving the object's
                // modified state as it was.
                init.Save(obStorage, false);
                obStorage.Position = 0;

                byte[] buffer = new byte[obStorage.Length];
                IntPtr p = new IntPtr(0);
                obStorage.Read(buffer, buffer.Length, p);

                return Encoding.Unicode.GetString(buffer);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            finally
            {
                if (obStorage != null)
                {
                    obStorage.Close();
                }
            }

            return null;
        }

        protected override void Dispose(bool disposing)
        {
            // The display is disposed whether or not disposing is true; nulling the field makes a
            // second Dispose skip it.
            if (this.m_Display != null)
            {
                this.m_Display.Dispose();
                this.m_Display = null;
            }

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager r = new System.ComponentModel.ComponentResourceManager(typeof(GeneralControl));
            this.grpUserPreferences = new System.Windows.Forms.GroupBox();
            this.lblInfo = new System.Windows.Forms.Label();
            this.m_Display = new Perception.Components.Display();
            this.grpUserPreferences.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpUserPreferences
            // 
            this.grpUserPreferences.Controls.Add(this.lblInfo);
            this.grpUserPreferences.Controls.Add(this.m_Display);
            r.ApplyResources(this.grpUserPreferences, "grpUserPreferences");
            this.grpUserPreferences.Name = "grpUserPreferences";
            this.grpUserPreferences.TabStop = false;
            // 
            // lblInfo
            // 
            r.ApplyResources(this.lblInfo, "lblInfo");
            this.lblInfo.Name = "lblInfo";
            // 
            // m_Display
            // 
            this.m_Display.AcquisitionView = ((TimeView.AcquisitionView)(6));
            r.ApplyResources(this.m_Display, "m_Display");
            this.m_Display.CursorWindowShowing = false;
            this.m_Display.Name = "m_Display";
            this.m_Display.ReviewType = ((TimeView.ReviewModeType)(0));
            this.m_Display.StatisticsWindowShowing = false;
            this.m_Display.UserName = "Display";
            // 
            // GeneralControl
            // 
            r.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.grpUserPreferences);
            this.Name = "GeneralControl";
            this.grpUserPreferences.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
