/*
 * Checks the display pieces the user keys rely on. These are traces added to and deleted from a
 * display, a display setup written to an XML node and loaded into another display, and the
 * restore-layout action that applies a saved setup string to the active display. It also checks
 * the resource browser's container, which lists an assembly's strings and images. TraceNames reads
 * each result back as trace names in pane and trace order.
 */
using System.Linq;
using System.Reflection;
using System.Xml;
using Perception.Interfaces;
using Perception.UserKeys.Scripting;
using Perception.WavCalc.Tests;
using TimeView;
using Xunit;

namespace Perception.UserKeys.Tests
{
    /// <summary>The display classes 002 uses (traces, display setup to XML and back), the layout restore action and the resource browser.</summary>
    [Collection("Program")]
    public class DisplayTests
    {
        /// <summary>
        /// Reads page 1 through the display's COM layout and flattens its panes' traces into one
        /// list of names.
        /// </summary>
        private static string[] TraceNames(Components.Display display) =>
            ((TimeDisplayLib.TimeDisplay)display.ComInterface).Layout.Pages[1].Panes.Cast<DPane>().SelectMany(p => p.Traces.Cast<DTrace>()).Select(t => t.Name).ToArray();

        [Fact]
        public void DisplaySetup_GoesToXmlAndBack_AndTheRestoreActionPutsItOnTheActiveDisplay()
        {
            // The program registers Disp.A and makes its display the active one, which the restore
            // action changes later.
            var program = new TestProgram(new SampleSource("Disp.A", 0, 0.1, new double[] { 1, 2 }));
            var source = new Components.Display("Source display", false);
            // Disp.B is added although it has no pool source, while the call for page 2 is refused
            // and returns null.
            Assert.NotNull(DisplayHelper.AddTrace(source, 1, 1, "Disp.A"));
            Assert.NotNull(DisplayHelper.AddTrace(source, 1, 1, "Disp.B"));
            Assert.Null(DisplayHelper.AddTrace(source, 2, 1, "Disp.C"));

            var doc = new XmlDocument();
            var root = doc.AppendChild(doc.CreateElement("Sheet"));
            // The node is appended under root, so loading finds it there by the same name,
            // DISPLAY1.
            XmlNode node = PersistencyHelperFunctions.AddDisplayToXmlDoc("DISPLAY1", source, doc, root);
            Assert.Same(node, root.FirstChild);
            var copy = new Components.Display("Copy", false);
            Assert.True(PersistencyHelperFunctions.LoadDisplayFromXmlNode("DISPLAY1", copy, root));
            Assert.Equal(new[] { "Disp.A", "Disp.B" }, TraceNames(copy));
            Assert.True(DisplayHelper.DeleteTrace(copy, "Disp.B"));
            Assert.Equal(new[] { "Disp.A" }, TraceNames(copy));

            // The restore action holds a captured layout (named by a placeholder) and puts it on the active display, which keeps its name.
            string setup;
            // The string from SaveDisplayCmpToXMLString is what the action's DisplaySetup holds.
            // The source display's name is swapped for the marker name before it is stored.
            PersistencyHelperFunctions.SaveDisplayCmpToXMLString(source, out setup);
            var restore = CursorKeyTests.Configured<DisplayRestoreLayoutScriptAction>("DisplaySetup", setup.Replace("<Name>Source display</Name>", "<Name>xxMyDisplayNamexx</Name>"));
            Assert.Equal(ScriptActionResult.Success, ((IScriptAction)restore).RunAction(new RecordingContext()));
            Assert.Equal(new[] { "Disp.A", "Disp.B" }, TraceNames(program.Display));
            // The active display keeps its own name rather than the one in the setup.
            Assert.Equal("Display 1", ((TimeDisplayLib.TimeDisplay)program.Display.ComInterface).UserName);

            var context = new RecordingContext();
            // An action with no DisplaySetup fails and reports the no-layout message.
            Assert.NotEqual(ScriptActionResult.Success, ((IScriptAction)new DisplayRestoreLayoutScriptAction()).RunAction(context));
            Assert.Equal(Properties.Resources.IDS_ACTION_DISPLAY_RESTORE_NO_LAYOUT_AVAILABLE, Assert.Single(context.Messages));
        }

        [Fact]
        public void ResourceContainer_ListsTheStringsAndImagesOfAnAssembly()
        {
            // Resources written in the classic format (this assembly's own are preserialized, which the browser's reader refuses).
            var container = new ResourceContainer("Windows Forms");
            var assembly = typeof(System.Windows.Forms.Form).Assembly;
            // Resolving the assembly's string table fills the String filter, and resolving one
            // image name adds exactly one Image item.
            container.Resolve(assembly, "System.Windows.Forms.resources");
            Assert.NotEmpty(container.Filter(ResourceType.String));
            container.Resolve(assembly, "16_computer.png");
            IResourceItem image = Assert.Single(container.Filter(ResourceType.Image));
            // Drawing into an off-screen bitmap only has to finish without throwing; the rectangle
            // is as tall as the item's BoundHeight.
            using (var bitmap = new System.Drawing.Bitmap(200, 60))
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
                image.Draw(g, System.Drawing.SystemFonts.DefaultFont, new System.Drawing.Rectangle(0, 0, 200, image.BoundHeight));
        }
    }
}
