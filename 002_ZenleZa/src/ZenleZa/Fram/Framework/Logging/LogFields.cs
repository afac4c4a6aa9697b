/*
 * Hands out a private ILogFields implementation that collects name/value pairs and renders them
 * through Aggregated as "name=value, name=value". Add returns the same instance, so calls can be
 * chained.
 */
using System.Collections.Generic;
using ZenleZa.Fram.Framework.Extensions;

namespace ZenleZa.Fram.Framework.Logging
{
    public class LogFields
    {
        public static ILogFields Add(string name, string value)
        {
            var logFields = new LogFieldsImpl();
            logFields.Add(name, value);
            return logFields;
        }

        public static ILogFields Empty()
        {
            return new LogFieldsImpl();
        }

        private class LogFieldsImpl : ILogFields
        {
            private readonly Dictionary<string, string> fields = new Dictionary<string, string>();

            public ILogFields Add(string name, string value)
            {
                // Dictionary.Add throws ArgumentException on a name already present, so each name
                // goes in once per set.
                fields.Add(name, value);
                return this;
            }

            public string Aggregated => fields.AggregateStrings();
        }
    }
}
