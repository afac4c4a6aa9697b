using System.Reflection;
using System.Threading.Tasks;

namespace ZenleZa.Fram.Framework.Utils.Scripting
{
    /// <summary>
    /// References and imports must be added before ExecuteScript or CheckScript, or the script
    /// cannot use those types or namespaces.
    /// </summary>
    public interface IFramScripting
    {
        /// <summary>
        /// Wymaga dodania referencji do biblioteki, żeby można z niej korzystać w skrypcie
        /// </summary>
        void AddReference(Assembly assembly);

        /// <summary>
        /// Dodaje import (przestrzeń nazw) do skryptu
        /// </summary>
        void AddImport(string import);

        /// <summary>
        /// Wykonuje skrypt
        /// </summary>
        /// <param name="script">Skrypt</param>
        /// <param name="context">Dodatkowe pole, do którego można dostać się w skrypcie za pomocą Context</param>
        Task ExecuteScript(string script, object context);

        /// <summary>
        /// Validates the script with the same context type without running it, returning the errors
        /// found.
        /// </summary>
        FramScriptingErrors CheckScript(string script, object context);
    }
}
