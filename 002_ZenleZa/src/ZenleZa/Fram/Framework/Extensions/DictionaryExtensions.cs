/*
 * Joins string dictionary entries into "key=value" pairs separated by ", ". LogFields builds its
 * Aggregated text this way, and an empty dictionary gives an empty string.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZenleZa.Fram.Framework.Extensions
{
    public static class DictionaryExtensions
    {
        public static string AggregateStrings(this Dictionary<string, string> fields)
        {
            return string.Join(", ", fields.Select(f => $"{f.Key}={f.Value}"));
        }

        public static string AggregateStrings(this IDictionary<string, string[]> fields)
        {
            return string.Join(", ", fields.Select(f => $"{f.Key}={f.Value.AggregateStrings()}"));
        }
    }
}
