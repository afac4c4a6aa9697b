/*
 * The {0:...} entries are composite formats for string.Format. The two date entries are custom
 * patterns for DateTime.ToString.
 */
namespace ZenleZa.Fram.Framework.Utils
{
    public static class StringFormats
    {
        public static readonly string StandardIntegralFormat = "{0:0}";
        public static readonly string StandardCurrencyFormat = "{0:0.00}";
        /// <summary>
        /// The # digits are optional, so 2.5 prints as 2.5 and 2.12345 prints as 2.123.
        /// </summary>
        public static readonly string StandardQuantityFormat = "{0:0.###}";
        public static readonly string StandardPercentFormat = "{0:0.00}";
        public static readonly string LongQuantityFormat = "{0:0.000}";

        public static readonly string StandardCurrencyExchangeRateFormat = "{0:0.0000}";
        public static readonly string StandardDateTimeFormat = "yyyy-MM-dd";
        public static readonly string StandardFullDateAndTimeFormat = "yyyy-MM-dd HH:mm";
    }
}
