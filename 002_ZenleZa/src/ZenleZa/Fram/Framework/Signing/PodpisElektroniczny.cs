using System.Globalization;
using System.Numerics;

namespace ZenleZa.Fram.Framework.Signing
{
    public static class PodpisElektroniczny
    {
        /// <summary>
        /// Zamienia szesnastkowy numer seryjny certyfikatu (dowolnej długości) na zapis dziesiętny.
        /// </summary>
        public static string ToDecimalString(string hex)
        {
            // The leading zero keeps a first digit of 8 or above from being read as a sign bit.
            return BigInteger.Parse("0" + hex, NumberStyles.AllowHexSpecifier).ToString(CultureInfo.InvariantCulture);
        }
    }
}
