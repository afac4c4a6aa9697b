/*
 * Provides the shared fixture for the connector tests: an HttpListener on a fixed local port that
 * keeps the path and JSON body of every request in a queue. It also offers polling lookups over
 * that queue and one filled init data struct. The constructor first writes and loads an endpoints
 * file that selects dev for TelemetryConnector, and then starts the listener thread, which runs
 * until Dispose closes the listener. The queue is never emptied, so each lookup must match on a
 * value unique to the calling test.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Framework;
using Newtonsoft.Json.Linq;
using Xunit;
using ZenleZa.Fram.Framework.Endpoints;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrTelemetryConnector.Tests
{
    /// <summary>
    /// Ties the name "telemetry" to one TelemetryServer. xUnit builds it before the first test of
    /// the collection and disposes it after the last.
    /// </summary>
    [CollectionDefinition("telemetry")]
    public class TelemetryCollection : ICollectionFixture<TelemetryServer>
    {
    }

    /// <summary>
    /// The telemetry service on this machine: every POST to localhost:5080 is kept with its path.
    /// The connector's endpoint is set to dev, which points at it.
    /// </summary>
    public class TelemetryServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Holds path and body pairs in order of arrival. The listener thread only adds to it, and
        /// the lookups only read it.
        /// </summary>
        private readonly ConcurrentQueue<KeyValuePair<string, JObject>> requests = new ConcurrentQueue<KeyValuePair<string, JObject>>();

        public TelemetryServer()
        {
            // A temporary file with a single line, so that only TelemetryConnector is switched to
            // dev.
            var endpointsFile = Path.GetTempFileName();
            File.WriteAllText(endpointsFile, "TelemetryConnector: dev\n");
            new FramEndpointsImpl().LoadDefaults(endpointsFile);

            listener.Prefixes.Add("http://localhost:5080/");
            listener.Start();
            // A background thread, so it does not keep the process alive after the tests finish.
            new Thread(() =>
            {
                try
                {
                    while (listener.IsListening)
                    {
                        var context = listener.GetContext();
                        using (var reader = new StreamReader(context.Request.InputStream))
                            requests.Enqueue(new KeyValuePair<string, JObject>(context.Request.Url.AbsolutePath, JObject.Parse(reader.ReadToEnd())));
                        context.Response.Close();
                    }
                }
                catch (Exception) when (!listener.IsListening)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        public JObject WaitFor(string path, Func<JObject, bool> match)
        {
            // Polls every 50 ms for up to ten seconds and rescans the whole queue each time, so a
            // request that arrived before the call is found at once. When time runs out it throws
            // TimeoutException naming the path.
            for (var deadline = DateTime.Now.AddSeconds(10); DateTime.Now < deadline; Thread.Sleep(50))
            {
                var found = requests.Where(r => r.Key == path).Select(r => r.Value).FirstOrDefault(match);
                if (found != null)
                    return found;
            }
            throw new TimeoutException(path);
        }

        /// <summary>
        /// The record named so of the connector session whose start record carries the database guid.
        /// </summary>
        public JToken SessionRecord(string databaseGuid, string recordName)
        {
            const string path = "/TelemetryConnector/records";
            // Finds the batch whose first record carries the database guid and reads its
            // SessionId. Then it waits for any batch of that session that holds a record with the
            // given name, and returns that record.
            var session = (string)WaitFor(path, b => (string)b["Records"][0]["Properties"]["DatabaseGuid"] == databaseGuid)["SessionId"];
            return WaitFor(path, b => (string)b["SessionId"] == session && b["Records"].Any(r => (string)r["RecordName"] == recordName))
                ["Records"].First(r => (string)r["RecordName"] == recordName);
        }

        public static STelemetryInitData InitData(string databaseGuid)
        {
            // Sets every value the tests read back. strTelemetryUser differs from strUser, so the
            // SQL server record shows which user is sent.
            return new STelemetryInitData
            {
                dbConnData = new SDatabaseConnectionData { strServerName = @"sql01\BIURO", strDatabaseName = "Firma", strUser = "sa", strPassword = "haslo", strTelemetryUser = "telemetria" },
                licenceAndVersionData = new SLicenceAndVersionData { lMaskProgID = 8, strLicenseNumber = "LIC-1", strProductName = "Biuro", strProductVersion = "1.2.3", strProductVersionName = "2026.1", licType = LicensingType.ltAccountingOfficeClient },
                telemetryLevelUserConsent = TelemetryLevel.teleNonAnonymousTelemetry,
                strDatabaseGUID = databaseGuid,
                lPodmiotUserId = 7,
                lPrimaryScreenWidthPixels = 1920,
                lPrimaryScreenHeightPixels = 1080,
                lScreenScaling = 125,
                clientAccountData = new STelemetryClientAccountData { accountState = ClientAccountState.casConnectedWithCompany, lAccountId = 42 },
                strDatabaseRegistrationId = "rejestracja"
            };
        }
    }

    public class TestLogger : IFramLogger
    {
        /// <summary>
        /// Adds to the list are made under a lock on the list itself.
        /// </summary>
        public readonly List<string> Lines = new List<string>();

        public void WriteLog(FramLogLevel level, string message)
        {
            lock (Lines)
                Lines.Add(message);
        }
    }
}
