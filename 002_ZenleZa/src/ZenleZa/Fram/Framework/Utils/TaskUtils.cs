using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace ZenleZa.Fram.Framework.Utils
{
    public static class TaskUtils
    {
        public static void WaitAllAndThrowFirstAsInvalidOperationException(this IList<Task> tasks)
        {
            // A null or empty list returns without waiting or throwing.
            if(tasks == null || tasks.Count == 0)
            {
                return;
            }
            else
            {
                WaitAllAndThrowFirstAsInvalidOperationException(tasks.ToArray());
            }
        }

        public static void WaitAllAndThrowFirstAsInvalidOperationException(params Task[] tasks)
        {
            try
            {
                // WaitAll waits for every task before throwing, so nothing is still running when
                // the exception is raised.
                Task.WaitAll(tasks);
            }
            catch (AggregateException agEx)
            {
                // Flattening removes nested aggregates, so the first inner exception is a real
                // failure.
                AggregateException flattened = agEx.Flatten();
                if (flattened.InnerExceptions.Count > 0)
                {
                    throw new InvalidOperationException(flattened.InnerExceptions[0].Message, flattened);
                }
            }
        }

        public static void WaitAllAndIgnoreAllExceptions(params Task[] tasks)
        {
            try
            {
                // Every exception is discarded, including failures of the tasks.
                Task.WaitAll(tasks);
            }
            catch { }
        }

        /// <summary>
        /// Zwraca wynik zadania dla metody asynchronicznej, gdy nie chcemy korzystać z await.
        /// </summary>
        /// <param name="task">Zadanie zwracające wynik.</param>
        /// <typeparam name="T">Typ wyniku.</typeparam>
        /// <returns>Wynik operacji.</returns>
        public static T GetResultAggregated<T>(this Task<T> task)
        {
            try
            {
                return task.Result;
            }
            catch (AggregateException e)
            {
                // Only the first inner exception propagates. Any others are dropped.
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Wykonuje metodę wait dla zadania, ale zrzuca wyjątki pochodzące z AggregateException,
        /// (pudełka z wieloma wyjątkami)
        /// </summary>
        /// <param name="task">Zadanie do oczekiwania.</param>
        public static void WaitAggregated(this Task task)
        {
            try
            {
                task.Wait();
            }
            catch (AggregateException e)
            {
                throw e.InnerException;
            }
        }
    }
}
