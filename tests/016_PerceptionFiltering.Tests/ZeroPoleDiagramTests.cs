/*
 * Shows a ZeroPoleDiagram docked in a 200×200 form and takes a bitmap of the empty diagram. It
 * then sets one pole at 0.5 and one zero at -0.5 and checks that the new bitmap matches the client
 * size and differs in at least one pixel. Application.DoEvents after Show and after setting the
 * properties lets the pending paint run before GetBitmap is read.
 */
using System.Drawing;
using System.Windows.Forms;
using Perception.MathSupport;
using Xunit;

namespace Perception.Filtering.Tests
{
    public class ZeroPoleDiagramTests
    {
        [Fact]
        public void GetBitmap_DrawsThePolesAndZerosOfTheShownDiagram()
        {
            using (var form = new Form { ClientSize = new Size(200, 200) })
            using (var diagram = new ZeroPoleDiagram { Dock = DockStyle.Fill })
            {
                form.Controls.Add(diagram);
                form.Show();
                Application.DoEvents();
                // Cloned so the empty snapshot keeps its pixels after the diagram redraws.
                Bitmap empty = (Bitmap)diagram.GetBitmap().Clone();

                diagram.Poles = new[] { new Complex(0.5) };
                diagram.Zeros = new[] { new Complex(-0.5) };
                Application.DoEvents();
                Bitmap drawn = diagram.GetBitmap();

                Assert.Equal(diagram.ClientSize, drawn.Size);
                int changed = 0;
                for (int x = 0; x < drawn.Width; x++)
                    for (int y = 0; y < drawn.Height; y++)
                        if (drawn.GetPixel(x, y) != empty.GetPixel(x, y))
                            changed++;
                Assert.True(changed > 0);
            }
        }
    }
}
