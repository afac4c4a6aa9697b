// Stand-in for the maker's telemetry client library (its value helper).
using System;

namespace ZenleZa.WebServices.Client.Telemetry.Tools
{
    public static class PropertyValueUtils
    {
        /// <summary>
        /// Makes a VARIANT-marshalled value ready for JSON: DBNull becomes null; strings, booleans,
        /// numbers and dates stay as they are; anything else becomes its ToString().
        /// </summary>
        public static object FromObject(object value)
        {
            var code = Convert.GetTypeCode(value);
            if (code == TypeCode.Empty || code == TypeCode.DBNull)
                return null;
            if (code == TypeCode.Boolean || code == TypeCode.String || (code >= TypeCode.SByte && code <= TypeCode.DateTime))
                return value;
            return value.ToString();
        }
    }
}
