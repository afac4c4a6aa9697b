/*
 * Plain mutable data carrier of five text values and one decimal amount, with no validation or
 * behaviour of its own.
 */
namespace ZenleZa.Fram.Framework.Signing
{
    public class DaneAutoryzujace
    {
        #region Public Properties

        public string NIP { get; set; }
        public string Pesel { get; set; }
        public string ImiePierwsze { get; set; }
        public string Nazwisko { get; set; }
        /// <summary>
        /// Kept as a string, so no date format is enforced here.
        /// </summary>
        public string DataUrodzenia { get; set; }
        public decimal Kwota { get; set; }

        #endregion Public Properties
    }
}
