using System;

namespace ZenleZa.Fram.Framework.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// <para>Utwórz nową datę z wartości tej samej bez milisekund.</para>
        /// <para>Usuwa milisekundy, ponieważ wyśrodkowanie milisekund przy zapisywaniu daty do bazy powoduje różnice w porównaniu.</para>
        /// <para>Przykład: 22-02-2023 13:45:30.002 • 22-02-2023 13:45:30.004 • 22-02-2023 13:45:29.996 • 22-02-2023 13:45:30.008</para>
        /// </summary>
        public static DateTime WithoutMiliseconds(this DateTime date)
        {
            // Subtracts every tick below a whole second, so 13:45:30.7545 becomes 13:45:30.
            // Kind is kept.
            return date.Subtract(TimeSpan.FromTicks(date.Ticks % TimeSpan.TicksPerSecond));
        }

        /// <summary>
        /// Utwórz nową datę z wartości tej samej bez milisekund.
        /// </summary>
        /// <remarks>
        /// <para>Do porównywania czasu w dacie wykorzystaj <see cref="DateTime.ToLocalTime"/> i <see cref="WithoutMiliseconds(DateTime)"/>.</para>
        /// <para>Użycie <see cref="GetTimestampOriginal(DateTime)"/> i łączenie z in. datami nie jest lokalizacyjnie bezpieczne.</para>
        /// </remarks>
        public static DateTime GetTimestampLocal(this DateTime date)
        {
            // ToLocalTime treats an Unspecified value as UTC and leaves a Local value unchanged,
            // so the result depends on the Kind of the input.
            return date.ToLocalTime().WithoutMiliseconds();
        }

        /// <summary>
        /// Utwórz nową datę z wartości tej samej bez milisekund.
        /// </summary>
        /// <remarks>
        /// <para>Do porównywania czasu w dacie wykorzystaj <see cref="DateTime.ToLocalTime"/> i <see cref="WithoutMiliseconds(DateTime)"/>.</para>
        /// <para>Użycie <see cref="GetTimestampOriginal(DateTime)"/> i łączenie z in. datami nie jest lokalizacyjnie bezpieczne.</para>
        /// </remarks>
        public static DateTime GetTimestampLocal(this DateTimeOffset offset)
        {
            // Converts through the offset itself, so Kind does not matter here.
            return offset.LocalDateTime.WithoutMiliseconds();
        }

        /// <summary>
        /// <para>Przekonwertuj datę do string w formacie akceptowanym przez wszyskie sterowniki Fire DAC.</para>
        /// <para><b>Jeżeli data jest pochodzi z UTC nie będzie UTC, zwrócony string jest asz w lokalnym formacie czasu.</b></para>
        /// </summary>
        public static string GetTimestampOriginal(this DateTime date)
        {
            // Milliseconds are kept here. UTC 12:00:00.250 in a UTC+1 zone gives "...
            // 13:00:00.250".
            return date.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        /// <summary>
        /// <para>Przekonwertuj datę do string w formacie akceptowanym przez wszyskie sterowniki Fire DAC.</para>
        /// <para><b>Jeżeli data jest pochodzi z UTC nie będzie UTC, zwrócony string jest asz w lokalnym formacie czasu.</b></para>
        /// </summary>
        public static string GetTimestampOriginal(this DateTimeOffset offset)
        {
            return offset.LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }
    }
}
