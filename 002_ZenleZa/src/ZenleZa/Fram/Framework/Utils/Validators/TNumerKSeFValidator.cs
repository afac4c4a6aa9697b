using System.Text.RegularExpressions;

namespace ZenleZa.Fram.Framework.Utils.Validators
{
    public static class TNumerKSeFValidator
    {
        /// <summary>
        /// Numer KSeF: NIP sprzedawcy, data yyyyMMdd, 6 znaków hex, opcjonalny myślnik, 6 znaków hex
        /// i 2 znaki hex. Groups 1 to 4 belong to the NIP, and groups 5, 6 and 7 hold the year, month
        /// and day.
        /// </summary>
        public static readonly Regex NumerKSeFRegex = new Regex(
            @"^([1-9]((\d[1-9])|([1-9]\d))\d{7})-(\d{4})(\d{2})(\d{2})-([0-9A-F]{6})-?([0-9A-F]{6})-([0-9A-F]{2})$");
    }
}
