using System;
using System.Configuration;
using System.IO;
using System.Xml;
using Perception.Properties;

namespace Perception
{
    /// <summary>
    /// Support class for loading and saving workbench settings to NSS files.
    /// </summary>
    internal abstract class WorkbenchSettingsHelper
    {
        #region Absolutely Required Methods

        private delegate void NssDelegate(Nss NssFile);

        /// <summary>
        /// Each name must match a property of Properties.Settings.Default exactly, since it is used both as
        /// that property's key and as the XML element name under WorkbenchSettings. A saved file
        /// looks like
        /// &lt;WorkbenchSettings&gt;&lt;DataAutomation_Settings&gt;…&lt;/DataAutomation_Settings&gt;&lt;StatusPaneVisible&gt;True&lt;/StatusPaneVisible&gt;&lt;/WorkbenchSettings&gt;.
        /// </summary>
        private static readonly string[] PersistedSettings = new[]
                                                                 {
                                                                     @"DataAutomation_Settings",
                                                                     @"StatusPaneVisible",
                                                                 };

        /// <summary>
        /// Sets a setting.
        /// This method will do nothing if the name is null or empty.
        /// This method will log exceptions but will not rethrow.
        /// </summary>
        /// <param name="Name">The name.</param>
        /// <param name="Value">The value.  It is expected to match the data type for that setting name.</param>
        private static void SetSetting(string Name, string Value)
        {
            try
            {
                if (string.IsNullOrEmpty(Name))
                    return;

                // Static reference to the global property settings. Will likely lock if multiple threads.
                // There should be no singleton delay, as the singleton was already instantiated at this point.
                // See http://msdn.microsoft.com/en-us/library/system.configuration.applicationsettingsbase.propertyvalues.aspx
                SettingsPropertyValue propVal = Properties.Settings.Default.PropertyValues[Name];
                // The text is converted to the property's own type, so "True" restores a bool
                // setting. An unknown name, or text that does not convert (an empty string for a
                // bool, for example), throws and is only logged, and the setting keeps its
                // previous value.
                propVal.PropertyValue = Convert.ChangeType(Value, propVal.Property.PropertyType);
            }
            catch (Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        /// <summary>
        /// Gets a setting.
        /// This method will return false if the name is null or empty.
        /// This method will log exceptions but will not rethrow.
        /// </summary>
        /// <param name="Name">The name.</param>
        /// <param name="Value">The value.</param>
        /// <returns>True if the setting is successfully returned.</returns>
        private static bool GetSetting(string Name, out string Value)
        {
            Value = null;
            try
            {
                if (string.IsNullOrEmpty(Name))
                    return false;

                // Static reference to the global property settings. Will likely lock if multiple threads.
                // There should be no singleton delay, as the singleton was already instantiated at this point.
                // See http://msdn.microsoft.com/en-us/library/system.configuration.applicationsettingsbase.propertyvalues.aspx
                SettingsPropertyValue propVal = Properties.Settings.Default.PropertyValues[Name];
                // This is the inverse of the conversion in SetSetting: bool true becomes "True",
                // which reads back unchanged. A null property value gives null here, so the method
                // returns false.
                Value = Convert.ChangeType(propVal.PropertyValue, typeof(string)) as string;
                return (Value != null);
            }
            catch (Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return false;
            }
        }

        /// <summary>
        /// Resets to default settings all of the user/application settings that are saved in the workbench NssFile.
        /// It should be called before loading or saving the application workbench settings.
        /// </summary>
        internal static void ResetDefaultSettings()
        {
            // Run this before ReadSettings so that any setting missing from the file ends at its
            // default, not at the value left by an earlier file.
            if (PersistedSettings == null)
                return;

            // Reset to defaults all the user settings that are to be loaded/saved to/from NSS files.
            foreach (string settingName in PersistedSettings)
                ResetSetting(settingName);

            // Persist the now default data; should not be disabled for persistance.
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Resets a setting back to its defaults.
        /// This method will do nothing if the name is null or empty.
        /// This method will log exceptions but will not rethrow.
        /// </summary>
        /// <param name="Name">The name.</param>
        private static void ResetSetting(string Name)
        {
            try
            {
                if (string.IsNullOrEmpty(Name))
                    return;

                // Static reference to the global property settings. Will likely lock if multiple threads.
                // There should be no singleton delay, as the singleton was already instantiated at this point.
                // See http://msdn.microsoft.com/en-us/library/system.configuration.applicationsettingsbase.propertyvalues.aspx
                SettingsPropertyValue propVal = Properties.Settings.Default.PropertyValues[Name];
                // The default is routed through SetSetting so it gets the same type conversion as
                // a loaded value. A default that is not a string arrives there as null.
                SetSetting(Name, propVal.Property.DefaultValue as string);
            }
            catch (Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        /// <summary>
        /// Loads in the verify pane visibility from the user configuration settings and updates all workbook's verify panes.
        /// </summary>
        private static void LoadPropertyStatusPaneVisible()
        {
            //Update each workbook's panes
            foreach (Workbook curWorkbook in GlobalManager.Instance.InternalWorkbench)
            {
                //Find panes with this type and set their visibility
                if (curWorkbook.DXperience.DockingPanes.FindPanelsByType(PaneType.Status,
                                                                         out var statusPanes))
                {
                    foreach (DXperience.DockPanelPlus panel in statusPanes)
                    {
                        // Every data status pane in every workbook gets the one shared setting, so
                        // panes that differed per workbook all end up alike.
                        curWorkbook.DXperience.DockingPanes.Toggle(panel.Id,
                                                                   Properties.Settings.Default.StatusPaneVisible);
                    }
                }
            }
        }

        /// <summary>
        /// Discovers and loads the workbench settings specified
        /// </summary>
        /// <param name="Filename">The full path in to a valid .NSS file.</param>
        internal static void LoadWorkbenchSettings(string Filename)
        {
            // Fix for SSCNB00042797 -- Unable to Load Configurations after Experiments are Saved.
            Nss nssFile = null;
            try
            {
                nssFile = Nss.OpenNssFile(Filename);
                // When the file has no workbench preferences region, nothing is read and the
                // current settings stay as they are.
                if (nssFile.Open(NssRegion.WorkbenchPreferences, out var thisData))
                {
                    ReadSettings(thisData);
                }
            }
            catch (Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            finally
            {
                // The file is released even when opening the region or parsing fails. It stays
                // null if OpenNssFile threw.
                nssFile?.Dispose();
            }
        }

        /// <summary>
        /// Helper method to parse and load all valid incoming user settings, which are given in XML inside the data stream.
        /// </summary>
        /// <param name="Data">A valid data stream.</param>
        private static void ReadSettings(Stream Data)
        {
            try
            {
                if (Data == null || PersistedSettings == null)
                    return;

                // Seek to beginning; because our invoker does not necessarily do it.
                Data.Seek(0, SeekOrigin.Begin);

                XmlDocument xmlDoc = new XmlDocument();
                // XmlDocument honours the declared encoding, which matches the UTF-16 declaration
                // written by CreateSettings.
                xmlDoc.Load(Data);

                foreach (string settingName in PersistedSettings)
                {
                    // The setting name is placed directly into the XPath, so names must be plain
                    // XML element names. A missing element leaves that setting untouched.
                    XmlNode node = xmlDoc.SelectSingleNode(string.Format(@"/WorkbenchSettings/{0}", settingName));
                    if (node != null)
                    {
                        SetSetting(settingName, node.InnerText);
                    }
                }

                // Save the loaded settings to the user-file; need to save in case they are
                // now different from what was previously in there.
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        /// <summary>
        /// Updates the status pane's visibility setting from the workbooks.
        /// This should be used before a workbench is saved to update the setting before being saved.
        /// </summary>
        private static void SavePropertyStatusPaneVisible()
        {
            //Start off pessimistically
            bool toggleVerifyPane = true;

            //Loop through each workbook's verify panes
            foreach (Workbook curBook in GlobalManager.Instance.InternalWorkbench)
            {
                if (curBook.DXperience.DockingPanes.FindPanelsByType(PaneType.Status,
                                                                     out var statusPanes))
                {
                    foreach (DXperience.DockPanelPlus panel in statusPanes)
                    {
                        if (panel.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Hidden)
                        {
                            // One hidden status pane in any workbook saves false for all of them.
                            // With no workbooks or no status panes, the value stays true.
                            toggleVerifyPane = false;
                            break;
                        }
                    }

                    //If we've determined we shouldn't toggle the verify pane, we're done.
                    if (toggleVerifyPane == false)
                        break;
                }
            }

            //Save pane settings (if any workbooks have a hidden verify pane then we toggle).
            Properties.Settings.Default.StatusPaneVisible = toggleVerifyPane;
        }

        /// <summary>
        /// Saves the workbench settings off to disk.
        /// </summary>
        /// <param name="NssFile">The file in to which to save the settings.  Passing a null Nss results in
        /// no effect.</param>
        internal static void SaveWorkbenchSettings(Nss NssFile)
        {
            if (NssFile == null)
                return;

            //Save things like the status panel.
            SavePropertyStatusPaneVisible();

            Stream nssData = null;
            try
            {
                nssData = CreateSettings();
                NssFile.Save(NssRegion.WorkbenchPreferences, nssData);
            }
            catch (Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            finally
            {
                // This method owns the stream returned by CreateSettings, so Save must be finished
                // with it before returning.
                nssData?.Close();
            }
        }

        /// <summary>
        /// Create settings for the workbench.  Uses XmlDocument to create a document containing
        /// the serialized settings and then places that document in a stream (including by adding
        /// encoding information and such.)  The caller takes ownership of the Stream that's returned;
        /// i.e., caller becomes responsible for closing the stream when done.
        /// </summary>
        /// <returns>A file with workbook settings for storage in an experiment or a test.Null if
        /// an unexpected error occurs.</returns>
        private static Stream CreateSettings()
        {
            Stream settingsStream = null;
            try
            {
                if (PersistedSettings == null)
                    return null;

                settingsStream = new MemoryStream(1024);

                XmlDocument doc = new XmlDocument();
                XmlNode node = doc.CreateNode(XmlNodeType.Element, @"WorkbenchSettings", @"");
                doc.AppendChild(node);
                // XmlDocument.Save(Stream) takes its encoding from this declaration, so the stream
                // is written as UTF-16.
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration(@"1.0", @"UTF-16", null);
                // The declaration has to come before the root element, which was appended first.
                doc.InsertBefore(xmldecl, doc.DocumentElement);

                foreach (string settingName in PersistedSettings)
                {
                    // An unreadable setting is still written, as an empty element, so the file
                    // always holds one element per name. On load, the empty text fails conversion
                    // for non-string types and is only logged.
                    if (!GetSetting(settingName, out string thisValue))
                        thisValue = string.Empty;
                    XmlNode newNode = doc.CreateNode(XmlNodeType.Element, settingName, @"");
                    newNode.InnerText = thisValue;
                    node.AppendChild(newNode);
                }

                doc.Save(settingsStream);
                // Rewind so the caller reads the document from its start.
                settingsStream.Seek(0, SeekOrigin.Begin);
                return settingsStream;
            }
            catch (Exception ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                // The caller receives null and cannot close the partial stream, so it is closed
                // here.
                settingsStream?.Close();
                return null;
            }
        }

        #endregion
    }
}
