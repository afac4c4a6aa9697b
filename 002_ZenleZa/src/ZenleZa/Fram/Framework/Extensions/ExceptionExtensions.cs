/*
 * For an AggregateException, returns the message of its InnerException, which is the first wrapped
 * exception; otherwise returns the exception's own message.
 */
using System;

namespace ZenleZa.Fram.Framework.Extensions
{
    public static class ExceptionExtensions
    {
        public static string GetRealMessage(this Exception exception)
        {
            if (exception is AggregateException aggregateException)
            {
                return aggregateException.InnerException.Message;
            }

            return exception.Message;
        }
    }
}
