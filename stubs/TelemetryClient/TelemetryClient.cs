// Stand-in for the maker's telemetry client library: the session client, its configuration and
// the manager it reads. It sends JSON over HTTP to the manager's custom telemetry service.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ZenleZa.WebServices.Client.Telemetry.Models;

namespace ZenleZa.WebServices.Client.Telemetry
{
    public enum RecordType
    {
        Undefined,
        Infrastructure,
        Business
    }

    public class TelemetryRecord
    {
        public string RecordName { get; set; }
        public string Module { get; set; }
        public string Area { get; set; }
        public DateTime Timestamp { get; set; }
        public RecordType Type { get; set; }
        public Dictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        public void AddProperty(KeyValuePair property)
        {
            Properties[property.Key] = property.Value;
        }
    }

    /// <summary>
    /// What the client reads from the host program.
    /// </summary>
    public interface ITelemetryManager
    {
        string ConnectionString { get; }
        string CustomTelemetryService { get; }
        ProductId ProductId { get; }
        string ProductName { get; }
        Version ProductVersion { get; }
        string ProductVersionName { get; }
        string LicenceId { get; }
        LicensingType LicensingType { get; }
        bool IsDemo { get; }
        string PrimaryScreenResolution { get; }
        int? ScreenScaling { get; }
        string UserId { get; }
        string DatabaseGuid { get; }
        string LicenceDatabaseGuid { get; }
        string OrganizationUnitDatabaseGuid { get; }
        ZenlezaAccountInfo ZenlezaAccountInfo { get; }
        IEnumerable<ActiveProductInfo> GetActiveProducts();
        string ProvideTelemetryUser();
        void OnStartSessionSending(TelemetryRecord startSessionRecord);
        void OnSqlServerInfoSending(TelemetryRecord sqlServerInfoRecord);
        void OnEndSessionSending(TelemetryRecord endSessionRecord);
    }

    public class TelemetryClientConfiguration
    {
        internal readonly ProductFamily ProductFamily;
        internal readonly TelemetryLevel Level;
        internal readonly bool StoreAllRecords;
        internal readonly ITelemetryManager Manager;
        internal readonly string InstanceId;

        /// <summary>
        /// With storeAllRecords, records are kept until Flush instead of being sent at once.
        /// </summary>
        public TelemetryClientConfiguration(ProductFamily productFamily, TelemetryLevel level, bool storeAllRecords, ITelemetryManager manager, string instanceId)
        {
            ProductFamily = productFamily;
            Level = level;
            StoreAllRecords = storeAllRecords;
            Manager = manager;
            InstanceId = instanceId;
        }
    }

    /// <summary>
    /// The identifiers the licensing side knows this machine, database and user by.
    /// </summary>
    public class TelemetryInfo
    {
        public TelemetryInfo(ITelemetryManager manager)
        {
            LicenceMachineGuid = GuidOf(Environment.MachineName);
            LicenceDatabaseId = manager.LicenceDatabaseGuid ?? manager.DatabaseGuid;
            LicenceTelemetryUserId = GuidOf(LicenceDatabaseId + "/" + manager.UserId);
        }

        public string LicenceMachineGuid { get; }
        public string LicenceDatabaseId { get; }
        public string LicenceTelemetryUserId { get; }

        private static string GuidOf(string text)
        {
            using (var md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).ToString();
        }
    }

    /// <summary>
    /// One telemetry session. Every payload carries the session id, product family and level.
    /// </summary>
    public class TelemetryClient
    {
        private const string ProductionService = "https://telemetry.vendor.example/";

        private readonly IHttpClientFactory httpClientFactory;
        private readonly TelemetryClientConfiguration configuration;
        private readonly List<TelemetryRecord> queue = new List<TelemetryRecord>();
        private readonly Guid sessionId = Guid.NewGuid();

        public TelemetryClient(IHttpClientFactory httpClientFactory, TelemetryClientConfiguration configuration)
        {
            this.httpClientFactory = httpClientFactory;
            this.configuration = configuration;
        }

        private ITelemetryManager Manager => configuration.Manager;

        public void StartSession()
        {
            var record = NewRecord("SessionStart", RecordType.Infrastructure);
            record.AddProperty(new KeyValuePair("ProductId", (int)Manager.ProductId));
            record.AddProperty(new KeyValuePair("ProductName", Manager.ProductName));
            record.AddProperty(new KeyValuePair("ProductVersion", Manager.ProductVersion.ToString()));
            record.AddProperty(new KeyValuePair("ProductVersionName", Manager.ProductVersionName));
            record.AddProperty(new KeyValuePair("LicenceId", Manager.LicenceId));
            record.AddProperty(new KeyValuePair("LicensingType", Manager.LicensingType));
            record.AddProperty(new KeyValuePair("IsDemo", Manager.IsDemo));
            record.AddProperty(new KeyValuePair("ScreenResolution", Manager.PrimaryScreenResolution));
            record.AddProperty(new KeyValuePair("ScreenScaling", Manager.ScreenScaling));
            record.AddProperty(new KeyValuePair("UserId", Manager.UserId));
            record.AddProperty(new KeyValuePair("DatabaseGuid", Manager.DatabaseGuid));
            record.AddProperty(new KeyValuePair("OrganizationUnitDatabaseGuid", Manager.OrganizationUnitDatabaseGuid));
            record.AddProperty(new KeyValuePair("AccountStatus", Manager.ZenlezaAccountInfo?.ConnectionStatus));
            record.AddProperty(new KeyValuePair("AccountId", Manager.ZenlezaAccountInfo?.ZenlezaAccountId));
            record.AddProperty(new KeyValuePair("ActiveProducts", Manager.GetActiveProducts().Select(p => new
            {
                p.ProductName,
                p.LicenceState,
                p.LicenceValidTo,
                p.HasActiveSubscription,
                p.LoggedUsersCount,
                p.LicenceUnitLimit,
                p.AccountingOfficeClientLimit,
                Properties = (configuration.Level == TelemetryLevel.NonAnonymousTelemetry ? p.NonAnonymousProperties : p.AnonymousProperties)
                    .ToDictionary(kv => kv.Key, kv => kv.Value)
            }).ToList()));

            Manager.OnStartSessionSending(record);
            queue.Add(record);
        }

        /// <summary>
        /// Sends the queued records; a failed request throws and keeps them queued.
        /// </summary>
        public void Flush()
        {
            if (queue.Count == 0)
                return;

            Post(queue.ToArray());
            queue.Clear();
        }

        /// <summary>
        /// Reports the SQL server and database the host works on; the server itself is not
        /// contacted.
        /// </summary>
        public void HandleSQLTelemetry()
        {
            var connection = new SqlConnectionStringBuilder(Manager.ConnectionString);
            var record = NewRecord("SqlServerInfo", RecordType.Infrastructure);
            record.AddProperty(new KeyValuePair("Server", connection.DataSource));
            record.AddProperty(new KeyValuePair("Database", connection.InitialCatalog));
            record.AddProperty(new KeyValuePair("User", Manager.ProvideTelemetryUser()));

            Manager.OnSqlServerInfoSending(record);
            Post(record);
        }

        public void EndSession()
        {
            var record = NewRecord("SessionEnd", RecordType.Infrastructure);
            Manager.OnEndSessionSending(record);
            Post(record);
        }

        public TelemetryRecord CreateTelemetryRecord()
        {
            return NewRecord(null, RecordType.Undefined);
        }

        public void SendTelemetryRecord(TelemetryRecord record)
        {
            if (configuration.StoreAllRecords)
                queue.Add(record);
            else
                Post(record);
        }

        private static TelemetryRecord NewRecord(string name, RecordType type)
        {
            return new TelemetryRecord { RecordName = name, Type = type, Timestamp = DateTime.Now };
        }

        private void Post(params TelemetryRecord[] records)
        {
            var payload = new
            {
                SessionId = sessionId,
                configuration.ProductFamily,
                configuration.Level,
                configuration.InstanceId,
                Records = records
            };
            var body = new StringContent(JsonConvert.SerializeObject(payload, new StringEnumConverter()), Encoding.UTF8, "application/json");
            var service = string.IsNullOrEmpty(Manager.CustomTelemetryService) ? ProductionService : Manager.CustomTelemetryService;

            using (var client = httpClientFactory.CreateClient())
            {
                client.PostAsync(new Uri(new Uri(service), "records"), body).GetAwaiter().GetResult().EnsureSuccessStatusCode();
            }
        }
    }
}
