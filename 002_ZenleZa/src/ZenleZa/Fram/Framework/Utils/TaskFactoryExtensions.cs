/*
 * Starts tasks and continuations with the LongRunning hint and adds blocking result helpers. Each
 * method checks only its receiver for null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ZenleZa.Fram.Framework.Utils
{
    public static class TaskFactoryExtensions
    {
        public static Task StartNewLongRunning(this TaskFactory factory, Action task)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            return factory.StartNew(task, TaskCreationOptions.LongRunning);
        }

        public static Task<T> StartNewLongRunning<T>(this TaskFactory factory, Func<T> task)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            return factory.StartNew(task, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// This overload passes TaskScheduler.Default explicitly, so it ignores the factory's
        /// scheduler. The two overloads above keep the factory's own scheduler and token.
        /// </summary>
        public static Task StartNewLongRunning(this TaskFactory factory, Action task, CancellationToken ct)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            return factory.StartNew(task, ct, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public static Task ContinueWithLongRunning<R>(this Task<R> task, Action<Task<R>> continuation)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            return task.ContinueWith(continuation, TaskContinuationOptions.LongRunning);
        }

        public static Task<R2> ContinueWithLongRunning<R, R2>(this Task<R> task, Func<Task<R>, R2> continuation)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            return task.ContinueWith(continuation, TaskContinuationOptions.LongRunning);
        }

        public static Task ContinueWithLongRunning<R>(this Task<R> task, Action<Task<R>> continuation,
            TaskContinuationOptions tco)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            // The caller's options are OR-ed with LongRunning. For example, OnlyOnFaulted |
            // LongRunning cancels the continuation when the antecedent succeeds.
            return task.ContinueWith(continuation, tco | TaskContinuationOptions.LongRunning);
        }


        public static Task ContinueWithLongRunning(this Task task, Action<Task> continuation)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            return task.ContinueWith(continuation, TaskContinuationOptions.LongRunning);
        }
        
        public static T WaitAndGetResult<T>(this Task<T> task)
        {
            // Wait throws AggregateException for a faulted or cancelled task, so Result is reached
            // only after success.
            task.Wait();
            return task.Result;
        }
        
        public static T WaitAndGetResultOrRethrowAsInvalidOperationException<T>(this Task<T> task)
        {
            // Failures surface as InvalidOperationException with the first inner exception's
            // message; the flattened AggregateException becomes its inner exception.
            TaskUtils.WaitAllAndThrowFirstAsInvalidOperationException(task);
            return task.Result;
        }
    }
}
