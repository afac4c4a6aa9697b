/*
 * Holds the settings that InitManagerData copies in and gives them to the telemetry library
 * through ITelemetryManager. It also keeps the active product list that AddActiveProductInfo fills
 * and GetActiveProducts returns. Several members return fixed values instead of stored ones.
 */
using ZenleZa.WebServices.Client.Telemetry;
using ZenleZa.WebServices.Client.Telemetry.Models;
using System;
using System.Collections.Generic;

namespace TelemetryConnector
{
	internal class TelemetryManager : ITelemetryManager
	{
		public void ClearAllActiveProductInfoData()
		{
			this.ActiveProductInfoData.Clear();
		}

		public void AddActiveProductInfoData(ActiveProductInfo productInfo)
		{
			this.ActiveProductInfoData.Add(productInfo);
		}

		public string DatabaseGuid { get; set; }

		/// <summary>
		/// Returns the stored list itself, not a copy, so entries added or cleared later show
		/// through the returned sequence.
		/// </summary>
		public IEnumerable<ActiveProductInfo> GetActiveProducts()
		{
			return this.ActiveProductInfoData;
		}

		/// <summary>
		/// Fixed values: no company id, no debug mode, no multiprogram list, empty OAuth tokens and
		/// no licence database guid.
		/// </summary>
		public int CompanyId => -1;

		public string ConnectionString { get; set; }

		public string CustomLicenceService { get; set; }

		public string CustomTelemetryService { get; set; }
		public string DatabaseName { get; set; }
		public bool IsDebug => false;
		public bool IsDemo { get; set; }
		public string LicenceNumber { get; set; }

		public string LicenceId => LicenceNumber;
		public LicensingType LicensingType { get; set; }
		public ZenlezaAccountInfo ZenlezaAccountInfo { get; set; }
		public string[] Multiprogram => null;
		public string OAuthToken => "";
		public string OAuthTokenSessionId => "";
		public ProductId ProductId { get; set; }
		public string PrimaryScreenResolution { get; set; }
		public string ProductName { get; set; }
		public string ProductVersionString { get; set; }
		/// <summary>
		/// Parsed on every read, so a null or malformed ProductVersionString throws here; "2.1.3"
		/// gives major 2, minor 1, build 3.
		/// </summary>
		public Version ProductVersion => new Version(ProductVersionString);
		public string ProductVersionName { get; set; }
		public string UserId { get; set; }
		public string TelemetrySqlUser { get; set; }
		public int? ScreenScaling { get; set; }
		public string ProvideTelemetryUser()
		{
			// Throws when InitManagerData left the user null or empty, for example when
			// strTelemetryUser was not set in the connection data.
			if (string.IsNullOrEmpty(this.TelemetrySqlUser))
				throw new Exception("sql user not set");
			else
				return this.TelemetrySqlUser;
		}

		public RequestAuthorization GetSqlTelemetryAuthorization(bool forceRefresh)
		{
			return null;
		}

		public SferaInfo SferaInfo { get; set; }
		public string AccountingOfficeClientTaxId { get; set; }
		public string LicenceDatabaseGuid => null;
		public string OrganizationUnitDatabaseGuid { get; set; }

		/// <summary>
		/// These sending hooks do nothing, so each record is left as the library built it.
		/// </summary>
		public void OnDynamicComputerInfoSending(TelemetryRecord dynamicComputerInfoRecord)
		{
		}

		public void OnEndSessionSending(TelemetryRecord endSessionRecord)
		{
		}

		public void OnHardwareInfoSending(TelemetryRecord computerInfoRecord)
		{
		}

		public void OnOSInfoSending(TelemetryRecord OSinfoRecord)
		{
		}

		public void OnSqlServerInfoSending(TelemetryRecord sqlServerInfoRecord)
		{
		}

		public void OnStartSessionSending(TelemetryRecord startSessionRecord)
		{
		}

		public void OnLicenceSessionSending(TelemetryRecord licenceSessionRecord)
		{
		}

		List<ActiveProductInfo> ActiveProductInfoData = new List<ActiveProductInfo>();
	}
}
