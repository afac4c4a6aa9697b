using System.Collections.Generic;

namespace ZenleZa.Fram.Framework.Utils
{
    /// <summary>
    /// maxResults defaults to 15, so callers get at most that many matches unless they pass a
    /// different limit.
    /// </summary>
    public interface IInstinctSearch<T>
    {
        /// Metoda wyszukiwania przez instinct
        List<T> Search(string searchedWord, int maxResults = 15);

        /// Metoda wyszukiwa po id obiektu
        T SearchById(int id);
    }
}
