/*
 * Connects a COM host to a telemetry client library. The host sets Logger, then calls Init, which
 * copies its settings into the shared TelemetryManager and builds a TelemetryClient. During the
 * session it uses CollectDataOnStart, SendRecord and AddActiveProductInfo, and CollectDataOnClose
 * ends the session. Init, the background start work and the close all take telemetryClientLock,
 * and the close first waits for the start task, so EndSession follows StartSession. A null
 * telemetryClient means telemetry is not initialized, and the calls that use the client throw.
 * InitUserAgent fills the same manager only to read the three ids into the ITelemetryUserAgent
 * properties.
 */
using ZenleZa.Fram.Framework.COM;
using ZenleZa.Fram.Framework.Endpoints;
using ZenleZa.Fram.Framework.Utils;
using ZenleZa.WebServices.Client.Telemetry;
using ZenleZa.WebServices.Client.Telemetry.Models;
using ZenleZa.WebServices.Client.Telemetry.Tools;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading.Tasks;

namespace TelemetryConnector
{
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("578AD2F0-0B79-415F-AE0A-DF8982F1D1E7")]
	[ComDefaultInterface(typeof(Framework.ITelemetryConnector))]
	public partial class CoTelemetryConnectorBr : Framework.ITelemetryConnector, Framework.ITelemetryUserAgentSource, Framework.ITelemetryUserAgent
	{
		/// <summary>
		/// Message for each call that needs telemetryClient before Init has set it or after Init
		/// has failed.
		/// </summary>
		private static string EXCEPTION_MSG_TELEMETRY_NOT_INITIALIZED = "Telemetria nie została prawidłowo zainicjalizowana.";
		/// <summary>
		/// Passed unchanged into each TelemetryClientConfiguration that Init builds.
		/// </summary>
		private static bool STORE_ALL_RECORDS = false;

		/// <summary>
		/// Property names for the accounting-office extras in AddActiveProductInfo. The licence key
		/// must stay first in that list, because the last ActiveProductInfo argument skips the
		/// first entry.
		/// </summary>
		private static string KEY_ACCOUNTING_OFFICE_LICENCES = "Numery licencji";
		private static string KEY_ACCOUNTING_OFFICE_LICENCE_UNIT_LIMIT = "Liczba jednostek dla licencji w BR";
		private static string KEY_ACCOUNTING_OFFICE_DB_COUNT = "Liczba odnalezionych podmiotów";

		/// <summary>
		/// Set only by Init and reset to null when Init throws; the null checks in the public
		/// methods rely on this.
		/// </summary>
		private TelemetryClient telemetryClient;
		/// <summary>
		/// Created in the constructor and shared by Init, the start task and CollectDataOnClose, so
		/// these never use the client at the same time.
		/// </summary>
		private object telemetryClientLock;
		/// <summary>
		/// Starts as a completed task so CollectDataOnClose can wait on it even if
		/// CollectDataOnStart was never called.
		/// </summary>
		private Task collectDataOnStartTask = Task.CompletedTask;
		/// <summary>
		/// Created once in the constructor and refilled by each Init or InitUserAgent call; active
		/// product entries added to it are not cleared by re-initialisation.
		/// </summary>
		private TelemetryManager telemetryManager;
		private IFramEndpointsEx endpoints;

		private COMObject<Framework.IFramLogger> logger;

		public Framework.IFramLogger Logger
		{
			private get => logger?.Object;
			// Disposes the previous wrapper before wrapping the new value, so setting the logger
			// twice releases the first wrapper.
			set 
			{
				logger?.Dispose();
				logger = COMObject.Create(value);
			}
		}

		private Framework.IFramLogger FramLogger => logger?.Object;

		#region ITelemetryConnector

		/// <summary>
		/// Fills the manager first, because the client configuration takes the manager and the HTTP
		/// factory takes the current logger. A non-zero bIsERP selects the ERP family and zero
		/// selects Office. An unknown consent level, licensing type or account state makes a
		/// conversion throw and leaves the client null.
		/// </summary>
		public void Init(Framework.STelemetryInitData initData)
		{
			try
			{
				lock (telemetryClientLock)
				{
					InitManagerData(initData);

					telemetryClient = new TelemetryClient(HttpClientUtils.DefaultFactory(FramLogger), new TelemetryClientConfiguration(
						initData.licenceAndVersionData.bIsERP != 0 ? ProductFamily.Erp : ProductFamily.Office,
						initData.telemetryLevelUserConsent.ToTelemetryLevel(),
						CoTelemetryConnectorBr.STORE_ALL_RECORDS,
						telemetryManager,
						string.Empty));
				}
			}
			catch (Exception e)
			{
				// Clears any client from an earlier successful Init, so later calls report
				// telemetry as not initialized instead of using that client.
				this.telemetryClient = null;
				throw e;
			}
		}

		/// <summary>
		/// Releases only the logger wrapper; the client and the manager are left as they are.
		/// </summary>
		public void Finish()
		{
			logger?.Dispose();
		}

		/// <summary>
		/// Returns at once, while the session start, flush and SQL telemetry run on a background
		/// task; exceptions thrown there stay in collectDataOnStartTask and do not reach this
		/// caller.
		/// </summary>
		public void CollectDataOnStart()
		{
			if (this.telemetryClient == null)
				throw new Exception(EXCEPTION_MSG_TELEMETRY_NOT_INITIALIZED);
			
			try
			{
				collectDataOnStartTask = Task.Factory.StartNew(() =>
				{
					RunCollectDataOnStartOperations();
				});
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		public void CollectDataOnClose()
		{
			if (this.telemetryClient == null)
				throw new Exception(EXCEPTION_MSG_TELEMETRY_NOT_INITIALIZED);

			try
			{
				// Waits for a start that has not yet taken the lock, without its exceptions.
				Task.WaitAny(collectDataOnStartTask);
				lock (telemetryClientLock)
				{
					// Runs under the lock after the wait above, so when both calls were made
					// EndSession follows StartSession.
					telemetryClient.EndSession();
					DebugDisplayAllRecords();
				}
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Uses only the manager, which exists from construction, so it works before Init. A
		/// non-zero bClearPreviousData empties the stored list first; otherwise the new entry is
		/// appended.
		/// </summary>
		public void AddActiveProductInfo(Framework.SActiveProductBasicInfo apInfo, Framework.SAccountingOfficeAdditionalLicenceInfo accountingOfficeInfo, int bClearPreviousData, int bHasActiveSubscription)
		{
			if (bClearPreviousData != 0)
			{
				this.telemetryManager.ClearAllActiveProductInfoData();
			}

			var extraProperties = new List<KeyValuePair>();

			// Extras are added only when licence numbers are present; with a null or empty string
			// both extra arrays passed below are empty.
			if (!string.IsNullOrEmpty(accountingOfficeInfo.strLicences))
			{
				extraProperties.Add(new KeyValuePair(KEY_ACCOUNTING_OFFICE_LICENCES, accountingOfficeInfo.strLicences ));
				extraProperties.Add(new KeyValuePair(KEY_ACCOUNTING_OFFICE_LICENCE_UNIT_LIMIT, accountingOfficeInfo.lLicUnits));
				extraProperties.Add(new KeyValuePair(KEY_ACCOUNTING_OFFICE_DB_COUNT, accountingOfficeInfo.lDbCount));
			}

			// The last argument gets the list without its first entry. For example, with licences
			// "A" the full array holds three pairs and this one holds only the unit limit and the
			// database count.
			var productInfo = new ActiveProductInfo(
					apInfo.strProductName,
					apInfo.strLicenceState,
					null,
					bHasActiveSubscription != 0,
					apInfo.lLoggedUsersCount,
					apInfo.lLicenceUnitLimit,
					apInfo.lAccountingOfficeClientLimit,
					extraProperties.ToArray(),
					extraProperties.Skip(1).ToArray());

			this.telemetryManager.AddActiveProductInfoData(productInfo);
		}

		/// <summary>
		/// Przetwarza lMaskProgID z STelemetryInitData na product id wymagane przez telemetrię NEXO
		/// </summary>
		/// <param name="progId"> ProgID programu </param>
		/// <returns>ProductId programu</returns>
		public int ProductIdFromFramProgramId(uint progId)
		{
			// Maps each listed progId to a fixed value, and several ids share a result: 49 and
			// 0x7FFFFFFF both give 0x200000, and ten different ids give 0. Any other id throws.
			// InitManagerData casts lMaskProgID directly and does not call this method.
			switch (progId)
			{
				case 8:
					return 0x1000000;
				case 9:
					return 0x2000000;
				case 10:
					return 0x800000;
				case 12:
					return 0x400000;
				case 20:
					return 0x8000000;
				case 19:
					return 0x4000000;
				case 50:
					return 0x10000000;
				case 49:
				case 0x7FFFFFFF:
					return 0x200000;
				case 87:
					return 0x20000000;

				case 35:
				case 47:
				case 51:
					return 0;
				case 31:
				case 32:
				case 33:
				case 34:
				case 36:
				case 55:
					return 0;

				case 48:
					return 0;
				default:
					throw new Exception("Nieznany id programu.");
			}
		}

		/// <summary>
		/// Any value other than the three listed throws, which stops SendRecord before anything is
		/// sent.
		/// </summary>
		public RecordType ConvertTelemetryRecordType2RecordType(Framework.TelemetryRecordType recordType)
		{
			switch (recordType)
			{
				case Framework.TelemetryRecordType.trtUndefined:
					return RecordType.Undefined;
				case Framework.TelemetryRecordType.trtInfrastructure:
					return RecordType.Infrastructure;
				case Framework.TelemetryRecordType.trtBusiness:
					return RecordType.Business;
				default:
					throw new Exception("Nieznany typ rekordu.");
			}
		}
		
		public void SendRecord(Framework.STelemetryRecordData recordsetData)
		{
			if (this.telemetryClient == null)
				throw new Exception(EXCEPTION_MSG_TELEMETRY_NOT_INITIALIZED);

			// The record comes from the client and then receives the host's fields. arrProperties
			// must not be null, because the foreach would throw, and each variant value is
			// converted by PropertyValueUtils before it is added.
			var telemetryRecord = this.telemetryClient.CreateTelemetryRecord();
			telemetryRecord.RecordName = recordsetData.strRecordName;
			telemetryRecord.Area = recordsetData.strArea;
			telemetryRecord.Module = recordsetData.strModule;
			telemetryRecord.Timestamp = recordsetData.dtTimestamp;
			telemetryRecord.Type = ConvertTelemetryRecordType2RecordType(recordsetData.eType);

			foreach (var property in recordsetData.arrProperties)
			{
				telemetryRecord.AddProperty(new KeyValuePair(property.strName, PropertyValueUtils.FromObject(property.vtValue)));
			}

			this.telemetryClient.SendTelemetryRecord(telemetryRecord);
		}

		#endregion ITelemetryConnector

		#region ITelemetryUserAgentSource

		/// <summary>
		/// Needs no telemetry client. It fills the manager the same way Init does and reads the ids
		/// through TelemetryInfo, so the three properties below stay null until this runs or the
		/// host sets them.
		/// </summary>
		public void InitUserAgent(Framework.STelemetryInitData initData)
		{
			this.InitManagerData(initData);

			var info = new TelemetryInfo(telemetryManager);

			LicenceMachineId = info.LicenceMachineGuid;
			LicenceDatabaseId = info.LicenceDatabaseId;
			LocalUserId = info.LicenceTelemetryUserId;
		}

		#endregion ITelemetryUserAgentSource
				
		#region ITelemetryUserAgent
		
		public string LicenceMachineId { get; set; }
		public string LicenceDatabaseId { get; set; }
		public string LocalUserId { get; set; }
				
		#endregion ITelemetryUserAgent

		#region Helpers

		/// <summary>
		/// casUnknown has no case, so it throws like any unlisted value and makes Init or
		/// InitUserAgent fail.
		/// </summary>
		private ZenlezaAccountConnectionStatus ClientAccountConnectionStatusConvertToNexo(Framework.ClientAccountState AccountState)
		{
			switch (AccountState)
			{
				case Framework.ClientAccountState.casDisconnected:
					return ZenlezaAccountConnectionStatus.Disconnected;
				case Framework.ClientAccountState.casConnected:
					return ZenlezaAccountConnectionStatus.Connected;
				case Framework.ClientAccountState.casConnectedWithCompany:
					return ZenlezaAccountConnectionStatus.ConnectedWithCompanyAccess;
				default:
					throw new Exception("Nieznany stan konta ZenleZa.");
			}
		}

		/// <summary>
		/// Overwrites each listed manager setting on every call. For example, a width of 1920 and a
		/// height of 1080 become "1920x1080". ProductId is a plain cast of lMaskProgID.
		/// </summary>
		private void InitManagerData(Framework.STelemetryInitData initData)
		{
			telemetryManager.ConnectionString = this.BuildConnectionString(initData.dbConnData);
			telemetryManager.DatabaseName = initData.dbConnData.strDatabaseName;
			telemetryManager.TelemetrySqlUser = initData.dbConnData.strTelemetryUser;
			telemetryManager.LicenceNumber = initData.licenceAndVersionData.strLicenseNumber;
			telemetryManager.LicensingType = initData.licenceAndVersionData.licType.ToLicensingType();
			telemetryManager.IsDemo = initData.licenceAndVersionData.bIsDemo != 0;
			telemetryManager.PrimaryScreenResolution = initData.lPrimaryScreenWidthPixels.ToString() + "x" + initData.lPrimaryScreenHeightPixels.ToString();
			telemetryManager.ScreenScaling = initData.lScreenScaling;
			telemetryManager.ProductId = (ProductId)initData.licenceAndVersionData.lMaskProgID;
			telemetryManager.ProductName = initData.licenceAndVersionData.strProductName;
			telemetryManager.ProductVersionString = initData.licenceAndVersionData.strProductVersion;
			telemetryManager.ProductVersionName = initData.licenceAndVersionData.strProductVersionName;
			telemetryManager.UserId = initData.lPodmiotUserId.ToString();
			telemetryManager.DatabaseGuid = initData.strDatabaseGUID;

			// Outside production both custom service URLs point at the same endpoint; in
			// production they keep their earlier values, which are null on a fresh manager.
			if (!endpoints.TelemetryConnector.IsProd())
			{
				telemetryManager.CustomTelemetryService = endpoints.TelemetryConnector.Url;
				telemetryManager.CustomLicenceService = endpoints.TelemetryConnector.Url;
			}

			telemetryManager.ZenlezaAccountInfo = new ZenlezaAccountInfo { ConnectionStatus = this.ClientAccountConnectionStatusConvertToNexo(initData.clientAccountData.accountState), ZenlezaAccountId = initData.clientAccountData.lAccountId };
			telemetryManager.OrganizationUnitDatabaseGuid = initData.strDatabaseRegistrationId;
		}

		/// <summary>
		/// Null fields become empty strings. MARS is turned on and pooling off, so each connection
		/// opened with this string is a new one.
		/// </summary>
		private string BuildConnectionString(Framework.SDatabaseConnectionData dbConnData)
		{
			var builder = new SqlConnectionStringBuilder
			{
				DataSource = dbConnData.strServerName ?? string.Empty,
				InitialCatalog = dbConnData.strDatabaseName ?? string.Empty,
				IntegratedSecurity = dbConnData.bIntegratedSecurity != 0,
				UserID = dbConnData.strUser ?? string.Empty,
				Password = dbConnData.strPassword ?? string.Empty,
				MultipleActiveResultSets = true,
				Pooling = false
			};
			return builder.ConnectionString;
		}

		/// <summary>
		/// Repeats the null check because the task may run after a failed Init has cleared the
		/// client; inside the lock the session start comes before Flush and the SQL telemetry.
		/// </summary>
		private void RunCollectDataOnStartOperations()
		{
			if (this.telemetryClient == null)
				throw new Exception(EXCEPTION_MSG_TELEMETRY_NOT_INITIALIZED);

			lock (telemetryClientLock)
			{
				telemetryClient.StartSession();
				telemetryClient.Flush();
				telemetryClient.HandleSQLTelemetry();
			}
		}

		private void DebugDisplayAllRecords()
		{
		}

		#endregion Helpers

		#region ctor


		/// <summary>
		/// Creates the lock, manager and endpoints that the other members expect to exist; the
		/// client stays null until Init.
		/// </summary>
		public CoTelemetryConnectorBr() : base()
		{
			this.telemetryClientLock = new object();
			this.telemetryManager = new TelemetryManager();
			this.endpoints = new FramEndpointsImpl();
		}

		

		#endregion ctor
	}
}
