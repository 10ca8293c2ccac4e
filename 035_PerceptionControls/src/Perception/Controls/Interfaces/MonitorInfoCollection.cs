/*
 * Keeps the monitors found by a video test and offers them as name/value lines for display.
 * Properties builds a fresh dictionary on each read, and adding, inserting or clearing monitors
 * raises PropertiesChanged so that a viewer can read the lines again.
 */
namespace Perception.Controls.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;

    /// <summary>
    /// The video test's results, one entry a monitor; as item properties one line a monitor.
    /// </summary>
    public class MonitorInfoCollection : Collection<MonitorInfo>, IItemProperties
    {
        public event EventHandler PropertiesChanged;

        public IDictionary<string, string> Properties
        {
            get
            {
                Dictionary<string, string> properties = new Dictionary<string, string>();
                foreach (MonitorInfo monitor in this)
                {
                    // The key is the monitor's name, marked when it is the primary; two monitors
                    // with the same key leave only the later one. Example: 1920, 1080, 32 and
                    // 59.94 give "1920 x 1080, 32 bit, 60 frames/s", because {3:0} rounds to whole
                    // frames.
                    properties[monitor.Name + (monitor.Primary ? " (primary)" : string.Empty)] = string.Format(CultureInfo.CurrentCulture,
                        "{0} x {1}, {2} bit, {3:0} frames/s", monitor.Width, monitor.Height, monitor.BitsPerPixel, monitor.FramesPerSecond);
                }
                return properties;
            }
        }

        protected override void InsertItem(int index, MonitorInfo item)
        {
            base.InsertItem(index, item);
            PropertiesChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            PropertiesChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
