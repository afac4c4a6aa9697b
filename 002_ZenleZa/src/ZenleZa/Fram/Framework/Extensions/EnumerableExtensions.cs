/*
 * Adds LINQ-style helpers for running an action per item or per fixed-size chunk, and for joining
 * strings with spaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenleZa.Fram.Framework.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach(var item in enumerable)
            {
                action(item);
            }
        }

        public static void ForEachChunk<T>(this IEnumerable<T> collection, int chunkSize, Action<IEnumerable<T>> action)
        {
            // Count, Skip and Take walk the source again on each pass; 5 items with chunkSize 2
            // give chunks 0-1, 2-3 and 4.
            for (var index = 0; index < collection.Count(); index += chunkSize)
            {
                action(collection.Skip(index).Take(chunkSize));
            }
        }

        /// <summary>
        /// Each string gets a trailing space, so "a","b" becomes "a b " and Trim removes the last
        /// space.
        /// </summary>
        public static string AggregateStrings(this IEnumerable<string> collection) => collection.Aggregate(string.Empty, (current, next) => $"{ current }{ next } ")?.Trim();
    }
}
