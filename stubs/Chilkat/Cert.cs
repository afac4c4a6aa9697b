// Stand-in for the Chilkat library's certificate class, which no package registry here serves:
// only the members this project calls.
using System;

namespace Chilkat
{
    public class Cert : IDisposable
    {
        /// <summary>
        /// The stand-in holds no native certificate, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
