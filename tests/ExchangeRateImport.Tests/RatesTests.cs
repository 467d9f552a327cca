/*
 * Checks how rate sources turn feed text into ExchangeRate values: parsing of dates, times and
 * rates in a given time zone, pretty-printing of XML and JSON, Unix timestamps, and the Yahoo and
 * Commonwealth Foreign Exchange XML parsers. Expected instants are compared in UTC, so the facts
 * hold whatever the machine's own time zone.
 */
using System;
using Newtonsoft.Json.Linq;
using IxsaRen.ExchangeRateImport.Sources;
using Xunit;

namespace IxsaRen.ExchangeRateImport.Tests
{
    public class RatesTests
    {
        /// <summary>
        /// Resolved once for the class; if the machine cannot resolve this Windows zone id,
        /// FindSystemTimeZoneById throws and the class's tests cannot run.
        /// </summary>
        private static readonly TimeZoneInfo Eastern = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");

        [Fact]
        public void ExchangeRateKeepsTheSourceInstantInLocalTime()
        {
            var rate = new ExchangeRate("USD", "2021-06-28", "16:30:00", Eastern, "1.2345");

            // 16:30 in New York in summer (UTC-4) is 20:30 UTC.
            Assert.Equal(new DateTime(2021, 6, 28, 20, 30, 0, DateTimeKind.Utc), rate.DateTime.ToUniversalTime());
            // The instant is held in machine local time, so its Kind is Local whatever zone the
            // feed used.
            Assert.Equal(DateTimeKind.Local, rate.DateTime.Kind);
            Assert.Equal("USD", rate.CurrencyCode);
        }

        [Fact]
        public void ExchangeRateParsesInvariantRatesWithExponentAndBuyAndSell()
        {
            // Rates parse with exponent notation, 1.5E-3 giving 0.0015, and a single rate fills
            // both buy and sell.
            var single = new ExchangeRate("EUR", "2021-06-28", "14:15:00", TimeZoneInfo.Utc, "1.5E-3");
            Assert.Equal(0.0015m, single.BuyRate);
            Assert.Equal(0.0015m, single.SellRate);

            var buyAndSell = new ExchangeRate("GBP", "2021-06-28", "14:15:00", TimeZoneInfo.Utc, "1.25", "1.5");
            Assert.Equal(1.25m, buyAndSell.BuyRate);
            Assert.Equal(1.5m, buyAndSell.SellRate);
        }

        [Fact]
        public void ExchangeRateThrowsOnARateOrDateThatDoesNotParse()
        {
            // A comma decimal separator and a day-first date both throw FormatException, so
            // parsing follows the invariant culture and a year-month-day date.
            Assert.Throws<FormatException>(() => new ExchangeRate("EUR", "2021-06-28", "14:15:00", TimeZoneInfo.Utc, "1,5"));
            Assert.Throws<FormatException>(() => new ExchangeRate("EUR", "28/06/2021", "14:15:00", TimeZoneInfo.Utc, "1.5"));
        }

        [Fact]
        public void ReformatIndentsXmlAndJsonAndHandsBackOtherText()
        {
            // The expected text uses Environment.NewLine so the two-space indentation compares
            // equal on any platform, and input that does not parse comes back unchanged.
            Assert.Equal("<a>\r\n  <b>1</b>\r\n</a>".Replace("\r\n", Environment.NewLine), XmlUtility.Reformat("<a><b>1</b></a>"));
            Assert.Equal("not xml", XmlUtility.Reformat("not xml"));

            Assert.Equal("{\r\n  \"a\": 1\r\n}".Replace("\r\n", Environment.NewLine), JsonUtility.Reformat("{\"a\":1}"));
            Assert.Equal("{not json", JsonUtility.Reformat("{not json"));
        }

        [Fact]
        public void TimestampFromJsonFormatsInUtc()
        {
            // Timestamp is built from a JSON number of seconds since the Unix epoch: 1624910400
            // leaves 72000 seconds past midnight, which is 20:00:00 in UTC.
            var timestamp = JObject.Parse("{\"timestamp\": 1624910400}")["timestamp"].ToObject<Timestamp>();

            Assert.Equal("2021-06-28 20:00:00", timestamp.ToDateTimeString("yyyy-MM-dd HH:mm:ss"));
        }

        [Fact]
        public void YahooCreateKeepsOnlyUsdQuotes()
        {
            var xml = "<list version=\"1.0\"><resources>"
                + "<resource classname=\"Quote\"><field name=\"name\">USD/EUR</field><field name=\"price\">0.84</field><field name=\"utctime\">2021-06-28T20:00:00+0000</field></resource>"
                + "<resource classname=\"Quote\"><field name=\"name\">GOLD</field><field name=\"price\">1780</field><field name=\"utctime\">2021-06-28T20:00:00+0000</field></resource>"
                + "<resource classname=\"Other\"><field name=\"name\">USD/GBP</field><field name=\"price\">0.72</field><field name=\"utctime\">2021-06-28T20:00:00+0000</field></resource>"
                + "</resources></list>";

            var yahoo = Yahoo.Create(xml);

            // Only the first resource survives: the GOLD quote is dropped, as is the USD/GBP entry
            // whose classname is not Quote, and the currency code is the part after "USD/".
            var rate = Assert.Single(yahoo.ExchangeRates);
            Assert.Equal("EUR", rate.CurrencyCode);
            Assert.Equal(0.84m, rate.BuyRate);
            Assert.Equal(new DateTime(2021, 6, 28, 20, 0, 0, DateTimeKind.Utc), rate.DateTime.ToUniversalTime());
        }

        [Fact]
        public void CommonwealthForeignExchangeCreateStampsEachCurrencyAtEasternTime()
        {
            var xml = "<rates xmlns=\"http://clients.comfex.com\"><rate_type>mid</rate_type><date>2021-01-15</date><time>10:00:00</time>"
                + "<currency><sym>EUR</sym><rate>0.82</rate></currency>"
                + "<currency><sym>CAD</sym><rate>1.27</rate></currency></rates>";

            var feed = CommonwealthForeignExchange.Create(xml);

            // All currencies share the feed's single date and time, and they keep the order in
            // which they appear.
            Assert.Equal(2, feed.ExchangeRates.Count);
            Assert.Equal("CAD", feed.ExchangeRates[1].CurrencyCode);
            Assert.Equal(1.27m, feed.ExchangeRates[1].BuyRate);
            // 10:00 in New York in winter (UTC-5) is 15:00 UTC.
            Assert.Equal(new DateTime(2021, 1, 15, 15, 0, 0, DateTimeKind.Utc), feed.ExchangeRates[0].DateTime.ToUniversalTime());
        }
    }
}
