/*
 * Reads a date from an identifier that matches the validator's regex, and builds new identifiers
 * from a tax number, today's date and a GUID.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ZenleZa.Fram.Framework.Utils.Validators;

namespace ZenleZa.Fram.Framework.Utils
{
    public static class KSeFUtils
    {
        public static DateTime? TryParseDateFromKSeFNumber(string ksefNumber)
        {
            var numerKsefMatch = TNumerKSeFValidator.NumerKSeFRegex.Match(ksefNumber);
            if (!numerKsefMatch.Success)
            {
                return null;
            }
            var dateGroups = numerKsefMatch.Groups.Cast<Group>().ToList();
            // Groups 5, 6 and 7 are read as year, month and day. A non-numeric group gives null.
            if (!int.TryParse(dateGroups[5].Value, out var year)
                || !int.TryParse(dateGroups[6].Value, out var month)
                || !int.TryParse(dateGroups[7].Value, out var day))
            {
                return null;
            }

            return new DateTime(year, month, day);
        }

        public static string GenerateKSeFNumber(string nip)
        {
            var datePart = DateTime.Now.ToString("yyyyMMdd");
            var guidString = Guid.NewGuid().ToString("N").ToUpper();
            // Hyphens are removed from nip. The date is followed by the first 12 and next 2
            // characters of an uppercase 32-digit hex GUID, giving NIP-yyyyMMdd-XXXXXXXXXXXX-XX.
            return nip.Replace("-", "") + '-' + datePart + '-' + guidString.Substring(0, 12) + '-' + guidString.Substring(12, 2);
        }
    }
}
