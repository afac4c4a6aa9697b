/*
 * Exposes a CancellationTokenSource through COM-visible cancellation interfaces. Calling Cancel
 * here cancels the token handed to .NET code.
 */
using System.Runtime.InteropServices;
using System.Threading;
using Framework;

namespace ZenleZa.Fram.Framework.Utils
{
    [ComVisible(true)]
    public class FramTaskCancellationSourceImpl : IFramTaskCancellationSource, IFramTaskCancellation
    {
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        public CancellationToken CancellationToken => cts.Token;
        public void Cancel()
        {
            cts.Cancel();
        }

        public bool IsCancelRequested => cts.IsCancellationRequested;
    }
}
