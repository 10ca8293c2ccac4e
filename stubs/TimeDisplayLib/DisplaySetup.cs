// Part of the TimeDisplayLib stand-in: the display's setup as the display saves it through IPersistStreamInit:
// UTF-16 XML text without declaration (so the program can put it inside its own XML), holding the display's
// options, its user name in a <Name> element, the page and pane defaults, and its pages, panes and traces with
// their properties.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Xml.Linq;
using TimeView;

namespace TimeDisplayLib
{
    internal static class DisplaySetup
    {
        static readonly string[] s_Display = { "ReviewType", "SingleView", "ShowCursorValues", "ShowPageSelect", "ShowReplayControls", "ShowTimeScaleIndicator", "VerticalCursorSize", "IconSize", "ZoomMode" };
        static readonly string[] s_Layout = { "SweepID", "LiveDisplayMode", "LiveTriggerMode", "ActiveTraceIndication", "AutoLayout", "AutoLayoutTracesPerPane" };
        static readonly string[] s_PageProp = { "BackgroundColor", "ForegroundColor", "PaneSeparatorColor", "FaceName", "FontSize", "YAnnoWidth", "EventShow", "YAnnoCursorMode", "XAnnoTimeMode" };
        static readonly string[] s_PaneProp = { "GridColor", "GridShow", "GridMode", "GridHeight" };
        static readonly string[] s_TraceProp = { "Name", "DataSourceName", "ShowZeroLine", "OverridePrimaryColor", "PrimaryColor" };

        internal static void Save(TimeDisplayClass display, IStream stream)
        {
            DLayout layout = display.Layout;
            var setup = new XElement("TimeDisplay", Attributes(display, s_Display), Attributes(layout, s_Layout),
                new XAttribute("OverrangeClipping", layout.LayoutProp.OverrangeClipping),
                new XAttribute("ActivePage", layout.Pages.ActivePageIndex),
                new XElement("Name", display.UserName ?? string.Empty),
                new XElement("PageProp", Attributes(layout.LayoutProp.PageProp, s_PageProp)),
                new XElement("PaneProp", Attributes(layout.LayoutProp.PaneProp, s_PaneProp)),
                layout.Pages.Cast<DPage>().Select(page => new XElement("Page", new XAttribute("Title", page.Name),
                    new XAttribute("ActivePane", page.Panes.ActivePaneIndex), Attributes(page.PageProp, s_PageProp),
                    page.Panes.Cast<DPane>().Select(pane => new XElement("Pane", new XAttribute("Title", pane.Name),
                        new XAttribute("ActiveTrace", pane.Traces.ActiveTraceIndex),
                        pane.Traces.Cast<DTrace>().Select(trace => new XElement("Trace", Attributes(trace.TraceProp, s_TraceProp))))))));
            byte[] bytes = Encoding.Unicode.GetBytes(setup.ToString(SaveOptions.DisableFormatting));
            stream.Write(bytes, bytes.Length, IntPtr.Zero);
        }

        /// <summary>Rebuilds the layout from a saved setup; a <Name> element renames the display.</summary>
        internal static void Load(TimeDisplayClass display, IStream stream)
        {
            XElement setup = XElement.Parse(Encoding.Unicode.GetString(ReadAll(stream)));
            DLayout layout = display.Layout;
            Apply(display, setup);
            Apply(layout, setup);
            layout.LayoutProp.OverrangeClipping = (bool?)setup.Attribute("OverrangeClipping") ?? layout.LayoutProp.OverrangeClipping;
            if (setup.Element("Name") != null)
                display.UserName = setup.Element("Name").Value;
            Apply(layout.LayoutProp.PageProp, setup.Element("PageProp"));
            Apply(layout.LayoutProp.PaneProp, setup.Element("PaneProp"));
            var pages = setup.Elements("Page").ToList();
            if (pages.Count == 0)
                return;
            layout.InitLayout();
            for (int i = 0; i < pages.Count; i++)
            {
                DPage page = i == 0 ? layout.Pages[1] : layout.Pages.AddPage();
                page.Name = (string)pages[i].Attribute("Title") ?? page.Name;
                Apply(page.PageProp, pages[i]);
                var panes = pages[i].Elements("Pane").ToList();
                for (int j = 0; j < panes.Count; j++)
                {
                    DPane pane = page.Panes[j + 1] ?? page.Panes.AddPane();
                    pane.Name = (string)panes[j].Attribute("Title") ?? pane.Name;
                    foreach (var element in panes[j].Elements("Trace"))
                    {
                        DTrace trace;
                        pane.Traces.AddDataSource(out trace, (string)element.Attribute("DataSourceName"));
                        Apply(trace.TraceProp, element);
                    }
                    pane.Traces.ActiveTraceIndex = (int?)panes[j].Attribute("ActiveTrace") ?? 1;
                }
                page.Panes.ActivePaneIndex = (int?)pages[i].Attribute("ActivePane") ?? 1;
            }
            layout.Pages.ActivePageIndex = (int?)setup.Attribute("ActivePage") ?? 1;
        }

        static XAttribute[] Attributes(object item, string[] properties) =>
            properties.Select(n => new XAttribute(n, Convert.ToString(item.GetType().GetProperty(n).GetValue(item), CultureInfo.InvariantCulture))).ToArray();

        /// <summary>Sets the properties of the item that the element's attributes name.</summary>
        static void Apply(object item, XElement element)
        {
            foreach (var attribute in element?.Attributes() ?? Enumerable.Empty<XAttribute>())
            {
                var property = item.GetType().GetProperty(attribute.Name.LocalName);
                if (property != null && property.CanWrite)
                    property.SetValue(item, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, attribute.Value)
                        : Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture));
            }
        }

        static byte[] ReadAll(IStream stream)
        {
            var bytes = new MemoryStream();
            var chunk = new byte[4096];
            IntPtr read = Marshal.AllocCoTaskMem(sizeof(int));
            try
            {
                int n;
                do
                {
                    Marshal.WriteInt32(read, 0);
                    stream.Read(chunk, chunk.Length, read);
                    n = Marshal.ReadInt32(read);
                    bytes.Write(chunk, 0, n);
                } while (n > 0);
            }
            finally
            {
                Marshal.FreeCoTaskMem(read);
            }
            return bytes.ToArray();
        }
    }
}
