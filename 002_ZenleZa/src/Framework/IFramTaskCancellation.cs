/*
 * COM interfaces for polling cancellation and for a source that can also request it.
 */
using System.Runtime.InteropServices;

namespace Framework
{
    [ComImport]
    [Guid("55FF9276-F9D2-4ABA-8E4C-B99D93DCB021")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFramTaskCancellation
    {
        bool IsCancelRequested { get; }
    }

    [ComImport]
    [Guid("D8E09B42-55A7-4864-AE1F-CE5A4C02E6D1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFramTaskCancellationSource : IFramTaskCancellation
    {
        /// <summary>
        /// Redeclared so that its slot comes before Cancel in this interface's own vtable.
        /// </summary>
        new bool IsCancelRequested { get; }
        void Cancel();
    }
}
