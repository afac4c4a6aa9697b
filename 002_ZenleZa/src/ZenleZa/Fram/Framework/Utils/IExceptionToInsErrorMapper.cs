/*
 * Maps exceptions to integer error codes, messages, readable details or COMException wrappers,
 * with IsMapped telling whether one is mapped.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenleZa.Fram.Framework.Utils
{
    public interface IExceptionToInsErrorMapper
    {
        bool IsMapped(Exception e);

        int GetInsError(Exception e);

        string GetExceptionMessage(Exception e);

        string GetReadableDetails(Exception e);

        /// <summary>
        /// Returns COMException for passing the error across COM.
        /// </summary>
        COMException WrapAsCOMException(Exception e);
    }
}
