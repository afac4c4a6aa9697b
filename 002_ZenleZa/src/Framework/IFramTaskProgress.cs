using System.Runtime.InteropServices;

namespace Framework
{
    /// <summary>
    /// COM interface implemented by the host; members must keep this order because the vtable is
    /// laid out by declaration.
    /// </summary>
    [ComImport]
    [Guid("9D3CD5A4-8B04-4C99-B8B2-AE972DB14542")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFramTaskProgress
    {
        int ErrorCode { get; set; }

        string Error
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string Status { [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        bool IsCancelRequested { get; }
    }

    [ComImport]
    [Guid("87225C25-3F12-4AD0-A8B7-F785E6A36A64")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFramTaskProgressSource
    {
        IFramTaskProgress Progress { [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// COM interface of the action a task runs when the application closes; the library only
    /// passes it on.
    /// </summary>
    [ComImport]
    [Guid("F2D2283D-EAF8-4847-8797-CBB6122E969F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFramTaskActionOnAppClose
    {
    }
}
