using System;
using System.Collections.Generic;
namespace ZenleZa.Fram.Framework.Utils.Validators
{

    /// <summary>
    /// Interfejs kontrolujący wykonywanie walidacji
    /// </summary>
    public interface IValidationController
    {
        /// <summary>
        /// Uruchamia metodę walidacji
        /// </summary>
        /// <param name="doValidation">Metoda walidująca</param>
        void Validate(Action doValidation);

        /// <summary>
        /// Zwraca true jeżeli wystąpiły błędy walidacji
        /// </summary>
        bool HasErrors { get; }

        /// <summary>
        /// Zwraca wszystkież komunikaty błędów
        /// </summary>
        /// <returns></returns>
        IEnumerable<string> GetErrorMessages();

    }
}
