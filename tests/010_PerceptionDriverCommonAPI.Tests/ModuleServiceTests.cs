using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Xml.Linq;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using PerceptionDriver;
using Xunit;

namespace Perception.Driver.CommonAPI.Tests
{
    [Collection("Driver")]
    public class ModuleServiceTests
    {
        readonly DriverFixture m_Driver;

        public ModuleServiceTests(DriverFixture driver)
        {
            m_Driver = driver;
        }

        [Fact]
        public void NewAddressingTakesEffectOnceTheModuleAnswersWithIt()
        {
            string uuid = (string)XElement.Parse(m_Driver.Xml(9)).Element("UUID");
            Assert.Equal(PlazaNetworkConfigResult.PLAZA_NWCFGRES_ERROR,
                m_Driver.Monitor.ConfigureNetwork(uuid, PlazaNetworkIDMethod.PLAZANETWORKIDMETHOD_LINKLOCAL, "127.0.0.99", "255.0.0.0"));
            Assert.Equal(PlazaNetworkConfigResult.PLAZA_NWCFGRES_NOERROR,
                m_Driver.Monitor.ConfigureNetwork(uuid, PlazaNetworkIDMethod.PLAZANETWORKIDMETHOD_MANUAL, "127.0.0.99", "255.255.0.0"));
            XElement announced = XElement.Parse(m_Driver.Events.New.Last().Key);
            Assert.Equal(uuid, (string)announced.Element("UUID"));
            Assert.Equal("127.0.0.99", (string)announced.Element("Address"));
            Assert.Equal("255.255.0.0", (string)announced.Element("SubNet"));
        }

        [Fact]
        public void IdentifyingFlashesTheModulesLed()
        {
            string log = Path.GetTempFileName();
            Hbm.Api.Logging.LogManager.Start(Hbm.Api.Logging.Enums.LoggingFramework.FileLog, Hbm.Api.Logging.Enums.LogLevel.All, log);
            string uuid = (string)XElement.Parse(m_Driver.Xml(12)).Element("UUID");
            m_Driver.Monitor.StartMainframeIndentification(uuid);
            m_Driver.Monitor.EndMainframeIndentification(uuid);
            string[] leds = File.ReadAllLines(log).Where(l => l.Contains("MX809_00000C LED")).ToArray();
            Assert.Equal(2, leds.Length);
            Assert.EndsWith("LED: Flash", leds[0]);
            Assert.EndsWith("LED: Off", leds[1]);
        }

        [Fact]
        public void ARebootedModuleLeavesAndComesBack()
        {
            m_Driver.Monitor.IntervalBetweenScanForMainframesInMs = 1000;
            int gone = m_Driver.Events.Gone.Count, seen = m_Driver.Events.New.Count;
            m_Driver.Monitor.Reboot(m_Driver.Xml(12), string.Empty);
            Assert.Equal("MX809_00000C", m_Driver.Events.Gone.Last().Value);
            Assert.Equal(gone + 1, m_Driver.Events.Gone.Count);
            Assert.True(m_Driver.Events.WaitFor(() => m_Driver.Events.New.Skip(seen).Any(e => e.Value == "MX809_00000C"), 20));
        }

        [Fact]
        public void ConnectingAModuleInTheClassicTimebaseSwitchesItToDecimal()
        {
            DrvQXMainframe mainframe = m_Driver.Connect(10);
            try
            {
                Assert.Equal(EDataRateDomainType.Decimal, mainframe.QXDevice.DataRateDomain);
                Assert.Equal(16, mainframe.NumRecorders);
            }
            finally
            {
                mainframe.Disconnect();
            }
        }

        [Fact]
        public void AFirmwareImageStreamIsLoadedIntoTheModule()
        {
            IDrvCtrlMainFrame opened;
            m_Driver.Monitor.GetMainframe(m_Driver.Xml(11), out opened);
            var scanned = (DrvQXScannedMF)m_Driver.Monitor.GetMainframeFromCacheByUUID("0009E500000B");
            bool finished = false;
            Assert.True(UpdateHelper.Instance.UpdateSytem(scanned, new ImageStream(File.ReadAllBytes(DriverFixture.Package("5.0.3.1"))), () => finished = true));
            Assert.True(finished);
            Assert.Equal("5.0.3.1", scanned.FirmwareVersion);
        }

        /// <summary>A firmware image as the host hands it over.</summary>
        class ImageStream : IStream
        {
            readonly byte[] m_Bytes;

            public ImageStream(byte[] bytes)
            {
                m_Bytes = bytes;
            }

            public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
            {
                pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG { cbSize = m_Bytes.Length };
            }

            public void Read(byte[] pv, int cb, IntPtr pcbRead)
            {
                int count = Math.Min(cb, m_Bytes.Length);
                Array.Copy(m_Bytes, pv, count);
                Marshal.WriteInt32(pcbRead, count);
            }

            public void Write(byte[] pv, int cb, IntPtr pcbWritten) => throw new NotSupportedException();
            public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) => throw new NotSupportedException();
            public void SetSize(long libNewSize) => throw new NotSupportedException();
            public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) => throw new NotSupportedException();
            public void Commit(int grfCommitFlags) => throw new NotSupportedException();
            public void Revert() => throw new NotSupportedException();
            public void LockRegion(long libOffset, long cb, int dwLockType) => throw new NotSupportedException();
            public void UnlockRegion(long libOffset, long cb, int dwLockType) => throw new NotSupportedException();
            public void Clone(out IStream ppstm) => throw new NotSupportedException();
        }
    }
}
