/*
 * Imported IUnknown-based COM interface that returns a bool setting for one FeatureFlag.
 */
using System.Runtime.InteropServices;

namespace Framework
{
    [ComImport]
    [Guid("C638C035-6519-41AA-A2BA-8F93C782F2C5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFeatureFlags
    {
        bool GetConfig(FeatureFlag featureFlag);
    }
}
