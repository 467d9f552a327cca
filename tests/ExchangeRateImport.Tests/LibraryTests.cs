/*
 * Exercises the library's helper types directly, with no database or network: string encryption,
 * e-mail and module validation, SQL command building, XML round-tripping of a string dictionary,
 * and collection and HTTP extension methods. Each fact builds its own inputs, so the facts share
 * no state and can run in any order.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Xml;
using IxsaRen.ExchangeRateImport.Extensions;
using IxsaRen.ExchangeRateImport.Settings;
using Xunit;

namespace IxsaRen.ExchangeRateImport.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void CryptRoundTripsAndSaltsEachEncryption()
        {
            var encrypted = Crypt.Encrypt("p@ssw0rd");

            Assert.Equal("p@ssw0rd", Crypt.Decrypt(encrypted));
            // A second encryption of the same text must differ from the first, so each call adds
            // something random while still decrypting back to the original.
            Assert.NotEqual(encrypted, Crypt.Encrypt("p@ssw0rd"));
            // Blank input and null input both map to an empty string instead of throwing.
            Assert.Equal(string.Empty, Crypt.Encrypt("  "));
            Assert.Equal(string.Empty, Crypt.Decrypt(null));
        }

        [Fact]
        public void EmailAddressIsValid()
        {
            Assert.True(EmailAddress.IsValid("rates@example.com"));
            Assert.False(EmailAddress.IsValid("rates@example"));
            Assert.False(EmailAddress.IsValid(" "));
        }

        [Fact]
        public void RegistrationModuleIsValidForExactlyOneKnownModule()
        {
            Assert.True(RegistrationModule.IsValid(new[] { RegistrationModule.EuropeanCentralBank }));
            // Two known modules together fail, and a lowercase name fails too, so the check needs
            // exactly one entry that equals a known constant.
            Assert.False(RegistrationModule.IsValid(new[] { RegistrationModule.Yahoo, RegistrationModule.BankOfCanada }));
            Assert.False(RegistrationModule.IsValid(new[] { "yahoo" }));
        }

        [Fact]
        public void SetSqlStatementQuotesTheSystemDatabase()
        {
            using (var command = new SqlCommand())
            {
                // The bracketed placeholder database is replaced by the given name, and a closing
                // bracket inside it is doubled, so "Sys]Db" becomes "[Sys]]Db]" and cannot end the
                // quoted name early.
                command.SetSqlStatement("SELECT CURNCYID FROM [DYNAMICS].dbo.MC40200", "Sys]Db");
                Assert.Equal("SELECT CURNCYID FROM [Sys]]Db].dbo.MC40200", command.CommandText);
                Assert.Equal(CommandType.Text, command.CommandType);

                // A whitespace-only database name is refused with ArgumentNullException, not just
                // a null one.
                Assert.Throws<ArgumentNullException>(() => command.SetSqlStatement("SELECT 1", " "));
            }
        }

        [Fact]
        public void SqlParametersCarryNullAndScale()
        {
            using (var command = new SqlCommand())
            {
                // A null string is stored as DBNull.Value, which ADO.NET sends as SQL NULL.
                Assert.Equal(DBNull.Value, command.AddString("@CURNCYID", 15, null).Value);

                // The decimal helper fixes precision 19 and scale 7, so 1.2345678 keeps all seven
                // fractional digits.
                var rate = command.AddDecimal7("@XCHGRATE", 1.2345678m);
                Assert.Equal(19, rate.Precision);
                Assert.Equal(7, rate.Scale);
            }
        }

        [Fact]
        public void SerializableStringDictionaryReadsBackWhatItWrites()
        {
            var dictionary = new SerializableStringDictionary { { "Main", "Left" }, { "Grid", "2,0,0,120" } };
            var text = new StringWriter();
            // WriteXml writes only the entries, so the test supplies the enclosing element itself,
            // and ReadXml below is given a reader that starts before that element.
            using (var writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("Items");
                dictionary.WriteXml(writer);
                writer.WriteEndElement();
            }

            var copy = new SerializableStringDictionary();
            using (var reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                copy.ReadXml(reader);
            }

            Assert.Equal(2, copy.Count);
            Assert.Equal("Left", copy["Main"]);
            Assert.Equal("2,0,0,120", copy["Grid"]);
        }

        [Fact]
        public void CollectionExtensions()
        {
            Assert.True("EUR".In("USD", "EUR"));
            // With no candidates, In returns false.
            Assert.False("EUR".In());

            var collection = new Collection<int> { 1 };
            collection.AddAll(new[] { 2, 3 });
            Assert.Equal(new[] { 1, 2, 3 }, collection);
            Assert.Throws<ArgumentNullException>(() => collection.AddAll(null));
        }

        [Fact]
        public void HttpExtensions()
        {
            using (var response = new HttpResponseMessage())
            {
                response.Headers.Add("X-Rates-Date", "2021-06-28");
                // The lookup ignores the case of the header name, and a missing header yields null
                // instead of throwing.
                Assert.Equal("2021-06-28", response.Headers.GetValuesOrDefault("x-rates-date").Single());
                Assert.Null(response.Headers.GetValuesOrDefault("X-Missing"));

                response.Content = new StringContent("rates");
                // Content without a Content-Disposition header gives no attachment name.
                Assert.Null(response.GetAttachmentName());

                response.Content = new ByteArrayContent(new byte[1]);
                response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                response.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = "rates.csv" };
                Assert.Equal("rates.csv", response.GetAttachmentName());
            }
        }
    }
}
