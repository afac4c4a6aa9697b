/*
 * Runs both connector classes end to end as a console program. It loads endpoint settings, then
 * fills one init structure and one record. CoTelemetryConnectorBr is driven through logger
 * assignment, Init, product info, start collection, a record, close collection, Finish and
 * InitUserAgent, and its ids are printed. The same init data, with a new server name, then
 * initialises ClassInteface, which sends one event of each kind, and every result is printed.
 * Operating-system flags are printed last.
 */
using System;
using System.Threading;
using BrTelemetryConnector;
using Framework;
using GEO_GenerowanieEvents;
using TelemetryConnector;
using ZenleZa;
using ZenleZa.Fram.Framework.Endpoints;
using ZenleZa.Mox.Telemetry;

namespace Example
{
    /// <summary>
    /// Does the COM host's part: creates both connector classes and calls them as the host does.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Is the only IFramLogger here; each line goes to the console with its level in brackets.
        /// </summary>
        private class ConsoleLogger : IFramLogger
        {
            public void WriteLog(FramLogLevel level, string message) => Console.WriteLine($"[{level}] {message}");
        }

        private static void Main(string[] args)
        {
            JsonAssemblyResolver.Install();
            // With no arguments the endpoint list comes from endpoints.txt; a first argument
            // replaces that path.
            new FramEndpointsImpl().LoadDefaults(args.Length > 0 ? args[0] : "endpoints.txt");

            // Feeds both connectors: the Br connector receives it first, and only strServerName is
            // changed before ClassInteface receives it.
            var initData = new STelemetryInitData
            {
                dbConnData = new SDatabaseConnectionData { strServerName = @"sql01\BIURO", strDatabaseName = "Firma", bIntegratedSecurity = 1, strTelemetryUser = "telemetria" },
                licenceAndVersionData = new SLicenceAndVersionData { lMaskProgID = 8, strLicenseNumber = "LIC-0001", strProductName = "Biuro", strProductVersion = "1.2.3", strProductVersionName = "2026.1", licType = LicensingType.ltNormal },
                telemetryLevelUserConsent = TelemetryLevel.teleNonAnonymousTelemetry,
                strDatabaseGUID = Guid.NewGuid().ToString(),
                lPodmiotUserId = 7,
                lPrimaryScreenWidthPixels = 1920,
                lPrimaryScreenHeightPixels = 1080,
                lScreenScaling = 100,
                clientAccountData = new STelemetryClientAccountData { accountState = ClientAccountState.casConnected, lAccountId = 42 },
                strDatabaseRegistrationId = Guid.NewGuid().ToString()
            };
            // Is sent twice: once through the Br connector's SendRecord and again through
            // SendBICRecord.
            var record = new STelemetryRecordData
            {
                strRecordName = "Konfiguracja", strModule = "Kadry", strArea = "Parametry", dtTimestamp = DateTime.Now, eType = TelemetryRecordType.trtBusiness,
                arrProperties = new[] { new STelemetryProperty { strName = "Liczba pracowników", vtValue = 12 } }
            };

            var connector = new CoTelemetryConnectorBr();
            // Is assigned before Init, so the connector has its logger for every call that
            // follows.
            connector.Logger = new ConsoleLogger();
            connector.Init(initData);
            connector.AddActiveProductInfo(new SActiveProductBasicInfo { strProductName = "Biuro", strLicenceState = "Aktywna", lLoggedUsersCount = 1, lLicenceUnitLimit = 5 },
                new SAccountingOfficeAdditionalLicenceInfo { strLicences = "LIC-0001", lLicUnits = 5, lDbCount = 3 }, 1, 1);
            connector.CollectDataOnStart();
            // Waits one second between start collection and sending the record.
            Thread.Sleep(1000);
            connector.SendRecord(record);
            connector.CollectDataOnClose();
            connector.Finish();
            // Runs after Finish with the same init data, and the three ids are read only after it.
            connector.InitUserAgent(initData);
            Console.WriteLine($"LicenceMachineId={connector.LicenceMachineId} LicenceDatabaseId={connector.LicenceDatabaseId} LocalUserId={connector.LocalUserId}");

            // Becomes a host:port pair only for the second provider; the Br connector's calls are
            // already done.
            initData.dbConnData.strServerName = "localhost:5080";
            var provider = new ClassInteface();
            provider.InitializeTelemetry(ref initData);
            // Is shared by the navigation event and the request, so both carry this single Faktury
            // item.
            var items = new[] { new SContextItem { contextType = ContextType.ctEwidencja, name = "Faktury", id = 3 } };
            var navigation = new SNavigationEvent { lScreenId = 1, strScreenName = "Kartoteka", strUrl = "app://kartoteka", ctNavigationType = ContextType.ctPodmiot, lEntityId = 5, arrContextItems = items };
            var continuation = new SApplicationContinuationEvent { guidToolId = Guid.NewGuid().ToString(), strToolName = "Kreator", strToolData = "{}" };
            var activity = new SUserActivityEvent { strActivityKey = "Zapis", strActivityType = "Klik", bIsActiveWindow = 1 };
            // Sets no bBusinessEventOccured, lEntityId, strRequestParameters or strRequestTag, so
            // these go out as 0, 0, null and null.
            var request = new SServerRequestSent { arrNavigationEntities = items, strRequestName = "Pobierz", strRequestPath = "/api/dokumenty", dtRequestTime = DateTime.Now, lServerActionsCount = 2 };
            // Each send is called once, in this order, and its return value is printed unchanged.
            Console.WriteLine("SendNavigationEvent: " + provider.SendNavigationEvent(ref navigation));
            Console.WriteLine("SendApplicationContinuation: " + provider.SendApplicationContinuation(ref continuation));
            Console.WriteLine("SendUserActivity: " + provider.SendUserActivity(ref activity));
            Console.WriteLine("SendServerRequestSent: " + provider.SendServerRequestSent(ref request));
            Console.WriteLine("SendSimpleLogEvent: " + provider.SendSimpleLogEvent("Uruchomienie"));
            Console.WriteLine("SendBICRecord: " + provider.SendBICRecord(ref record));

            Console.WriteLine($"IsServer={OperatingSystemHelper.IsServer} IsXP={OperatingSystemHelper.IsXP} IsVista={OperatingSystemHelper.IsVista} IsWindows7={OperatingSystemHelper.IsWindows7} IsServer2003={OperatingSystemHelper.IsServer2003} IsServer2008={OperatingSystemHelper.IsServer2008} IsServer2008R1={OperatingSystemHelper.IsServer2008R1}");
        }
    }
}
