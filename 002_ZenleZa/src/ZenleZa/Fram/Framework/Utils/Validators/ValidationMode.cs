namespace ZenleZa.Fram.Framework.Utils.Validators
{
    /// <summary>
    /// Opisuje tryby walidacji danych
    /// </summary>
    public enum ValidationMode
    {
        //wyłączona walidacja (wszystkie metody Validate nie robią nic)
        Disabled,
        //podnosi flagę błędu walidacji, wszystkie metody Validate działają normalnie
        ErrorFlag,
        //zapisuje wiadomość błędu, wszystkie metody Validate działają normalnie
        ErrorMessage,
        //wszystkie metody Validate podnoszą wyjątek InsDataException, waliuje wszystkie pola formularza
        Exception
    }
}
