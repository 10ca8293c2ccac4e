using PerceptionDriver;
using Xunit;

namespace Perception.Driver.CommonAPI.Tests
{
    [Collection("Driver")]
    public class FirmwareAndStatusTests
    {
        readonly DriverFixture m_Driver;

        public FirmwareAndStatusTests(DriverFixture driver)
        {
            m_Driver = driver;
        }

        bool Compatible(int module, string packageVersion)
        {
            m_Driver.Monitor.FirmwareFile = DriverFixture.Package(packageVersion);
            try
            {
                return m_Driver.Monitor.CompatibleVersions(m_Driver.Xml(module));
            }
            finally
            {
                m_Driver.Monitor.FirmwareFile = null;
            }
        }

        [Fact]
        public void AModuleNeedsTheFirmwareOfTheShippedPackage()
        {
            Assert.True(Compatible(4, "5.0.2.20"));
            Assert.False(Compatible(4, "5.0.2.21"));
            Assert.False(Compatible(4, "5.1.2.20"));
        }

        [Fact]
        public void AnMX471CRefusesOnlyAPackageNewerThanItsFirmware()
        {
            Assert.True(Compatible(5, "4.9.0.0"));
            Assert.True(Compatible(5, "5.0.9.9"));
            Assert.True(Compatible(5, "5.1.0.3"));
            Assert.False(Compatible(5, "5.1.0.4"));
            Assert.False(Compatible(5, "6.0.0.0"));
        }

        [Fact]
        public void NoUpdateIsOfferedToAnMX471BelowFirmware42OrToBHardwareFrom303()
        {
            Assert.True(Compatible(5, "4.1.0.0"));
            Assert.True(Compatible(13, "6.0.0.0"));
        }

        [Fact]
        public void WithoutThePackageTheCheckThrows()
        {
            m_Driver.Monitor.FirmwareFile = "/nonexistent/QuantumX.pEsw";
            try
            {
                Assert.Throws<System.Runtime.InteropServices.COMException>(() => m_Driver.Monitor.CompatibleVersions(m_Driver.Xml(4)));
            }
            finally
            {
                m_Driver.Monitor.FirmwareFile = null;
            }
        }

        [Fact]
        public void TheShippedPackageHoldsTheSimulatedFirmware()
        {
            Assert.True(m_Driver.Monitor.CompatibleVersions(m_Driver.Xml(4)));
        }

        [Fact]
        public void TheConnectionStatusReportsUnsupportedModulesAndDuplicateNames()
        {
            PlazaCommunicationStatus status;
            m_Driver.Monitor.GetConnectionStatus(m_Driver.Xml(4), out status);
            Assert.Equal(PlazaCommunicationStatus.PLAZACOMMSTATE_OK, status);
            m_Driver.Monitor.GetConnectionStatus(m_Driver.Xml(6), out status);
            Assert.Equal(PlazaCommunicationStatus.PLAZACOMMSTATE_INVALID_FIRMWARE, status);
            m_Driver.Monitor.GetConnectionStatus("00-09-E5-00-00-07", out status);
            Assert.Equal(PlazaCommunicationStatus.PLAZACOMMSTATE_DUPLICATED, status);
            // The states are flags: an unsupported module with a taken name is both, and no error.
            m_Driver.Monitor.GetConnectionStatus("00-09-E5-00-00-10", out status);
            Assert.Equal("PLAZACOMMSTATE_DUPLICATED, PLAZACOMMSTATE_INVALID_FIRMWARE", status.ToString());
        }
    }
}
