// Stand-in for the maker's desktop telemetry client: each event goes as JSON in a POST to
// http://<server name>/<event name>, and error reports go to standard error in place of the
// crash-report service.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using ZenleZa.WebServices.Client.Telemetry.Desktop;

namespace ZenleZa.WebServices.Client.Telemetry
{
    public interface ITelemetryClient
    {
        void SendNavigationEvent(NavigationEventInputData inputData);
        void SendApplicationContinuationEvent(ApplicationContinuationInputData inputData);
        void SendUserActivityEvent(UserActivityInputData inputData);
        void SendServerRequestSentEvent(ServerRequestSentInputData inputData);
        void SendSimpleLogEvent(SimpleLogEventInputData inputData);
        /// <summary>
        /// Returns whether the record was sent; never throws.
        /// </summary>
        bool SendBic(string name, IReadOnlyDictionary<string, object> properties, string module, string area);
    }
}

namespace ZenleZa.WebServices.Client.Telemetry.Desktop
{
    public interface ITelemetryClientFactory
    {
        ITelemetryClient CreateTelemetryClient(string serverName);
    }

    public class TelemetryClientFactory : ITelemetryClientFactory
    {
        public ITelemetryClient CreateTelemetryClient(string serverName)
        {
            return new DesktopTelemetryClient(serverName);
        }
    }

    internal class DesktopTelemetryClient : ITelemetryClient
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly string serverName;

        public DesktopTelemetryClient(string serverName)
        {
            this.serverName = serverName;
        }

        public void SendNavigationEvent(NavigationEventInputData inputData) => Post("NavigationEvent", inputData);
        public void SendApplicationContinuationEvent(ApplicationContinuationInputData inputData) => Post("ApplicationContinuationEvent", inputData);
        public void SendUserActivityEvent(UserActivityInputData inputData) => Post("UserActivityEvent", inputData);
        public void SendServerRequestSentEvent(ServerRequestSentInputData inputData) => Post("ServerRequestSentEvent", inputData);
        public void SendSimpleLogEvent(SimpleLogEventInputData inputData) => Post("SimpleLogEvent", inputData);

        public bool SendBic(string name, IReadOnlyDictionary<string, object> properties, string module, string area)
        {
            try
            {
                Post("Bic", new { Name = name, Module = module, Area = area, Properties = properties });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void Post(string eventName, object inputData)
        {
            var body = new StringContent(JsonConvert.SerializeObject(inputData), Encoding.UTF8, "application/json");
            Http.PostAsync($"http://{serverName}/{eventName}", body).GetAwaiter().GetResult().EnsureSuccessStatusCode();
        }
    }

    public class ContextItem
    {
        public ContextItem(string type, string name)
        {
            Type = type;
            Name = name;
        }

        public ContextItem(string type, string name, int id) : this(type, name)
        {
            Id = id;
        }

        public string Type { get; }
        public string Name { get; }
        public int? Id { get; }
    }

    public class NavigationEventInputData
    {
        public string InstanceId { get; set; }
        public int ScreenId { get; set; }
        public string ScreenName { get; set; }
        public string Url { get; set; }
        public int? RecordId { get; set; }
        public Collection<ContextItem> Context { get; set; }
    }

    public class ApplicationContinuationInputData
    {
        public string InstanceId { get; set; }
        public Guid ToolId { get; set; }
        public string ToolName { get; set; }
        public string ToolData { get; set; }
    }

    public class UserActivityInputData
    {
        public string InstanceId { get; set; }
        public string ActivityKey { get; set; }
        public string ActivityTypeName { get; set; }
        public bool IsActiveWindow { get; set; }
    }

    public class ServerRequestSentInputData
    {
        public string InstanceId { get; set; }
        public bool BusinessEventOccurred { get; set; }
        public int EntityId { get; set; }
        public Collection<ContextItem> NavigationEntities { get; set; }
        public string RequestName { get; set; }
        public string RequestParameters { get; set; }
        public string RequestPath { get; set; }
        public string RequestTag { get; set; }
        public DateTime RequestTime { get; set; }
        public int ServerActionsCount { get; set; }
    }

    public class SimpleLogEventInputData
    {
        public SimpleLogEventInputData(string logKey)
        {
            if (string.IsNullOrEmpty(logKey))
                throw new ArgumentException("The log key is empty.", nameof(logKey));
            LogKey = logKey;
        }

        public string InstanceId { get; set; }
        public string LogKey { get; }
    }

    public static class BrErrorLogger
    {
        public static string GetAssemblyVersion(Assembly assembly)
        {
            return assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// Writes the report as one line to standard error.
        /// </summary>
        public static void SendError(string version, string sourceKey, string stackTrace, string message)
        {
            var report = $"{DateTime.Now:s} {sourceKey} {version}: {message} {stackTrace}".TrimEnd();
            Console.Error.WriteLine(report.Replace("\r", "").Replace('\n', ' '));
        }
    }
}
