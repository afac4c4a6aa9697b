/*
 * Holds option sets for XML serialization and deserialization, each with a Default preset. Both
 * are structs, so assigning one copies its fields, and Clone returns such a copy boxed as object.
 */
using System;
using System.Text;
using System.Xml.Serialization;

namespace ZenleZa.Fram.Framework.Utils.Xml
{
    public struct SerializeParams : ICloneable
    {
        public bool IndentXml { get; set; }
        public bool ChangePrecision { get; set; }
        public bool RemoveInvalidChars { get; set; }
        public bool RemoveNamespace { get; set; }
        public bool RemoveEmptyNodes { get; set; }
        public bool RemoveW3XmlDiscouragedChars { get; set; }

        public Encoding Encoding { get; set; }
        /// <summary>
        /// Clone and assignment copy only this reference, so every copy shares the same overrides
        /// object.
        /// </summary>
        public XmlAttributeOverrides Overrides { get; set; }

        public object Clone()
        {
            return new SerializeParams
            {
                Encoding = Encoding,
                IndentXml = IndentXml,
                ChangePrecision = ChangePrecision,
                RemoveInvalidChars = RemoveInvalidChars,
                RemoveNamespace = RemoveNamespace,
                RemoveEmptyNodes = RemoveEmptyNodes,
                RemoveW3XmlDiscouragedChars = RemoveW3XmlDiscouragedChars,
                Overrides = Overrides
            };
        }

        /// <summary>
        /// To vary the preset, copy Default into a variable and change the copy. RemoveNamespace is
        /// the only flag the preset sets to false.
        /// </summary>
        public static readonly SerializeParams Default = new SerializeParams
        {
            Encoding = Encoding.UTF8,
            IndentXml = true,
            ChangePrecision = true,
            RemoveInvalidChars = true,
            RemoveNamespace = false,
            RemoveEmptyNodes = true,
            RemoveW3XmlDiscouragedChars = true,
            Overrides = null
        };
    }

    /// <summary>
    /// This struct has no Clone, because plain assignment already copies it.
    /// </summary>
    public struct DeserializeParams
    {
        public bool RemoveInvalidChars { get; set; }
        public bool RemoveEmptyNodes { get; set; }
        public bool NormalizeWhitespace { get; set; }
        public bool ReplaceUnrecognizedChars { get; set; }
        public Encoding Encoding { get; set; }

        public int InternalEncoding { get; set; }

        /// <summary>
        /// ChangePrecision-style options do not exist here. Whitespace normalization and replacing
        /// unrecognized characters are enabled by default.
        /// </summary>
        public static readonly DeserializeParams Default = new DeserializeParams
        {
            Encoding = Encoding.UTF8,
            InternalEncoding = 1250,
            RemoveEmptyNodes = true,
            NormalizeWhitespace = true,
            ReplaceUnrecognizedChars = true,
            RemoveInvalidChars = true
        };
    }
}
