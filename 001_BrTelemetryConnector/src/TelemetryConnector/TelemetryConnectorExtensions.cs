/*
 * Converts host enum values into the telemetry library's enums by name, so the two sides'
 * numbering does not have to match; any unlisted value throws.
 */
using System;
using ZenleZa.WebServices.Client.Telemetry;
using ZenleZa.WebServices.Client.Telemetry.Models;

namespace TelemetryConnector
{
	internal static class TelemetryConnectorExtensions
	{
		/// <summary>
		/// Used by Init for the consent level; a failure here leaves the client null.
		/// </summary>
		public static TelemetryLevel ToTelemetryLevel(this Framework.TelemetryLevel level)
		{
			switch (level)
			{
				case Framework.TelemetryLevel.teleLicence:
					return TelemetryLevel.Licence;
				case Framework.TelemetryLevel.teleNonAnonymousTelemetry:
					return TelemetryLevel.NonAnonymousTelemetry;
				case Framework.TelemetryLevel.teleAnonymousTelemetry:
					return TelemetryLevel.AnonymousTelemetry;
				default:
					throw new Exception("Nieznany poziom telemetrii.");
			}
		}

		/// <summary>
		/// Used by InitManagerData, so an unknown licensing type makes both Init and InitUserAgent
		/// fail.
		/// </summary>
		public static LicensingType ToLicensingType(this Framework.LicensingType licType)
		{
			switch (licType)
			{
				case Framework.LicensingType.ltAccountingOfficeSelfUsage:
					return LicensingType.AccountingOfficeSelfUsage;
				case Framework.LicensingType.ltAccountingOfficeClient:
					return LicensingType.AccountingOfficeClient;
				case Framework.LicensingType.ltNotApplicable:
					return LicensingType.NotApplicable;
				case Framework.LicensingType.ltNormal:
					return LicensingType.Normal;
				default:
					throw new Exception("Nieznany typ licencjonowania.");
			}
		}
	}
}
