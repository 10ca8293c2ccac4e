/*
 * Builds recordings with Pnrf.Write and checks what PNRFSettingsProvider takes from them. Engine
 * settings come from System/Settings, a blob from the mainframe's Administration storage, and
 * mainframe details from RecordingInfo.xml. The second test has only the ".xmlx" engine stream and
 * expects that one setting.
 */
using System.IO;
using System.Linq;
using Perception.PNRF.Settings;
using Xunit;
using static Perception.PNRF.Tests.Pnrf;

namespace Perception.PNRF.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void StoredSettingsAndMainframesAreRead()
        {
            // Engine settings are 8 bytes (two ints) and the mainframe blob is 4 bytes, so a
            // mix-up between the two would fail the byte checks.
            var provider = new PNRFSettingsProvider(Write("settings.pnrf", Xml(), 10.0,
                ("System/Settings/Settings.xml", Bytes(1, 2), 0),
                ("Mainframe 1/Administration/Settings.blob", Bytes(3), 0)));

            var settings = provider.Settings;
            // The order is asserted too: engine settings come before the mainframe blob.
            Assert.Equal(new[] { SettingsInfoType.Engine, SettingsInfoType.MainframeBlob }, settings.Select(s => s.SettingsType).ToArray());
            Assert.Equal(Bytes(1, 2), settings[0].Settings);
            // "mf1" is Xml's default network name; the blob sits under storage "Mainframe 1",
            // which that mainframe names.
            Assert.Equal(new[] { "mf1" }, settings[1].MainframeNames);
            Assert.Equal(Bytes(3), settings[1].Settings);
            Assert.Equal(Bytes(3), settings[1].Settings);
            var stream = new MemoryStream();
            // StreamFromSettings must give back exactly the stored bytes when copied out.
            PNRFSettingsProvider.StreamFromSettings(settings[0]).CopyTo(stream);
            Assert.Equal(Bytes(1, 2), stream.ToArray());
            var mainframe = provider.MainframeData.Single();
            Assert.Equal("MF|mf1|127.0.0.2|S1", string.Join("|", mainframe.Name, mainframe.NetworkName, mainframe.IPAddress, mainframe.SerialNumber));
        }

        [Fact]
        public void CompressedEngineSettingsAreTheFallback()
        {
            // Only Settings.xmlx exists here, and exactly one setting holding its 4 bytes is
            // expected.
            var settings = new PNRFSettingsProvider(Write("compressed.pnrf", Xml(), 10.0, ("System/Settings/Settings.xmlx", Bytes(4), 0))).Settings;

            Assert.Equal(Bytes(4), settings.Single().Settings);
        }
    }
}
