/*
 * Defines the licensing vocabulary: option bit flags and package combinations, key types, status
 * codes, expiration flags, key function and info selectors, key errors and program identifiers.
 */
using System;

namespace Perception 
{
	/// <summary>
	/// Each option is a single bit, so the sums below equal bitwise ORs because no bit repeats
	/// within one sum.
	/// </summary>
	[Flags]
	internal enum PerceptionOptions 
	{
		MultiWorkbook = 0x01,
		SingleMainframe = 0x02,

		MultiMainframe = 0x04,

		Analysis = 0x08,

		Reporting = 0x10,

		BasicFFT = 0x20, 

		RemoteControl = 0x40,
		
		VideoPlayback = 0x80,

		CSIRuntime = 0x100,

		STL = 0x200,

		Info = 0x400,

		HighPowerHighVoltage = 0x0800,

		/// <summary>
		/// Options totals 0x4FD and leaves out SingleMainframe, CSIRuntime, STL and
		/// HighPowerHighVoltage.
		/// </summary>
		Options = MultiWorkbook + MultiMainframe + Analysis + Reporting + BasicFFT + RemoteControl + VideoPlayback + Info,

		Demo = 0x4000,

		Team = 0x10000,

		Sequencer = 0x20000,

		HighVoltageImpulseAnalysis = 0x40000,

		/// <summary>
		///   64bits version
		/// </summary>
		X64 = 0x80000,

		/// <summary>
		///   On-line Demo Version (CSI X64)
		/// </summary>
		CsiDemo = 0x400000,

		/// <summary>
		///   eDrive License (CSI X64)
		/// </summary>
		eDrive = 0x800000,

		/// <summary>
		///   License for Beckhoff
		/// </summary>
		Beckhoff = 0x1000000,

		/// <summary>
		/// PackageFreeViewer is zero and sets no bit, so HasFlag(PackageFreeViewer) is true for
		/// every value.
		/// </summary>
		PackageFreeViewer = 0,
		PackageViewerEnterprise = MultiWorkbook + Analysis + Reporting + BasicFFT + VideoPlayback + Info + X64,
		/// <summary>
		/// PackageStandard is 0x02 + 0x80000 = 0x80002.
		/// </summary>
		PackageStandard = SingleMainframe + X64,
		PackageAdvanced = MultiWorkbook + SingleMainframe + Analysis + Reporting + VideoPlayback + Info + X64,
		/// <summary>
		/// PackageEnterprise, 0x804BF, is PackageAdvanced plus MultiMainframe and BasicFFT.
		/// </summary>
		PackageEnterprise = MultiWorkbook + SingleMainframe + MultiMainframe + Analysis + Reporting + BasicFFT + VideoPlayback + Info + X64,
	};

	internal enum KeyType 
	{
		Undefined = -1,
		Hasp_Local = 0,
		Hasp_10 = 10,
		Hasp_50 = 10,
		Hasp_Unlimited = 250,

		/// <summary>
		/// File starts at 0x1000, and the next three members count up to 0x1001, 0x1002 and 0x1003.
		/// </summary>
		File = 0x1000,
		Integrated,
		Free,
		Offline,
	};

	internal enum KeyStatus 
	{
		Successful = 0,
		StationCountExceeded = 133,

		DefectKey = 9999,

		/// <summary>
		/// NoLicense is 0x40000000, so the RPC errors run from 0x40002001 to 0x40002006 and the XML
		/// errors from 0x40003001 to 0x40003005.
		/// </summary>
		NoLicense = unchecked((int)0x40000000),
		LicenseRpcBase = NoLicense + 0x2000,
		LicenseRpcCompose = LicenseRpcBase + 0x1,
		LicenseRpcBindFromString = LicenseRpcBase + 0x2,
		LicenseRpcBindingResolve = LicenseRpcBase + 0x3,
		LicenseRpcNoServer = LicenseRpcBase + 0x4,
		LicenseRpcException = LicenseRpcBase + 0x5,
		LicenseRpcCallFailed = LicenseRpcBase + 0x6,

		LicenseXmlBase = NoLicense + 0x3000,
		LicenseXmlDoc = LicenseXmlBase + 0x1,
		LicenseTampered = LicenseXmlBase + 0x2,
		LicenseNoSignature = LicenseXmlBase + 0x3,
		LicenseInvalidXml = LicenseXmlBase + 0x4,
		LicenseInvalidSystem = LicenseXmlBase + 0x5,
	}

	/// <summary>
	/// None is zero, meaning no bits are set; the other reasons are single bits and can combine.
	/// </summary>
	[Flags]
	internal enum KeyExpiration 
	{
		None = 0x00,
		Maintenance = 0x01,
		BetaExpired = 0x02,
		Demo = 0x04,
		BetaRequired = 0x08,		
		PrivateExpired = 0x10,
	}

	/// <summary>
	/// Values run one after another from 1 for Init to 8 for ReadData.
	/// </summary>
	internal enum KeyFunc 
	{
		Init = 1,
		Exit = Init + 1,
		Data = Exit + 1,
		Network = Data + 1,
		UpdateKey = Network + 1,
		ShutDown = UpdateKey + 1,
		WriteData = ShutDown + 1,
		ReadData = WriteData + 1,
	}	

	/// <summary>
	/// Selectors run one after another from 1 for Status to 13 for KeyType.
	/// </summary>
	internal enum KeyInfo
	{
		Status = 1,
		Id = Status + 1,
		UserId = Id + 1,
		Expiration = UserId + 1,
		ProgramData = Expiration + 1,
		UserCount = ProgramData + 1,
		StationCount = UserCount + 1,
		EngineeringKey = StationCount + 1,
		KeyID = EngineeringKey + 1,
		Registered = KeyID + 1,
		Request = Registered + 1,
		FileID = Request + 1,
		KeyType = FileID + 1,
	}

	internal enum KeyError 
	{
		NoError = 0,
		Status = 1,
		/// <summary>
		/// Expired takes the next value, 2.
		/// </summary>
		Expired,
	}

	/// <summary>
	/// Identifiers are the consecutive odd numbers from 1 to 21.
	/// </summary>
	internal enum Prog 
	{
		Perception = 1,
		PerceptionExports = 3,
		TeamProView = 5,
		DataViewer = 7,
		DemoProgrammer = 9,
		VisionNet = 11,
		PerceptionExtended = 13,
		GEN3t = 15,
		DSPAcquisitionBoard = 17,
		EngineeringTooling = 19,
		Calibration = 21
	}
}
