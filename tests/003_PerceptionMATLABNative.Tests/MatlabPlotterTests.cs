using Xunit;

namespace PerceptionMATLABNative.Tests
{
    public class MatlabPlotterTests
    {
        [Fact]
        public void Plotter_StartsFromTheEmbeddedArchiveAndPlots()
        {
            // Each constructor passes the one start made from the embedded archive in this AppDomain.
            using (var first = new MatlabPlotter())
            using (var second = new MatlabPlotter())
            {
                object[] result = second.eDriveContour(2, 0, "linear", new double[] { 0, 1, 1 }, new double[] { 0, 0, 1 },
                    new double[] { 1, 2, 3 }, 200, 150, "x", "y", "z", 1, 1, -0.1, 1.1, -0.1, 1.1, 1.0, 3.0);

                Assert.Equal(2, result.Length);
                var image = (byte[,])result[0];
                // A PNG: the signature, then the header with the width and height in M-signature order.
                Assert.Equal(0x89, image[0, 0]);
                Assert.Equal((byte)'P', image[1, 0]);
                Assert.Equal(200, (image[18, 0] << 8) | image[19, 0]);
                Assert.Equal(150, (image[22, 0] << 8) | image[23, 0]);
                Assert.Equal(0, ((double[,])result[1])[0, 0]);
            }
        }
    }
}
