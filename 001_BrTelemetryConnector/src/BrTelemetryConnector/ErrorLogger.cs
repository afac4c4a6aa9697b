/*
 * Reports an exception's type and message, tagged with this assembly's version and the caller's
 * source key, through BrErrorLogger. Any failure of the report itself is swallowed, so logging
 * never reaches the caller as an exception.
 */
using System;
using System.Net.Http;
using ZenleZa.WebServices.Client.Telemetry.Desktop;
using System.Reflection;
using ZenleZa.WebServices.Client.Telemetry;

namespace BrTelemetryConnector
{
    public class ErrorLogger
    {
        public static void SendCrashReport(string sourceKey, Exception e)
        {
            try
            {
                string version = BrErrorLogger.GetAssemblyVersion(Assembly.GetExecutingAssembly());
                BrErrorLogger.SendError(version, sourceKey, "", $"{e.GetType()} - {e.Message}");
            }
            catch
            {
                // nasze logowanie nie powinno nigdy wysadzić programu
            }
        }
    }
}
