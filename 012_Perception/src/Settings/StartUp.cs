namespace Perception.Settings
{
    using Perception.Settings.Controls;
    using Perception.Properties.Extensions;
    using System;
    using System.IO;
    using System.Windows.Forms;
    using Win32;

    /// <summary>
    /// Implementation of the Settings Page 
    /// </summary>
    internal class StartUp : ISettingsControl
    {
        /// <summary>
        /// The user control
        /// </summary>
        StartUpControl m_StartUpControl;

        public bool Apply()
        {
            Properties.Settings.Default.AskForPerceptionStartSelection = m_StartUpControl.Setting_ShowStartDialog;

            // The quick start flag is stored before any file is created.
            Properties.Settings.Default.UseQuickStart = m_StartUpControl.Setting_UseQuickStart;
            // Need to run this no matter what and is why we moved create in here...
            // If you have the quick start file enabled/created and you wish to CHANGE
            // WHEN its created, this code WILL save it under a different name.This 
            // code will also save it if you have it enabled and check the "create"
            // button.
            if (m_StartUpControl.Setting_UseQuickStart && m_StartUpControl.CreateNewQuickStartFile)
            {
                // A file is written only when quick start is enabled and a new file was requested
                // on the page.
                CreateQuickStartFile();
            }

            // Clears the request so a later Apply does not write the file again.
            m_StartUpControl.CreateNewQuickStartFile = false;

            return true;
        }

        /// <summary>
        /// Write this file
        /// </summary>
        private void CreateQuickStartFile()
        {
            // Saves the workbench first; the timestamps below then apply to that saved file.
            GlobalManager.Instance.Workbench.SaveAsDefault();

            try
            {
                // Stamps the file with the date chosen on the page; a failure is reported but does
                // not undo the save.
                File.SetCreationTime(GlobalManager.Instance.Workbench.DefaultVwb, m_StartUpControl.NewQuickStartFileCreationDate);
                File.SetLastWriteTime(GlobalManager.Instance.Workbench.DefaultVwb, m_StartUpControl.NewQuickStartFileCreationDate);
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Only the start dialog option is reset; the quick start choice keeps its value.
        /// </summary>
        public void Default()
        {
            var prop = Properties.Settings.Default.Properties["AskForPerceptionStartSelection"];
            if (prop != null)
            {
                m_StartUpControl.Setting_ShowStartDialog = (bool)Convert.ChangeType(prop.DefaultValue, prop.PropertyType);
            }
        }

        public UserControl CreateUserControl()
        {
            if (m_StartUpControl == null || m_StartUpControl.IsDisposed)
            {
                m_StartUpControl = new StartUpControl();
            }

            return m_StartUpControl;
        }
    }
}
