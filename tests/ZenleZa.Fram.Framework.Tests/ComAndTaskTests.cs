/*
 * Covers the COM wrapper helpers and the task utilities of ZenleZa.Fram.Framework, using plain
 * managed objects and completed or cancelled tasks. The COMObject tests follow ownership: Move and
 * Cast hand the object to a new wrapper and leave the source empty, even when the cast fails. The
 * task tests check how FramTaskInfo wraps a Task and a cancel callback, how the wait helpers
 * rethrow or wrap a failure, and how the long-running factory extensions chain results and respect
 * a cancelled token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using ZenleZa.Fram.Framework.COM;
using ZenleZa.Fram.Framework.Utils;

namespace ZenleZa.Fram.Framework.Tests
{
    public class ComAndTaskTests
    {
        [Fact]
        public void ComObjectMovesCastsAndDisposes()
        {
            var original = COMObject.Create<object>("tekst");
            // Move hands the object to the new wrapper and empties the original.
            var moved = original.Move();
            Assert.Null(original.Object);

            var asString = moved.Cast<string>();
            Assert.Equal("tekst", asString.Object);
            Assert.Null(moved.Object);

            // A failed cast gives an empty wrapper and still empties the source, so the object is
            // held by neither.
            var failed = asString.Cast<List<int>>();
            Assert.Null(failed.Object);
            Assert.Null(asString.Object);

            // Dispose clears the held object.
            var held = COMObject.Create("x");
            held.Dispose();
            Assert.Null(held.Object);
        }

        [Fact]
        public void ComEnumerableWalksTheCollectionOnce()
        {
            // Over an array, a second enumeration yields nothing, so the collection can be walked
            // only once.
            var enumerable = new COMEnumerable<string>(new[] { "a", "b" });

            Assert.Equal(new[] { "a", "b" }, enumerable.ToList());
            Assert.Empty(enumerable.ToList());
        }

        [Fact]
        public void TaskInfoPassesStateResultAndCancelThrough()
        {
            var cancelled = false;
            // Cancel runs the callback even though the task has already completed.
            var info = Task.FromResult(42).AsFramTaskInfo(() => cancelled = true);
            info.Cancel();

            Assert.True(cancelled);
            Assert.Equal(42, info.Result);
            Assert.False(info.IsRunning);

            var gate = new TaskCompletionSource<bool>();
            // Stays running until gate ends. Cancel alone does not finish it, and SetCanceled lets
            // the continuation run to completion.
            var running = gate.Task.ContinueWith(t => { }).AsFramTaskInfo();
            Assert.True(running.IsRunning);
            running.Cancel();
            gate.SetCanceled();
            running.Wait();
            Assert.False(running.IsRunning);
            // A task that ended cancelled reports IsCancelRequested through the wrapper.
            Assert.True(((Task)gate.Task).AsFramTaskInfo().IsCancelRequested);
        }

        [Fact]
        public void CancellationSourceAndProgressHelpers()
        {
            var source = new FramTaskCancellationSourceImpl();
            source.Cancel();
            Assert.True(source.IsCancelRequested);
            Assert.True(source.CancellationToken.IsCancellationRequested);

            var progressSource = new TestProgressSource();
            Assert.False(FramTaskUtils.CancellationRequestedRaw(progressSource));
            progressSource.Inner.IsCancelRequested = true;
            // The raw check follows the flag on progressSource.Inner.
            Assert.True(FramTaskUtils.CancellationRequestedRaw(progressSource));

            var progress = new TestProgress { ErrorCode = 3, Error = "błąd" };
            // Clearing sets the code to 0 and the message to an empty string.
            progress.ClearProgressError();
            Assert.Equal(0, progress.ErrorCode);
            Assert.Equal("", progress.Error);
        }

        [Fact]
        public void WaitUntilWithMessageRefreshesTheStatusUntilTheDeadlineOrCancel()
        {
            var progress = new TestProgress();
            var deadline = DateTime.Now.AddSeconds(1.5);
            // With 1.5 s left, the ceiling gives "2" for the first status. A later refresh before
            // the deadline, depending on timing, would show "1", so one or two statuses are
            // recorded.
            progress.WaitUntilWithMessage(deadline, left => ((int)Math.Ceiling(left.TotalSeconds)).ToString());
            Assert.True(DateTime.Now >= deadline);
            Assert.Equal("2", progress.Statuses[0]);
            Assert.InRange(progress.Statuses.Count, 1, 2);

            progress.IsCancelRequested = true;
            var count = progress.Statuses.Count;
            // With cancel already requested, the call writes no status at all.
            progress.WaitUntilWithMessage(DateTime.Now.AddSeconds(5), left => "nie");
            Assert.Equal(count, progress.Statuses.Count);
        }

        [Fact]
        public void TaskUtilsUnwrapFailures()
        {
            var failing = Task.FromException<int>(new ArgumentException("pierwszy"));

            // Tasks that succeed are skipped. The failure's message is carried into the new
            // InvalidOperationException.
            var wrapped = Assert.Throws<InvalidOperationException>(() => TaskUtils.WaitAllAndThrowFirstAsInvalidOperationException(Task.CompletedTask, failing));
            Assert.Equal("pierwszy", wrapped.Message);
            Assert.Throws<ArgumentException>(() => failing.GetResultAggregated());
            Assert.Throws<ArgumentException>(() => ((Task)failing).WaitAggregated());
            TaskUtils.WaitAllAndIgnoreAllExceptions(failing);
            // A null task list is accepted without throwing.
            TaskUtils.WaitAllAndThrowFirstAsInvalidOperationException((IList<Task>)null);
            // WaitAndGetResult leaves the failure wrapped in an AggregateException, while
            // GetResultAggregated and WaitAggregated above throw the inner ArgumentException.
            Assert.Throws<AggregateException>(() => failing.WaitAndGetResult());
            Assert.Throws<InvalidOperationException>(() => failing.WaitAndGetResultOrRethrowAsInvalidOperationException());
        }

        [Fact]
        public void TaskFactoryExtensionsRunAndContinueLongRunningWork()
        {
            // The continuation gets the first result, 2, and returns 2 * 10 = 20.
            var result = Task.Factory.StartNewLongRunning(() => 2)
                .ContinueWithLongRunning(t => t.Result * 10)
                .WaitAndGetResult();
            Assert.Equal(20, result);

            var cancelled = new CancellationTokenSource();
            cancelled.Cancel();
            // The token is already cancelled, so the delegate never runs, its exception is never
            // seen, and the task ends cancelled.
            var skipped = Task.Factory.StartNewLongRunning(() => throw new InvalidOperationException(), cancelled.Token);
            Assert.Throws<AggregateException>(() => skipped.Wait());
            Assert.True(skipped.IsCanceled);
            // Calling the extension as a static method with a null factory throws
            // ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => TaskFactoryExtensions.StartNewLongRunning(null, () => { }, CancellationToken.None).Id);
        }
    }
}
