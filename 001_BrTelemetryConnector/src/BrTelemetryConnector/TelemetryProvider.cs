/*
 * Holds the process-wide telemetry state: the init data from the COM host and a telemetry client
 * created from that data's server name. GetInstance(initData) creates the single instance lazily,
 * and the parameterless overload returns it, or null before that. Each Send method maps an interop
 * struct onto the client's input type, sets InstanceId from strDatabaseRegistrationId, sends it
 * and returns 0. Any exception, whether thrown while mapping or while sending, is reported through
 * ErrorLogger and turned into -1.
 */
using Framework;
using ZenleZa.WebServices.Client.Telemetry.Desktop;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using GEO_GenerowanieEvents;
using ITelemetryClient = ZenleZa.WebServices.Client.Telemetry.ITelemetryClient;

namespace BrTelemetryConnector
{
    public class TelemetryProvider
    {
        /// <summary>
        /// Tags every crash report sent from this class.
        /// </summary>
        private const string SourceKey = "ClientBrTelemetryConnector";

        /// <summary>
        /// Held as a struct value taken at construction, so later changes the host makes to its own
        /// copy are not seen here.
        /// </summary>
        public STelemetryInitData TelemetryInitData { get; }

        private TelemetryProvider(STelemetryInitData telemetryInitData)
        {
            TelemetryInitData = telemetryInitData;
            ITelemetryClientFactory factory = new TelemetryClientFactory();
            // Of the connection data, only strServerName is used to create the client.
            TelemetryClient = factory.CreateTelemetryClient(TelemetryInitData.dbConnData.strServerName);
        }

        /// <summary>
        /// Set by the first GetInstance(initData) call and never reset.
        /// </summary>
        private static TelemetryProvider _instance;

        public static TelemetryProvider GetInstance(STelemetryInitData initData)
        {
            // The ?? keeps an existing instance, so the initData of any later call is ignored.
            return _instance = _instance ?? new TelemetryProvider(initData);
        }

        public static TelemetryProvider GetInstance()
        {
            return _instance;
        }

        public ITelemetryClient TelemetryClient { get; }

        public int SendNavigationEvent(SNavigationEvent navigationEvent)
        {
            try
            {
                var inputData = new NavigationEventInputData
                {
                    InstanceId = TelemetryInitData.strDatabaseRegistrationId,
                    ScreenId = navigationEvent.lScreenId,
                    ScreenName = navigationEvent.strScreenName,
                    Url = navigationEvent.strUrl,
                };

                // RecordId is set only for Podmiot and Towar contexts and otherwise keeps its
                // default.
                if (navigationEvent.ctNavigationType == ContextType.ctPodmiot
                        || navigationEvent.ctNavigationType == ContextType.ctTowar)
                {
                    inputData.RecordId = navigationEvent.lEntityId;
                }

                switch (navigationEvent.ctNavigationType)
                {
                    // Only Ewidencja navigation keeps each context item's id; every other type
                    // sends name and type alone. A null arrContextItems makes Select throw, which
                    // ends in -1.
                    case ContextType.ctEwidencja:
                        var arrWithTypeEwidencja = navigationEvent.arrContextItems
                               .Select(x => new ContextItem(
                                   x.contextType.ToString(),
                                   x.name,
                                   x.id))
                               .ToList();
                        inputData.Context = new Collection<ContextItem>(arrWithTypeEwidencja);
                        break;
                    default:
                        var arrContextItems = navigationEvent.arrContextItems
                                .Select(x => new ContextItem(
                                    x.contextType.ToString(),
                                    x.name))
                                .ToList();
                        inputData.Context = new Collection<ContextItem>(arrContextItems);
                        break;
                }

                // The client's result is not checked; only an exception turns into -1.
                TelemetryClient.SendNavigationEvent(inputData);
            }
            catch (Exception e)
            {
                ErrorLogger.SendCrashReport(SourceKey, e);
                return -1;
            }
            return 0;
        }

        public int SendApplicationContinuation(SApplicationContinuationEvent applicationContinuation)
        {
            try
            {
                // new Guid throws on a null or malformed guidToolId string, and the catch below
                // turns that into -1.
                var inputData = new ApplicationContinuationInputData
                {
                    InstanceId = TelemetryInitData.strDatabaseRegistrationId,
                    ToolId = new Guid(applicationContinuation.guidToolId),
                    ToolName = applicationContinuation.strToolName,
                    ToolData = applicationContinuation.strToolData
                };

                TelemetryClient.SendApplicationContinuationEvent(inputData);
            }
            catch (Exception e)
            {
                ErrorLogger.SendCrashReport(SourceKey, e);
                return -1;
            }
            return 0;
        }

        public int SendUserActivity(SUserActivityEvent userActivity)
        {
            try
            {
                // The host's integer flag counts as true when it is nonzero, for example 1 or -1.
                var inputData = new UserActivityInputData
                {
                    InstanceId = TelemetryInitData.strDatabaseRegistrationId,
                    ActivityKey = userActivity.strActivityKey,
                    ActivityTypeName = userActivity.strActivityType,
                    IsActiveWindow = userActivity.bIsActiveWindow != 0
                };

                TelemetryClient.SendUserActivityEvent(inputData);
            }
            catch (Exception e)
            {
                ErrorLogger.SendCrashReport(SourceKey, e);
                return -1;
            }
            return 0;
        }

        public int SendServerRequestSent(SServerRequestSent serverRequestSent)
        {
            try
            {
                // Navigation entities always keep their id here, unlike the non-Ewidencja
                // navigation context.
                var arrNavigationEntities = serverRequestSent.arrNavigationEntities
                                                    .Select(x => new ContextItem(
                                                        x.contextType.ToString(),
                                                        x.name,
                                                        x.id))
                                                     .ToList();

                // bBusinessEventOccured is read as true when nonzero; RequestTime and the counts
                // pass through unchanged.
                var inputData = new ServerRequestSentInputData
                {
                    BusinessEventOccurred = serverRequestSent.bBusinessEventOccured != 0,
                    EntityId = serverRequestSent.lEntityId,
                    InstanceId = TelemetryInitData.strDatabaseRegistrationId,
                    NavigationEntities = new Collection<ContextItem>(arrNavigationEntities),
                    RequestName = serverRequestSent.strRequestName,
                    RequestParameters = serverRequestSent.strRequestParameters,
                    RequestPath = serverRequestSent.strRequestPath,
                    RequestTag = serverRequestSent.strRequestTag,
                    RequestTime = serverRequestSent.dtRequestTime,
                    ServerActionsCount = serverRequestSent.lServerActionsCount
                };

                TelemetryClient.SendServerRequestSentEvent(inputData);
            }
            catch (Exception e)
            {
                ErrorLogger.SendCrashReport(SourceKey, e);
                return -1;
            }
            return 0;
        }

        public int SendSimpleLogEvent(string logKey)
        {
            try
            {
                // The log key goes to the constructor, and InstanceId is set right after from the
                // init data.
                var inputData = new SimpleLogEventInputData(logKey)
                {
                    InstanceId = TelemetryInitData.strDatabaseRegistrationId
                };

                TelemetryClient.SendSimpleLogEvent(inputData);
            }
            catch (Exception e)
            {
                ErrorLogger.SendCrashReport(SourceKey, e);
                return -1;
            }
            return 0;
        }
    }
}
