/*
 * Checks that CDataString round-trips through DataContractSerializer with its markup intact.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Xunit;

namespace IxsaRen.ExchangeRateImport.Tests
{
    public class DataTests
    {
        [Fact]
        public void CDataStringKeepsMarkupThroughDataContractSerializer()
        {
            // Written as plain text, the markup and the &amp; entity would be escaped, so finding
            // them unchanged inside CDATA shows WriteCData was used.
            const string registration = "<Registration Site=\"Main\">A &amp; B</Registration>";
            var serializer = new DataContractSerializer(typeof(CDataString));

            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, (CDataString)registration);
                Assert.Contains("<![CDATA[" + registration + "]]>", Encoding.UTF8.GetString(stream.ToArray()));

                // Rewound so ReadObject reads back what was just written.
                stream.Position = 0;
                string text = (CDataString)serializer.ReadObject(stream);
                Assert.Equal(registration, text);
            }
        }
    }
}
