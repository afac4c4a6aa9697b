/*
 * COM view of one endpoint's settings: which endpoint it is, its selectable environment type, and
 * its URL, returned as a BSTR.
 */
using System.Runtime.InteropServices;

namespace Framework
{
    [ComImport]
    [Guid("615C708B-3976-4BA7-AB68-5F6F7E5F3E62")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFramEndpointConfig
    {
        FramEndpoint Endpoint { get; }
        FramEndpointType EndpointType { get; set; }

        string Url { [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
