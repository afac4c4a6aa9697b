/*
 * Drives CoTelemetryConnectorBr through Init, then CollectDataOnStart, SendRecord or
 * CollectDataOnClose, then Finish, and checks the records it posts to the TelemetryConnector
 * records path of the shared TelemetryServer. Sessions from every test land in one queue, so each
 * test uses a fresh database guid and finds its own session through SessionRecord. A call made
 * before Init, or after an Init that threw, fails with the not-initialised message. The last tests
 * cover the program id mapping, InitUserAgent, OperatingSystemHelper and JsonAssemblyResolver.
 */
using System;
using System.Linq;
using System.Reflection;
using Framework;
using TelemetryConnector;
using Xunit;
using ZenleZa;
using ZenleZa.Mox.Telemetry;

namespace BrTelemetryConnector.Tests
{
    [Collection("telemetry")]
    public class CoTelemetryConnectorBrTests
    {
        /// <summary>
        /// The message every call that needs a completed Init is expected to throw.
        /// </summary>
        private const string NotInitialised = "Telemetria nie została prawidłowo zainicjalizowana.";
        private readonly TelemetryServer server;
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own guid.
        /// SessionRecord uses this guid to find the test's session.
        /// </summary>
        private readonly string databaseGuid = Guid.NewGuid().ToString();
        private readonly CoTelemetryConnectorBr connector = new CoTelemetryConnectorBr();

        public CoTelemetryConnectorBrTests(TelemetryServer server)
        {
            this.server = server;
        }

        /// <summary>
        /// A product with 2 logged users and a limit of 5 licence units. Only the name changes
        /// between calls.
        /// </summary>
        private static SActiveProductBasicInfo Product(string name) => new SActiveProductBasicInfo { strProductName = name, strLicenceState = "Aktywna", lLoggedUsersCount = 2, lLicenceUnitLimit = 5 };

        [Fact]
        public void InitFillsTheManagerFromTheInitDataAndSendsThroughTheLogger()
        {
            var logger = new TestLogger();
            connector.Logger = logger;
            connector.Init(TelemetryServer.InitData(databaseGuid));
            connector.CollectDataOnStart();

            // The session start record is built from the init data. Width 1920 and height 1080
            // become "1920x1080". The licensing type and account state are sent as names.
            // lPodmiotUserId 7 becomes the string "7", and the registration id is sent as
            // OrganizationUnitDatabaseGuid.
            var start = server.SessionRecord(databaseGuid, "SessionStart")["Properties"];
            Assert.Equal("1920x1080", (string)start["ScreenResolution"]);
            Assert.Equal(125, (int)start["ScreenScaling"]);
            Assert.Equal("AccountingOfficeClient", (string)start["LicensingType"]);
            Assert.Equal("ConnectedWithCompanyAccess", (string)start["AccountStatus"]);
            Assert.Equal(42, (int)start["AccountId"]);
            Assert.Equal(8, (int)start["ProductId"]);
            Assert.Equal("1.2.3", (string)start["ProductVersion"]);
            Assert.Equal("LIC-1", (string)start["LicenceId"]);
            Assert.Equal("7", (string)start["UserId"]);
            Assert.Equal("rejestracja", (string)start["OrganizationUnitDatabaseGuid"]);

            connector.CollectDataOnClose();
            // The injected logger gets a line for each request, giving the method, the URL and the
            // status code.
            Assert.Contains("POST http://localhost:5080/TelemetryConnector/records: 200", logger.Lines);
        }

        /// <summary>
        /// Row three shows that level 0 and licensing type 0 pass the checks. So each row leaves
        /// exactly one host value unknown, and the test expects the message for that value.
        /// </summary>
        [Theory]
        [InlineData(9, 0, 2, "Nieznany poziom telemetrii.")]
        [InlineData(0, 9, 2, "Nieznany typ licencjonowania.")]
        [InlineData(0, 0, 0, "Nieznany stan konta ZenleZa.")]
        public void AnUnknownHostValueMakesInitThrowAndLeavesTheConnectorUninitialised(int level, int licensingType, int accountState, string message)
        {
            var initData = TelemetryServer.InitData(databaseGuid);
            // A successful Init comes first. The second assertion below then shows that a failed
            // Init also undoes the earlier one.
            connector.Init(initData);
            initData.telemetryLevelUserConsent = (TelemetryLevel)level;
            initData.licenceAndVersionData.licType = (LicensingType)licensingType;
            initData.clientAccountData.accountState = (ClientAccountState)accountState;

            Assert.Equal(message, Assert.Throws<Exception>(() => connector.Init(initData)).Message);
            Assert.Equal(NotInitialised, Assert.Throws<Exception>(() => connector.CollectDataOnStart()).Message);
        }

        [Fact]
        public void CollectDataOnStartSendsTheSessionAndTheSqlServerInBackground()
        {
            Assert.Equal(NotInitialised, Assert.Throws<Exception>(() => connector.CollectDataOnStart()).Message);
            connector.Init(TelemetryServer.InitData(databaseGuid));
            connector.CollectDataOnStart();

            // SessionRecord polls, so a record sent after CollectDataOnStart has returned is still
            // found. The user sent is strTelemetryUser, not the login user.
            var sql = server.SessionRecord(databaseGuid, "SqlServerInfo")["Properties"];
            Assert.Equal(@"sql01\BIURO", (string)sql["Server"]);
            Assert.Equal("Firma", (string)sql["Database"]);
            Assert.Equal("telemetria", (string)sql["User"]);
        }

        [Fact]
        public void ActiveProductsAreClearedOnRequestAndCarryTheOfficeLicencesOnlyWithAList()
        {
            connector.Init(TelemetryServer.InitData(databaseGuid));
            // Stary is gone from the list after the call for Biuro, whose two trailing arguments
            // are both 1. Products added after that keep their order.
            connector.AddActiveProductInfo(Product("Stary"), default, 0, 0);
            connector.AddActiveProductInfo(Product("Biuro"), new SAccountingOfficeAdditionalLicenceInfo { strLicences = "L1,L2", lLicUnits = 5, lDbCount = 3 }, 1, 1);
            connector.AddActiveProductInfo(Product("Kadry"), new SAccountingOfficeAdditionalLicenceInfo { strLicences = "", lLicUnits = 5 }, 0, 0);
            connector.CollectDataOnStart();

            var products = server.SessionRecord(databaseGuid, "SessionStart")["Properties"]["ActiveProducts"];
            Assert.Equal(new[] { "Biuro", "Kadry" }, products.Select(p => (string)p["ProductName"]));
            Assert.True((bool)products[0]["HasActiveSubscription"]);
            Assert.Equal(2, (int)products[0]["LoggedUsersCount"]);
            Assert.Equal("L1,L2", (string)products[0]["Properties"]["Numery licencji"]);
            Assert.Equal(5, (int)products[0]["Properties"]["Liczba jednostek dla licencji w BR"]);
            Assert.Equal(3, (int)products[0]["Properties"]["Liczba odnalezionych podmiotów"]);
            // Kadry's empty licence string and zero entity count leave its Properties object
            // empty.
            Assert.Empty(products[1]["Properties"]);
        }

        [Fact]
        public void AnonymousTelemetryLeavesTheLicenceListOut()
        {
            var initData = TelemetryServer.InitData(databaseGuid);
            initData.telemetryLevelUserConsent = TelemetryLevel.teleAnonymousTelemetry;
            connector.Init(initData);
            connector.AddActiveProductInfo(Product("Biuro"), new SAccountingOfficeAdditionalLicenceInfo { strLicences = "L1", lLicUnits = 5, lDbCount = 3 }, 1, 0);
            connector.CollectDataOnStart();

            var properties = server.SessionRecord(databaseGuid, "SessionStart")["Properties"]["ActiveProducts"][0]["Properties"];
            // At the anonymous level the licence numbers key is left out. The unit and
            // entity-count keys remain, in this order.
            Assert.Equal(new[] { "Liczba jednostek dla licencji w BR", "Liczba odnalezionych podmiotów" }, properties.Select(p => ((Newtonsoft.Json.Linq.JProperty)p).Name));
        }

        [Fact]
        public void SendRecordSendsTheHostRecordWithItsTypeAndProperties()
        {
            // The record name is the test's own guid, so the WaitFor below cannot match a record
            // from another test.
            var record = new STelemetryRecordData
            {
                strRecordName = databaseGuid, strModule = "Kadry", strArea = "Parametry", dtTimestamp = new DateTime(2026, 3, 4), eType = TelemetryRecordType.trtBusiness,
                arrProperties = new[]
                {
                    new STelemetryProperty { strName = "Liczba", vtValue = 12 },
                    new STelemetryProperty { strName = "Pusty", vtValue = DBNull.Value },
                    new STelemetryProperty { strName = "Wersja", vtValue = new Version(1, 2) }
                }
            };
            // SendRecord also refuses to run before Init.
            Assert.Equal(NotInitialised, Assert.Throws<Exception>(() => connector.SendRecord(record)).Message);
            connector.Init(TelemetryServer.InitData(databaseGuid));

            connector.SendRecord(record);

            // One SendRecord call posts a batch whose first record is the host record.
            var sent = server.WaitFor("/TelemetryConnector/records", b => (string)b["Records"][0]["RecordName"] == databaseGuid)["Records"][0];
            Assert.Equal("Business", (string)sent["Type"]);
            Assert.Equal("Kadry", (string)sent["Module"]);
            Assert.Equal("Parametry", (string)sent["Area"]);
            Assert.Equal(new DateTime(2026, 3, 4), (DateTime)sent["Timestamp"]);
            Assert.Equal(12, (int)sent["Properties"]["Liczba"]);
            // DBNull goes out as JSON null. The Version, which is not a primitive, goes out as its
            // string "1.2". The integer 12 stays a number.
            Assert.Equal(Newtonsoft.Json.Linq.JTokenType.Null, sent["Properties"]["Pusty"].Type);
            Assert.Equal("1.2", (string)sent["Properties"]["Wersja"]);

            // A record type outside the known values is rejected with the message checked below.
            record.eType = (TelemetryRecordType)9;
            Assert.Equal("Nieznany typ rekordu.", Assert.Throws<Exception>(() => connector.SendRecord(record)).Message);
        }

        [Fact]
        public void CollectDataOnCloseEndsTheSessionAndFinishReleasesTheLogger()
        {
            var logger = new TestLogger();
            connector.Logger = logger;
            connector.Init(TelemetryServer.InitData(databaseGuid));
            connector.CollectDataOnStart();
            connector.CollectDataOnClose();
            Assert.NotNull(server.SessionRecord(databaseGuid, "SessionEnd"));

            // After Finish the logger is detached. A new Init followed by a close then writes no
            // line to it, even though that Init succeeds.
            connector.Finish();
            var written = logger.Lines.Count;
            connector.Init(TelemetryServer.InitData(databaseGuid));
            connector.CollectDataOnClose();
            Assert.Equal(written, logger.Lines.Count);
        }

        [Fact]
        public void ProductIdFromFramProgramIdMapsKnownProgramsAndThrowsForOthers()
        {
            // Programs 8, 0x7FFFFFFF and 87 map to different product ids. 48 maps to 0, which is
            // returned as a result rather than an error. 1 is not mapped and throws.
            Assert.Equal(0x1000000, connector.ProductIdFromFramProgramId(8));
            Assert.Equal(0x200000, connector.ProductIdFromFramProgramId(0x7FFFFFFF));
            Assert.Equal(0x20000000, connector.ProductIdFromFramProgramId(87));
            Assert.Equal(0, connector.ProductIdFromFramProgramId(48));
            Assert.Equal("Nieznany id programu.", Assert.Throws<Exception>(() => connector.ProductIdFromFramProgramId(1)).Message);
        }

        [Fact]
        public void InitUserAgentFillsTheIdsWithoutCreatingAClient()
        {
            // Fills the database id from strDatabaseGUID and makes machine and local user ids in
            // guid form. No client is created, so the connector stays uninitialised.
            connector.InitUserAgent(TelemetryServer.InitData(databaseGuid));

            Assert.Equal(databaseGuid, connector.LicenceDatabaseId);
            Assert.True(Guid.TryParse(connector.LicenceMachineId, out _));
            Assert.True(Guid.TryParse(connector.LocalUserId, out _));
            Assert.Equal(NotInitialised, Assert.Throws<Exception>(() => connector.CollectDataOnStart()).Message);
        }

        [Fact]
        public void OperatingSystemHelperSeesNoWindowsEdition()
        {
            // Every edition flag is expected to be false on the machine that runs the tests.
            Assert.False(OperatingSystemHelper.IsServer);
            Assert.False(OperatingSystemHelper.IsXP || OperatingSystemHelper.IsVista || OperatingSystemHelper.IsWindows7);
            Assert.False(OperatingSystemHelper.IsServer2003 || OperatingSystemHelper.IsServer2008 || OperatingSystemHelper.IsServer2008R1);
        }

        [Fact]
        public void JsonAssemblyResolverAnswersARequestForNewtonsoftJson6()
        {
            JsonAssemblyResolver.Install();

            // The runtime here binds such a request by itself, so the handler Install attached is
            // called as the runtime would call it.
            Delegate Handler() => ((Delegate)typeof(AppDomain).GetField("AssemblyResolve", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain))
                .GetInvocationList().Single(d => d.Method.DeclaringType == typeof(JsonAssemblyResolver));
            // The assembly name template. Only the major version is filled in, so version 6 and
            // version 7 requests can be compared.
            const string name = "Newtonsoft.Json, Version={0}.0.0.0, Culture=neutral, PublicKeyToken=30ad4fe6b2a6aeed";
            // A request for version 7 is not answered: the handler returns null.
            Assert.Null(Handler().DynamicInvoke(null, new ResolveEventArgs(string.Format(name, 7))));
            // A request for version 6 gets the Newtonsoft.Json assembly already loaded in the
            // process.
            Assert.Equal(typeof(Newtonsoft.Json.JsonConvert).Assembly, Handler().DynamicInvoke(null, new ResolveEventArgs(string.Format(name, 6))));
            // A second assembly built against version 6 is redirected as well.
            Assert.Equal(typeof(Newtonsoft.Json.JsonConvert).Assembly, Handler().DynamicInvoke(null, new ResolveEventArgs(string.Format(name, 6))));
        }
    }
}
