/*
 * Converts between URL query strings and string dictionaries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace ZenleZa.Fram.Framework.Utils
{
    public static class WebUtils
    {
        public static Dictionary<string, string> ParseQueryString(string queryString)
        {
            // A piece without exactly one '=' is dropped, and a repeated key keeps its last value.
            // For example, "?a=1&b&a=2" gives {a: 2}.
            return
                (queryString.StartsWith("?") ? queryString.Substring(1) : queryString).Split('&')
                .Select(element => element.Split('='))
                .Where(group => group.Length == 2)
                .Select(group => new { Key = HttpUtility.UrlDecode(group[0]), Value = HttpUtility.UrlDecode(group[1]) })
                .GroupBy(pair => pair.Key, pair => pair.Value)
                .ToDictionary(group => group.Key, group => group.Last());
        }

        public static string BuildQueryString(Dictionary<string, string> query)
        {
            if (query == null || !query.Any())
            {
                return "";
            }

            // Only values are URL-encoded, and keys are written as given.
            return string.Join("&", query.Select(entry => entry.Key + "=" + HttpUtility.UrlEncode(entry.Value)));
        }
    }
}
