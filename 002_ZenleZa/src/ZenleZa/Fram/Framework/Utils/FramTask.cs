/*
 * Wraps .NET tasks as IFramTaskInfo objects and adds helpers for progress objects. The two
 * wrappers differ only in Result: the plain one returns null, while the generic one returns
 * task.Result. Both report state from the task, run an optional callback on Cancel, and return
 * fixed values for Id, InstanceId and Progress. Wait-until polls a progress object once per
 * second.
 */
using Framework;
using System;
using System.Threading.Tasks;

namespace ZenleZa.Fram.Framework.Utils
{
    internal class FramTaskInfoImpl : IFramTaskInfo
    {
        private readonly Task task;
        /// <summary>
        /// Callback run by Cancel. When it is null, Cancel does nothing, so the task cannot be
        /// cancelled through this wrapper.
        /// </summary>
        private readonly Action cancel;

        public FramTaskCloseAction CloseAction { get; set; } = FramTaskCloseAction.ftcCancel;

        public FramTaskInfoImpl(Task task, Action cancel = null)
        {
            this.task = task;
            this.cancel = cancel;
        }

        public void Cancel()
        {
            cancel?.Invoke();
        }

        public void Wait()
        {
            task.Wait();
        }

        public void Clear()
        {
        }

        public bool IsRunning => !task.IsCompleted;
        public object Result => null;
        public IFramTaskProgress Progress => null;
        public FramTaskId Id => FramTaskId.ftiAnonymous;
        public int InstanceId => 0;
        public IFramTaskActionOnAppClose OnAppClose { set { } }
        /// <summary>
        /// This is true only once the task has ended in the cancelled state. Calling Cancel alone
        /// does not make it true.
        /// </summary>
        public bool IsCancelRequested => task.IsCanceled;

    }

    internal class FramTaskInfoImpl<T> : IFramTaskInfo
    {
        private readonly Task<T> task;
        private readonly Action cancel;

        public FramTaskCloseAction CloseAction { get; set; } = FramTaskCloseAction.ftcCancel;

        public FramTaskInfoImpl(Task<T> task, Action cancel = null)
        {
            this.task = task;
            this.cancel = cancel;
        }

        public void Cancel()
        {
            cancel?.Invoke();
        }

        public void Wait()
        {
            task.Wait();
        }

        public void Clear()
        {
        }

        public bool IsRunning => !task.IsCompleted;
        /// <summary>
        /// Reading this blocks until the task completes. It throws AggregateException if the task
        /// faulted or was cancelled.
        /// </summary>
        public object Result => task.Result;
        public IFramTaskProgress Progress => null;
        public FramTaskId Id => FramTaskId.ftiAnonymous;
        public int InstanceId => 0;
        public IFramTaskActionOnAppClose OnAppClose { set { } }
        public bool IsCancelRequested => task.IsCanceled;
    }

    public static class FramTaskUtils
    {
        public static IFramTaskInfo AsFramTaskInfo(this Task task, Action cancel = null)
        {
            return new FramTaskInfoImpl(task, cancel);
        }

        public static IFramTaskInfo AsFramTaskInfo<T>(this Task<T> task, Action cancel = null)
        {
            return new FramTaskInfoImpl<T>(task, cancel);
        }

        public static bool CancellationRequestedRaw(object progressSource)
        {
            // The COM wrapper lives only while the flag is read, and the using block disposes it.
            using (var progressObj = new COM.COMObject<IFramTaskProgress>((progressSource as IFramTaskProgressSource).Progress))
            {
                return progressObj.Object.IsCancelRequested;
            }
        }

        public static void ClearProgressError(this IFramTaskProgress progress)
        {
            progress.ErrorCode = 0;
            progress.Error = string.Empty;
        }


        public static void WaitUntilWithMessage(this IFramTaskProgress progress, DateTime waitUntil,
            Func<TimeSpan, string> messageSource)
        {
            var now = DateTime.Now;

            // Returns at once, leaving Status unchanged, if the deadline has passed or
            // cancellation is already requested.
            if (now >= waitUntil || progress.IsCancelRequested)
                return;

            // Example: with the deadline 3.5 s ahead, Status shows about 3.5, 2.5, 1.5 and 0.5 s
            // left, so the wait can run up to a second past the deadline.
            do
            {
                progress.Status = messageSource(waitUntil - now);
                System.Threading.Thread.Sleep(1000);
                now = DateTime.Now;
            } while (now < waitUntil && !progress.IsCancelRequested);
        }
    }
}
