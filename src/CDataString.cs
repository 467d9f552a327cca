using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IxsaRen.ExchangeRateImport
{
    /// <summary>
    /// The registration text. It is written to Config.xml as a CDATA section, so the XML it holds
    /// is kept as it is.
    /// </summary>
    [XmlRoot(Namespace = DataContractNamespaces.Types)]
    public class CDataString : IXmlSerializable
    {
        private string value;

        /// <summary>
        /// For DataContractSerializer, which fills the text through ReadXml.
        /// </summary>
        public CDataString()
        {
        }

        private CDataString(string value)
        {
            this.value = value;
        }

        public static explicit operator CDataString(string value)
        {
            return new CDataString(value);
        }

        public static implicit operator string(CDataString cDataString)
        {
            return cDataString?.value;
        }

        public override string ToString()
        {
            return this.value;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            this.value = reader.ReadElementContentAsString();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteCData(this.value);
        }
    }
}
