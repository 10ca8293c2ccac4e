/*
 * Collects integer codes used in licence key handling: KeyInfo picks an item of key information,
 * KeyError reports the result of a key check, and the other enums list key types, key functions
 * and status codes. Only KeyExpiration is marked as a flags set.
 */
namespace Perception
{
	internal enum KeyInfo
	{
		Status = 1,
		Id = 2,
		UserId = 3,
		Expiration= 4,
		ProgramData = 5,
		UserCount = 6,
		StationCount = 7,
		EngineeringKey = 8,
		KeyID = 9,
		Registered = 10,
		Request = 11,
		FileID = 12,
		KeyType = 13
	}

	internal enum KeyError
	{
		NoError = 0,
		Status = 1,
		Expired = 2
	}

	/// <summary>
	/// Each member is its own bit, so conditions can be combined with OR and tested with AND. For
	/// example, Demo | BetaRequired is 12, and None (0) means no condition is set.
	/// </summary>
	[System.FlagsAttribute]
	internal enum KeyExpiration
	{
		None = 0,
		Maintenance = 1,
		BetaExpired = 2,
		Demo = 4,
		BetaRequired = 8,
		PrivateExpired = 16
	}

	#region  Obsoleted Enums
	internal enum KeyType
	{
		Undefined = -1,
		Hasp_Local = 0,
		Hasp_10 = Hasp_Local + 10,
		Hasp_50 = Hasp_Local + 10,
		Hasp_Unlimited = Hasp_Local + 250,
		File = 4096,
		Integrated = File + 1,
		Free = File + 2,
		Offline = File + 3
	}

	//not used as a flag yet
	internal enum KeyFunc
	{
		Init = 1,
		Exit = 2,
		Data = 3,
		Network = 4,
		UpdateKey = 5,
		ShutDown = 6,
		WriteData = 7,
		ReadData = 8
	}

	internal enum KeyStatus
	{
		// LmxResult status
		Successful = 0,
		StationCountExceeded = 133,
		DefectKey = 9999,

		/// <summary>
		/// The RPC and XML codes are offsets above NoLicense, starting at 0x2000 and 0x3000 above
		/// it, so each family keeps its own range.
		/// </summary>
		NoLicense = 0x40000000,
		LicenseRpcBase = NoLicense + 0x00002000,
		LicenseRpcCompose = LicenseRpcBase + 0x00000001,
		LicenseRpcBindFromString = LicenseRpcBase + 0x00000002,
		LicenseRpcBindingResolve = LicenseRpcBase + 0x00000003,
		LicenseRpcNoServer = LicenseRpcBase + 0x00000004,
		LicenseRpcException = LicenseRpcBase + 0x00000005,
		LicenseRpcCallFailed = LicenseRpcBase + 0x00000006,

		LicenseXmlBase = NoLicense + 0x00003000,
		LicenseXmlDoc = LicenseXmlBase + 0x00000001,
		LicenseTampered = LicenseXmlBase + 0x00000002,
		LicenseNoSignature = LicenseXmlBase + 0x00000003,
		LicenseInvalidXml = LicenseXmlBase + 0x00000004,
		LicenseInvalidSystem = LicenseXmlBase + 0x00000005
	}
	#endregion Obsoleted Enums
}
