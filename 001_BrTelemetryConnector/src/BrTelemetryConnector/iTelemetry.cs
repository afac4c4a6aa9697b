/*
 * Declares the dispatch-only COM interface that hosts call and that ClassInteface exposes as its
 * default. Structs are passed by reference and the log key as a BSTR. Each method but
 * InitializeTelemetry returns an int status, 0 on success and -1 on failure in the shown
 * implementation.
 */
using Microsoft.Extensions.Http;
using ZenleZa.WebServices.Client.Telemetry.Desktop;
using System;
using Framework;
using System.Runtime.InteropServices;
using GEO_GenerowanieEvents;
using ZenleZa.WebServices.Client.Telemetry;

namespace BrTelemetryConnector
{
    [Guid("85EC128E-95F3-4E90-9FEC-4E66A7E91531")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface iTelemetry
    {
        int SendBICRecord(ref STelemetryRecordData stelemetryData);
        int SendNavigationEvent(ref SNavigationEvent ev);
        int SendApplicationContinuation(ref SApplicationContinuationEvent ev);
        int SendUserActivity(ref SUserActivityEvent ev);
        int SendServerRequestSent(ref SServerRequestSent ev);
        int SendSimpleLogEvent([MarshalAs(UnmanagedType.BStr)] string logKey);
        void InitializeTelemetry(ref STelemetryInitData telemetryInitData);
    }
}
