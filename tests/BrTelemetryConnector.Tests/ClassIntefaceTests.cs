/*
 * Exercises ClassInteface against the shared TelemetryServer listener. Each test fills one host
 * struct, calls the matching Send method, checks the 0 return code, then waits for the JSON body
 * posted to that event's path. All tests in the collection share one queue of received requests,
 * so each match uses a field value unique to that test. The constructor initialises the provider
 * for each test instance before any Send call. The failure test captures Console.Error so it can
 * count the crash report lines.
 */
using System;
using System.IO;
using System.Linq;
using Framework;
using GEO_GenerowanieEvents;
using Xunit;

namespace BrTelemetryConnector.Tests
{
    /// <summary>
    /// Shares one TelemetryServer with the other telemetry test class. The assembly turns off
    /// parallel test runs, so the fixed port and the provider returned by
    /// TelemetryProvider.GetInstance are never used by two tests at once.
    /// </summary>
    [Collection("telemetry")]
    public class ClassIntefaceTests
    {
        private readonly TelemetryServer server;
        private readonly ClassInteface provider = new ClassInteface();

        public ClassIntefaceTests(TelemetryServer server)
        {
            this.server = server;
            var initData = TelemetryServer.InitData(Guid.NewGuid().ToString());
            // Points the database connection at the host and port the test listener uses, before
            // the provider is initialised.
            initData.dbConnData.strServerName = "localhost:5080";
            provider.InitializeTelemetry(ref initData);
        }

        /// <summary>
        /// Builds one ctTowar context item with id 9. The navigation test shows that this id is
        /// sent for a register navigation and dropped for an entity navigation.
        /// </summary>
        private static SContextItem[] Items(string name) => new[] { new SContextItem { contextType = ContextType.ctTowar, name = name, id = 9 } };

        [Fact]
        public void InitializeTelemetryPassesTheLevelThroughAndKeepsTheFirstProvider()
        {
            var initData = TelemetryServer.InitData(Guid.NewGuid().ToString());
            // An out-of-range level is not rejected: the ref struct comes back holding the same
            // value.
            initData.telemetryLevelUserConsent = (TelemetryLevel)7;
            initData.strDatabaseRegistrationId = "inna";
            provider.InitializeTelemetry(ref initData);

            Assert.Equal((TelemetryLevel)7, initData.telemetryLevelUserConsent);
            // GetInstance with new init data returns the existing instance. Its init data still
            // holds the registration id from the first initialisation, not the "inna" set above,
            // so a later InitializeTelemetry does not replace the provider.
            Assert.Same(TelemetryProvider.GetInstance(), TelemetryProvider.GetInstance(initData));
            Assert.Equal("rejestracja", TelemetryProvider.GetInstance().TelemetryInitData.strDatabaseRegistrationId);
            Assert.NotNull(TelemetryProvider.GetInstance().TelemetryClient);
        }

        [Fact]
        public void NavigationCarriesTheRecordIdForEntitiesAndContextIdsForRegisters()
        {
            // The entity case (ctPodmiot) and the register case (ctEwidencja) carry the same kind
            // of context item, so the two posts differ only by the navigation type.
            var entity = new SNavigationEvent { lScreenId = 11, strScreenName = "Kontrahenci", strUrl = "app://kontrahenci", ctNavigationType = ContextType.ctPodmiot, lEntityId = 5, arrContextItems = Items("Towary") };
            var register = new SNavigationEvent { strScreenName = "Faktury", ctNavigationType = ContextType.ctEwidencja, lEntityId = 6, arrContextItems = Items("Magazyn") };

            Assert.Equal(0, provider.SendNavigationEvent(ref entity));
            Assert.Equal(0, provider.SendNavigationEvent(ref register));

            // Matched by screen name, because other navigation posts from earlier tests stay in
            // the shared queue.
            var sent = server.WaitFor("/NavigationEvent", b => (string)b["ScreenName"] == "Kontrahenci");
            Assert.Equal("rejestracja", (string)sent["InstanceId"]);
            Assert.Equal(11, (int)sent["ScreenId"]);
            Assert.Equal("app://kontrahenci", (string)sent["Url"]);
            // For an entity, lEntityId is sent as RecordId and the context item's id becomes null.
            // The register case below is the reverse: RecordId is null and the context id is 9.
            Assert.Equal(5, (int?)sent["RecordId"]);
            Assert.Equal("ctTowar", (string)sent["Context"][0]["Type"]);
            Assert.Equal("Towary", (string)sent["Context"][0]["Name"]);
            Assert.Null((int?)sent["Context"][0]["Id"]);

            sent = server.WaitFor("/NavigationEvent", b => (string)b["ScreenName"] == "Faktury");
            Assert.Null((int?)sent["RecordId"]);
            Assert.Equal(9, (int?)sent["Context"][0]["Id"]);
        }

        [Fact]
        public void ApplicationContinuationSendsTheTool()
        {
            var toolId = Guid.NewGuid();
            // The guid is given as a braced string and read back on the server as a Guid. The
            // failure test shows that a string which is not a guid ends in a FormatException.
            var ev = new SApplicationContinuationEvent { guidToolId = toolId.ToString("B"), strToolName = "Kreator", strToolData = "dane" };

            Assert.Equal(0, provider.SendApplicationContinuation(ref ev));

            var sent = server.WaitFor("/ApplicationContinuationEvent", b => (Guid)b["ToolId"] == toolId);
            Assert.Equal("Kreator", (string)sent["ToolName"]);
            Assert.Equal("dane", (string)sent["ToolData"]);
        }

        [Fact]
        public void UserActivitySendsTheKeyTypeAndWindowFlag()
        {
            // The integer flag 1 arrives in the JSON as the boolean true.
            var ev = new SUserActivityEvent { strActivityKey = "Zapis", strActivityType = "Klik", bIsActiveWindow = 1 };

            Assert.Equal(0, provider.SendUserActivity(ref ev));

            var sent = server.WaitFor("/UserActivityEvent", b => (string)b["ActivityKey"] == "Zapis");
            Assert.Equal("Klik", (string)sent["ActivityTypeName"]);
            Assert.True((bool)sent["IsActiveWindow"]);
        }

        [Fact]
        public void ServerRequestSentCarriesTheRequestAndEntitiesWithIds()
        {
            var ev = new SServerRequestSent
            {
                arrNavigationEntities = Items("Dokument"), bBusinessEventOccured = 1, lEntityId = 4, strRequestName = "Pobierz", strRequestParameters = "a=1",
                strRequestPath = "/api/dokumenty", strRequestTag = "t", dtRequestTime = new DateTime(2026, 1, 2, 3, 4, 5), lServerActionsCount = 2
            };

            Assert.Equal(0, provider.SendServerRequestSent(ref ev));

            var sent = server.WaitFor("/ServerRequestSentEvent", b => (string)b["RequestName"] == "Pobierz");
            // The integer bBusinessEventOccured is sent as a boolean under the key spelled
            // BusinessEventOccurred.
            Assert.True((bool)sent["BusinessEventOccurred"]);
            Assert.Equal(4, (int)sent["EntityId"]);
            Assert.Equal("/api/dokumenty", (string)sent["RequestPath"]);
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), (DateTime)sent["RequestTime"]);
            Assert.Equal(2, (int)sent["ServerActionsCount"]);
            Assert.Equal(9, (int?)sent["NavigationEntities"][0]["Id"]);
        }

        [Fact]
        public void SimpleLogSendsTheKey()
        {
            Assert.Equal(0, provider.SendSimpleLogEvent("Uruchomienie"));

            Assert.Equal("rejestracja", (string)server.WaitFor("/SimpleLogEvent", b => (string)b["LogKey"] == "Uruchomienie")["InstanceId"]);
        }

        [Fact]
        public void BicRecordSendsItsPropertiesAsADictionary()
        {
            var record = new STelemetryRecordData
            {
                strRecordName = "Konfiguracja", strModule = "Kadry", strArea = "Parametry",
                arrProperties = new[] { new STelemetryProperty { strName = "Liczba", vtValue = 12 }, new STelemetryProperty { strName = "Nazwa", vtValue = "x" } }
            };

            Assert.Equal(0, provider.SendBICRecord(ref record));

            var sent = server.WaitFor("/Bic", b => (string)b["Name"] == "Konfiguracja");
            Assert.Equal("Kadry", (string)sent["Module"]);
            Assert.Equal("Parametry", (string)sent["Area"]);
            // Properties are sent as one JSON object keyed by property name, with each value
            // keeping its JSON type.
            Assert.Equal(12, (int)sent["Properties"]["Liczba"]);
            Assert.Equal("x", (string)sent["Properties"]["Nazwa"]);

            // A duplicate property name makes SendBICRecord throw ArgumentException to the caller
            // instead of returning -1.
            record.arrProperties[1].strName = "Liczba";
            Assert.Throws<ArgumentException>(() => provider.SendBICRecord(ref record));
        }

        [Fact]
        public void FailuresReturnMinusOneAfterACrashReport()
        {
            // Each struct lacks what its send needs: the navigation has no context items, the
            // continuation has an id that is not a guid, and the request has no entities.
            var navigation = new SNavigationEvent { strScreenName = "Pusty" };
            var continuation = new SApplicationContinuationEvent { guidToolId = "nie-guid" };
            var request = new SServerRequestSent { strRequestName = "Pusty" };
            var errors = new StringWriter();
            var standardError = Console.Error;
            // Crash reports go to Console.Error, one line each, so the stream is swapped for a
            // writer and restored in finally.
            Console.SetError(errors);
            try
            {
                Assert.Equal(-1, provider.SendNavigationEvent(ref navigation));
                Assert.Equal(-1, provider.SendApplicationContinuation(ref continuation));
                Assert.Equal(-1, provider.SendServerRequestSent(ref request));
                Assert.Equal(-1, provider.SendSimpleLogEvent(""));
                ErrorLogger.SendCrashReport("Test", null);
            }
            finally
            {
                Console.SetError(standardError);
            }

            // Five calls produce four lines. The direct report with a null exception adds no line,
            // so indexes 0, 1 and 3 line up with the navigation, continuation and simple-log
            // failures.
            var reports = errors.ToString().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(4, reports.Length);
            Assert.All(reports, r => Assert.Contains("ClientBrTelemetryConnector", r));
            Assert.Contains("System.ArgumentNullException - ", reports[0]);
            Assert.Contains("System.FormatException - ", reports[1]);
            Assert.Contains("System.ArgumentException - ", reports[3]);
        }
    }
}
