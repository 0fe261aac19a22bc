/*
 * Names integer status codes so results can be compared by name; every member has a distinct value
 * and there is no Flags attribute, so casting an integer back yields one name.
 */
namespace LicProtector
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The fixed Guid keeps the enum's identity stable when it is exposed through COM interop.
	/// </summary>
	[Guid("9B8F3157-9E51-44F0-995D-3B4AA2CB26AE")]
	public enum LPStatusEXE410
	{
		/// <summary>
		/// Zero is the enum default, so an unassigned LPStatusEXE410 reads as lpLicencePassed.
		/// </summary>
		lpLicencePassed = 0,
		lpLicenceDemoMode = 1,
		lpLicFileNotRegistered = 2,
		lpLicenceExpired = 0x10,
		lpDemoLicenceExpired = 0x11,
		lpTooManyModuleUser = 0x20,
		lpUserIsDeactivated = 0x40,
		lpNoLicFileAccess = 0x80,
		lpModuleNotFound = 0x100,
		lpInvalidLicence = 0x200,
		lpInvalidInstCode = 0x400,
		lpInvalidLicFile = 0x800,
		lpNoUser = 0x1000,
		lpUnsupportedVersion = 0x2000,
		lpUnhandledError = 0x4000,
		lpKeyAlreadyUsed = 0x101,
		lpKeyNotReadable = 0x102,
		lpNoItem = 0x1001,
		lpLicTampered = 0x3fff,
		lpUnknownLanguage = 0x2001,
		lpSysdateChanged = 0x3ffe,
		lpEntryNotFound = 0x1002,
		lpInvalidType = 0x1003,
		lpModuleExists = 0x1004,
		lpInvalidParameter = 0x1005,
		lpInsufficientLicence = 0x1006,
		lpUserCancel = 0x1388,
		lpWebserviceError = 0xbb9,
		lpModuleIsNo = 3,
		lpNoRegistryAccess = 0x81,
		lpNotImplemented = 0x2002,
		lpDoNotContinue = 4,
		lpResultPending = 5,
		lpEmptyInstcode = 0x801,
		lpNoSerial = 0x1007,
		lpSerialIsNotAllowedHere = 0x1008
	}
}
