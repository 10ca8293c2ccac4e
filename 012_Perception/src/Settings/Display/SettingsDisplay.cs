/*
 * Keeps one hidden display component as the shared model for the display settings pages and moves
 * its setup between that component and the stored settings. Apply serializes the live display
 * through its IPersistStreamInit interface into UTF-16 text and saves it together with the
 * conversion setup; Default resets the user entries in memory and loads the stored default setup
 * back into the display. Both serialization paths rename any <Name> element to <DoNotUse>. Callers
 * reach the object through the lazily created Instance, so every page edits and saves the same
 * display.
 */
namespace Perception.Settings.Display
{
    using Perception.Components;
    using Perception.Core.Serialization;
    using Perception.Interfaces;
    using Perception.Properties;
    using Perception.Win32;
    using System;
    using System.Configuration;
    using System.Runtime.CompilerServices;
    using System.Text;
    using TimeDisplayLib;

    internal class SettingsDisplay
    {
        /// <summary>
        /// Set only on the first read of Instance and never replaced afterwards.
        /// </summary>
        private static Perception.Settings.Display.SettingsDisplay m_Instance;
        private Components.Display m_Display;

        public SettingsDisplay()
        {
            // The component whose COM object the pages edit; its Settings collection also holds
            // the setup strings.
            m_Display = new Components.Display("InVisible", false);
        }

        internal void Apply()
        {
            // Each entry is looked up by name and skipped when the collection lacks it.
            SettingsPropertyValue value2 = this.m_Display.Settings.PropertyValues["UserDisplaySetup"];
            if (value2 != null)
            {
                // The serialized text is converted to whatever type the property declares before
                // it is stored.
                value2.PropertyValue = Convert.ChangeType(this.GetCurrentDisplaySetup(), value2.Property.PropertyType);
            }
            value2 = this.m_Display.Settings.PropertyValues["UserDisplayConversionSetup"];
            if (value2 != null)
            {
                value2.PropertyValue = Convert.ChangeType(Components.Display.GetDisplayConversionSetup(), value2.Property.PropertyType);
            }
            // Both entries are written in one save after they are set.
            this.m_Display.Settings.Save();
        }

        internal void Default()
        {
            SettingsPropertyValue value2 = this.m_Display.Settings.PropertyValues["UserDisplaySetup"];
            if (value2 != null)
            {
                // Only in-memory values change in Default; nothing here calls Save.
                value2.PropertyValue = Convert.ChangeType("", value2.Property.PropertyType);
            }
            value2 = this.m_Display.Settings.PropertyValues["DefaultDisplaySetup"];
            if (value2 != null)
            {
                // A value that is not a string becomes null through the as cast, and
                // SetCurrentDisplaySetup ignores null.
                string setup = Convert.ChangeType(value2.PropertyValue, typeof(string)) as string;
                this.SetCurrentDisplaySetup(setup);
            }
            value2 = this.m_Display.Settings.PropertyValues["UserDisplayConversionSetup"];
            if (value2 != null)
            {
                value2.PropertyValue = Convert.ChangeType("", value2.Property.PropertyType);
            }
            value2 = this.m_Display.Settings.PropertyValues["DefaultDisplayConversionSetup"];
            if (value2 != null)
            {
                Components.Display.SetDisplayConversionSetup(Convert.ChangeType(value2.PropertyValue, typeof(string)) as string);
            }
        }

        private string GetCurrentDisplaySetup()
        {
            string text2;
            PersistStream stream = null;
            try
            {
                // Returns null without creating a stream when the component exposes no
                // IPersistStreamInit.
                IPersistStreamInit comInterface = this.m_Display.ComInterface as IPersistStreamInit;
                if (comInterface == null)
                {
                    return null;
                }
                stream = new PersistStream();
                // Passing false leaves the component's dirty flag set, as IPersistStreamInit.Save
                // defines.
                comInterface.Save(stream, false);
                // Rewinds after writing so the read starts at the first byte; the buffer covers
                // the whole stream.
                stream.Position = 0L;
                byte[] buffer = new byte[stream.Length];
                IntPtr ptr = new IntPtr(0);
                stream.Read(buffer, buffer.Length, ptr);
                // Decoded as UTF-16 little-endian, the same encoding SetCurrentDisplaySetup
                // writes.
                text2 =
                    Encoding.Unicode.GetString(buffer).Replace("<Name>", "<DoNotUse>").Replace("</Name>", "</DoNotUse>");
            }
            catch (Exception exception)
            {
                // Any failure is reported and turned into a null result; the finally block still
                // closes the stream.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exception);
                text2 = null;
            }
            finally
            {
                stream?.Close();
            }
            return text2;
        }

        private void SetCurrentDisplaySetup(string Setup)
        {
            // Null or empty input leaves the display unchanged.
            if (!string.IsNullOrEmpty(Setup))
            {
                PersistStream stream = null;
                try
                {
                    IPersistStreamInit comInterface = this.m_Display.ComInterface as IPersistStreamInit;
                    if (comInterface != null)
                    {
                        // Applies the same renaming as GetCurrentDisplaySetup, so text from either
                        // path loads without a <Name> element.
                        Setup = Setup.Replace("<Name>", "<DoNotUse>");
                        Setup = Setup.Replace("</Name>", "</DoNotUse>");
                        stream = new PersistStream();
                        byte[] buffer = Encoding.Unicode.GetBytes(Setup);
                        IntPtr pcbWritten = new IntPtr();
                        stream.Write(buffer, buffer.Length, pcbWritten);
                        // Rewinds so Load reads from the start of the bytes just written.
                        stream.Position = 0L;
                        comInterface.Load(stream);
                    }
                }
                catch (Exception exception)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exception);
                }
                finally
                {
                    stream?.Close();
                }
            }
        }

        public TimeDisplay Display
        {
            get
            {
                // Null when the COM object is not a TimeDisplay.
                return (this.m_Display.ComInterface as TimeDisplay);
            }
        }

        public IDisplayEx DisplayEx
        {
            get
            {
                return this.m_Display;
            }
        }

        public static Perception.Settings.Display.SettingsDisplay Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new Perception.Settings.Display.SettingsDisplay();
                }
                return m_Instance;
            }
        }
    }
}
