/*
 * Provides a transform for the algorithm URI in AlgorithmUri that inherits XmlDsigXPathTransform,
 * ignores any parameters or input passed to it, and reports no inner XML. Register maps that URI
 * to this type in CryptoConfig on its first call only, so CryptoConfig.CreateFromName with the URI
 * yields this class.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace ZenleZa.Fram.Framework.Signing
{
    public class FakeXmlDsigXPathFilter2Transform : XmlDsigXPathTransform
    {
        public const string AlgorithmUri = "http://www.w3.org/2002/06/xmldsig-filter2";
        private static bool _registered = false;

        public FakeXmlDsigXPathFilter2Transform()
        {
            Algorithm = AlgorithmUri;
        }

        protected override XmlNodeList GetInnerXml()
        {
            return null;
        }

        public override void LoadInnerXml(XmlNodeList nodeList)
        {
            // no change
        }

        public override void LoadInput(object obj)
        {
            // no change
        }

        public static void Register()
        {
            if (_registered)
                return;

            CryptoConfig.AddAlgorithm(typeof(FakeXmlDsigXPathFilter2Transform), AlgorithmUri);
            _registered = true;
        }
    }
}
