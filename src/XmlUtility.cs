namespace IxsaRen.ExchangeRateImport {
    using System.IO;
    using System.Xml.Linq;
    using System.Xml.Serialization;

    internal static class XmlUtility {

        internal static T DeserializeObject<T>(string source) {

            using (var stringReader = new StringReader(source)) {

                return (T)new XmlSerializer(typeof(T)).Deserialize(stringReader);
            }
        }

        /// <summary>
        /// Pretty-prints XML for display. On any parse error the input is returned unchanged, so
        /// non-XML text passes through.
        /// </summary>
        internal static string Reformat(string xml) {

            try {
                return XDocument.Parse(xml).ToString();
            } catch {
                return xml;
            }
        }

    }// class XmlUtility
}
