// Stand-in for the interfaces of the native driver type library (PerceptionDriver): what a driver
// offers its host (the acquisition engine) and the event interfaces it raises through
// IConnectionPointContainer. Indexes of recorders and channels are 0-based.
using System;
using System.Runtime.InteropServices;

namespace PerceptionDriver
{
    /// <summary>The driver's entry object: it scans for mainframes and builds them.</summary>
    [Guid("3E8A1C52-6B7D-4F20-9C31-7D8E9F0A1B01")]
    public interface IDrvConfigurationMonitor
    {
        /// <summary>One scan; each mainframe found raises _IDrvConfigurationMonitorEvents.NewMainframe.</summary>
        void PollForMainframes();
        void GetMainframe(string ArgumentsXML, out IDrvCtrlMainFrame Mainframe);
        ConnectionProtocolType ConnectionProtocol { get; }
        void GetConnectionStatus(string Identifier, out PlazaCommunicationStatus Status);
        bool UpdateRecordingState(DrvRecordingState NewState);
        /// <summary>Buffers the newest measurement values before the recorders' GetDataBlocks.</summary>
        void PrepareData();
    }

    [Guid("3E8A1C52-6B7D-4F20-9C31-7D8E9F0A1B02")]
    public interface _IDrvConfigurationMonitorEvents
    {
        void NewMainframe(string ArgumentsXML, string Name);
        void MainframeDisconnected(string ArgumentsXML, string Name);
    }

    [Guid("3E8A1C52-6B7D-4F20-9C31-7D8E9F0A1B03")]
    public interface IDrvCtrlMainFrame
    {
        bool Connect(PlazaConnectionType ConnectionType, string Parameters, string UserName, string WorkstationName, string Password);
        bool Disconnect();
        void GetCommunicationAddress(out string Address);
        int NumRecorders { get; }
        IDrvCtrlRecorder GetRecorder(int Index);
        void ReadCommonSettings(ref string Name, ref int NameConflict, ref int Year, ref int YearConflict, ref int Day, ref int DayConflict, ref double Time, ref int TimeConflict, ref string Password, ref int PasswordConflict);
        void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict);
    }

    [Guid("3E8A1C52-6B7D-4F20-9C31-7D8E9F0A1B04")]
    public interface _IDrvCtrlMainFrameEvents
    {
    }

    [Guid("3E8A1C52-6B7D-4F20-9C31-7D8E9F0A1B05")]
    public interface IDrvCtrlRecorder
    {
        int NumChannels { get; }
        IDrvCtrlChannel GetChannel(int Index);
        /// <summary>The blocks that arrived since the last call; null when none did.</summary>
        void GetDataBlocks(out IDrvDataBlock[] Blocks);
        void ReadCommonSettingsEx(ref string Name, ref int NameConflict, ref string GroupName, ref int GroupNameConflict, ref bool Enabled, ref int EnabledConflict, ref PlazaSampleWidth SampleWidth, ref int SampleWidthConflict);
        void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict);
        void ReadTimebaseSettings(ref double HighSamplingFrequency, ref int HighSamplingFrequencyConflict, ref double LowSamplingFrequency, ref int LowSamplingFrequencyConflict, ref PlazaClockSource ClkSource, ref int ClkSourceConflict, ref int ExternalClockDivider, ref int ExternalClockDividerConflict);
    }

    [Guid("3E8A1C52-6B7D-4F20-9C31-7D8E9F0A1B06")]
    public interface _IDrvCtrlRecorderEvents
    {
    }

    [Guid("3E8A1C52-6B7D-4F20-9C31-7D8E9F0A1B07")]
    public interface IDrvCtrlChannel
    {
        string Name { get; }
        bool Enabled { get; }
        PNRFRecordingWriter.RWChannelType ChannelType { get; }
        void ReadInfoSettings(ref string PhysicalName, ref int PhysicalNameConflict, ref string SerialNumber, ref int SerialNumberConflict, ref string Type, ref int TypeConflict, ref string SoftwareVersion, ref int SoftwareVersionConflict);
        /// <summary>The input range in effect (limits in the channel's units; Offset is minus the centre of the range).</summary>
        void GetScInputRangeSettings(PlazaScMode ScMode, int Mask, out double UpperValue, out int UpperValueConflict, out double LowerValue, out int LowerValueConflict, out double ActualUpperValue, out int ActualUpperValueConflict, out double ActualLowerValue, out int ActualLowerValueConflict, out double Span, out int SpanConflict, out double Offset, out int OffsetConflict, out double Gain, out int GainConflict, out bool VariableGain, out int VariableGainConflict);
        /// <summary>Writes the input-range items in Mask (PlazaScInputRangeItem); the driver may clip them and derives the others.</summary>
        void SetScInputRangeSettings(PlazaScMode ScMode, int Mask, double UpperValue, double LowerValue, double ActualUpperValue, double ActualLowerValue, double Span, double Offset, double Gain, bool VariableGain);
    }

    [Guid("3E8A1C52-6B7D-4F20-9C31-7D8E9F0A1B08")]
    public interface _IDrvCtrlChannelEvents
    {
    }

    /// <summary>Samples of one channel: equidistant (TimeStamps null) or with a time per sample.</summary>
    public interface IDrvDataBlock
    {
        /// <summary>0-based index of the channel in its recorder.</summary>
        int ChannelIndex { get; }
        /// <summary>Seconds from the start of the acquisition.</summary>
        double StartTime { get; }
        double EndTime { get; }
        double SampleInterval { get; }
        DateTime StartTimeUTC { get; }
        double[] Data { get; }
        double[] TimeStamps { get; }
    }

    public interface IDrvCtrlIdentification
    {
        void StartIdentification();
        void StopIdentification();
        bool IdentificationStarted { get; }
        PlazaIdentificationMethod IdentificationSupported { get; }
    }

    public interface IDrvTestCommand
    {
        object DoTestCommand(PlazaTestCommand eCommand, object Arg1, object Arg2);
        object DoTestCommandEx(PlazaTestCommand eCommand, object Arg1, object Arg2, object Arg3);
    }

    public interface IDrvFirmwareHelper
    {
        string GetCurrentFirmwareFile(string NameOrAddress);
        string GetFirmwareFile(string NameOrAddress, int nMajorVersion, int nMinorVersion, int nBuidNumber);
        string GetLatestCurrentFirmwareFile(string NameOrAddress);
        string GetLatestFirmwareFile(string NameOrAddress, int nMajorVersion, int nMinorVersion, ref int nBuidNumber);
        bool RebootAfterFirmwareUpdateRequired { get; }
    }

    /// <summary>Loads a firmware image (a stream) into a module.</summary>
    public interface IImageLoader
    {
        void LoadModuleImage(int nModule, int Image, int Major, int Minor, int Build, object ImageStream, out IImageLoaderProgress Progress);
    }

    public interface IImageLoaderProgress
    {
    }
}
