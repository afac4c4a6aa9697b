/*
 * Severity levels for logging, exposed to COM and ordered from debug upward.
 */
using System.Runtime.InteropServices;

namespace Framework
{
    [Guid("E3832FCE-AB25-4AD0-A2C2-C9B68E1E2833")]
    public enum FramLogLevel
    {
        fllDebug,
        fllInfo,
        fllWarning,
        fllError
    }
}
