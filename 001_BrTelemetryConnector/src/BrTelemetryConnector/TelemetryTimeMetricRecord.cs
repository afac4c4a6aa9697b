/*
 * A plain data record for one query's timing: its text, average execution time and execution
 * count, typed Infrastructure unless set otherwise.
 */
using System;
using ZenleZa.WebServices.Client.Telemetry;

namespace BrTelemetryConnector
{
    public class TelemetryTimeMetricRecord
    {
        public string Query { get; set; }
        public decimal AverageExecutionTime { get; set; }
        public int ExecutionCount { get; set; }
        public RecordType Type { get; set; } = RecordType.Infrastructure;
    }
}
