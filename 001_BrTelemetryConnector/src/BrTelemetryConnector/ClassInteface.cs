/*
 * Exposes the telemetry connector to COM hosts under a fixed ProgId and GUID, with iTelemetry as
 * its only dispatch interface. The host must call InitializeTelemetry first, because that call
 * creates the shared TelemetryProvider. Every Send method reaches that provider through the
 * parameterless GetInstance, which returns null until then, so an earlier call throws to the host.
 * Most sends pass the marshalled struct to the provider, which returns 0 or -1. SendBICRecord
 * instead turns its property array into a dictionary and calls the client's SendBic itself.
 */
using Microsoft.Extensions.Http;
using ZenleZa.WebServices.Client.Telemetry.Desktop;
using System;
using System.Collections.Generic;
using Framework;
using System.Runtime.InteropServices;
using GEO_GenerowanieEvents;
using ZenleZa.WebServices.Client.Telemetry;

namespace BrTelemetryConnector
{
    [ProgId("BrTelemetryConnector.TelemetryProvider")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("7F667E5C-8A5A-4451-8D87-827AD230A355")]
    [ComDefaultInterface(typeof(iTelemetry))]
    [ComVisible(true)]
    public class ClassInteface : iTelemetry
    {
        /// <summary>
        /// Each of the three known levels maps to itself, and any other value falls through
        /// unchanged, so the result always equals the input.
        /// </summary>
        private Framework.TelemetryLevel ConversionTelemetryLevel(Framework.TelemetryLevel telemetryLevelUserConsent)
        {
            if (telemetryLevelUserConsent == Framework.TelemetryLevel.teleLicence)
                return Framework.TelemetryLevel.teleLicence;
            if (telemetryLevelUserConsent == Framework.TelemetryLevel.teleAnonymousTelemetry)
                return Framework.TelemetryLevel.teleAnonymousTelemetry;
            if (telemetryLevelUserConsent == Framework.TelemetryLevel.teleNonAnonymousTelemetry)
                return Framework.TelemetryLevel.teleNonAnonymousTelemetry;

            return telemetryLevelUserConsent;
        }

        public void InitializeTelemetry(ref STelemetryInitData telemetryInitData)
        {
            // The level is stored back into the ref struct before the struct is handed on, so the
            // provider sees the converted value.
            telemetryInitData.telemetryLevelUserConsent = ConversionTelemetryLevel(telemetryInitData.telemetryLevelUserConsent);

            // Only the first call builds the provider. Later calls, even with different init data,
            // keep the existing instance and its client.
            TelemetryProvider.GetInstance(telemetryInitData);
        }

        /// <summary>
        /// Metoda umozliwiaajaca zapisanie rekordu na temat konfiguracji podmiotu.
        /// </summary>
        /// <param name="stelemetryData"></param>
        /// <returns></returns>
        public int SendBICRecord(ref STelemetryRecordData stelemetryData)
        {
            // Unlike the other sends this one has no try/catch, so a missing instance or a null
            // array throws to the host; a send the client reports as failed returns -1.
            var sendNoThrow = TelemetryProvider.GetInstance().TelemetryClient.SendBic(stelemetryData.strRecordName,
                                                                 ConversionData(stelemetryData.arrProperties),
                                                                 stelemetryData.strModule,
                                                                 stelemetryData.strArea);

            return sendNoThrow ? 0 : -1;
        }

        /// <summary>
        /// Builds a name-to-value dictionary from the property array. An empty array gives an empty
        /// dictionary. Dictionary.Add throws on a duplicate or null name, and that exception
        /// reaches the host through SendBICRecord.
        /// </summary>
        private IReadOnlyDictionary<string, object> ConversionData(STelemetryProperty[] arrProperties)
        {
            var properties = new Dictionary<string, object>();

            // For this one-dimensional array, GetLength(0) is the same as Length.
            for (var i = 0; i < arrProperties.GetLength(0); i++)
            {
                properties.Add(arrProperties[i].strName,
                               arrProperties[i].vtValue);
            }
            return properties;
        }

        /// <summary>
        /// The provider catches its own exceptions and returns 0 or -1. Only a missing instance
        /// makes this call throw.
        /// </summary>
        public int SendNavigationEvent(ref SNavigationEvent ev)
        {
            return TelemetryProvider.GetInstance()
                                    .SendNavigationEvent(ev);
        }

        public int SendApplicationContinuation(ref SApplicationContinuationEvent ev)
        {
            return TelemetryProvider.GetInstance()
                               .SendApplicationContinuation(ev);
        }

        public int SendUserActivity(ref SUserActivityEvent ev)
        {
            return TelemetryProvider.GetInstance()
                                    .SendUserActivity(ev);
        }

        public int SendServerRequestSent(ref SServerRequestSent ev)
        {
            return TelemetryProvider.GetInstance()
                                    .SendServerRequestSent(ev);
        }

        public int SendSimpleLogEvent(string logKey)
        {
            return TelemetryProvider.GetInstance()
                                    .SendSimpleLogEvent(logKey);
        }
    }
}
