using System.Runtime.InteropServices;

namespace Framework
{
    /// <summary>
    /// COM interface implemented by the host; the library only writes lines through it.
    /// </summary>
    [ComImport]
    [Guid("7B919138-8C20-458E-B100-E589566AA083")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFramLogger
    {
        void WriteLog(FramLogLevel level, [MarshalAs(UnmanagedType.BStr)] string message);
    }
}
