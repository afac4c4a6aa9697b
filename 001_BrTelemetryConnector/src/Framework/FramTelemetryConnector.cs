/*
 * Declares licence and account values the host passes across COM; fields are laid out in order,
 * and the enum members keep their implicit numbers 0 to 3, so reordering either changes what the
 * host's values mean.
 */
using System;
using System.Runtime.InteropServices;

namespace Framework
{
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	[Guid("E76E6CD3-2CB2-4425-B427-169D5FC162A0")]
	public struct SAccountingOfficeAdditionalLicenceInfo
	{
		[MarshalAs(UnmanagedType.BStr)]
		public string strLicences;

		public int lLicUnits;

		public int lDbCount;
	}

	[Guid("70481830-4E09-4FA1-88EA-AC6B45D4FBD2")]
	public enum LicensingType
	{
		ltNormal,
		ltAccountingOfficeClient,
		ltAccountingOfficeSelfUsage,
		ltNotApplicable
	}

	[Guid("269CD1ED-DF1B-469E-96DD-09539911B80E")]
	public enum ClientAccountState
	{
		casUnknown,
		casDisconnected,
		casConnected,
		casConnectedWithCompany
	}
}
