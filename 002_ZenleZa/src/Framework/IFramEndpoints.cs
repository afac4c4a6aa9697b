/*
 * Imported IUnknown-based COM interface that returns the configuration for one FramEndpoint.
 */
using System.Runtime.InteropServices;

namespace Framework
{
    [ComImport]
    [Guid("8800D96F-6517-4C62-9805-BDAB5145835F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFramEndpoints
    {
        IFramEndpointConfig GetConfig(FramEndpoint endpoint);
    }
}
