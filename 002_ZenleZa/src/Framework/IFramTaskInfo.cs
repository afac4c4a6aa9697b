/*
 * COM interface to a task's identity, running state, VARIANT result, progress and close action,
 * with Cancel, Wait and Clear. The order in which members are declared fixes its vtable layout.
 */
using System.Runtime.InteropServices;

namespace Framework
{
    [ComImport]
    [Guid("5877C852-8227-4449-89C4-1BC306AE29A4")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFramTaskInfo
    {
        FramTaskId Id { get; }
        int InstanceId { get; }
        bool IsRunning { get; }
        object Result { [return: MarshalAs(UnmanagedType.Struct)] get; }
        bool IsCancelRequested { get; }
        IFramTaskProgress Progress { [return: MarshalAs(UnmanagedType.Interface)] get; }
        FramTaskCloseAction CloseAction { get; set; }

        void Cancel();
        void Wait();
        void Clear();
    }
}
