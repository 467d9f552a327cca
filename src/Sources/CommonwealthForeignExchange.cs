/*
 * Deserializes a rates XML document into this class, then turns each currency element into an
 * ExchangeRate. Every rate shares the document's single date and time and the Eastern time zone.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace IxsaRen.ExchangeRateImport.Sources
{
    [XmlRoot(ElementName = "rates", Namespace = "http://clients.comfex.com")]
    public class CommonwealthForeignExchange
    {
        [XmlElement(ElementName = "rate_type")]
        public String RateType { get; set; }

        [XmlElement(ElementName = "date")]
        public String Date { get; set; }

        [XmlElement(ElementName = "time")]
        public String Time { get; set; }

        [XmlElement(ElementName = "currency")]
        public Collection<CurrencyObj> Currency { get; set; }

        [XmlIgnore]
        public Collection<ExchangeRate> ExchangeRates { get; private set; }

        public static CommonwealthForeignExchange Create(string xml)
		{
			CommonwealthForeignExchange commonwealthForeignExchange = XmlUtility.DeserializeObject<CommonwealthForeignExchange>(xml);
            // The serializer ignores ExchangeRates, so it stays null until it is created here,
            // before the loop fills it.
            commonwealthForeignExchange.ExchangeRates = new Collection<ExchangeRate>();
            Log.DiagWrite("Creating time zone object for 'Eastern Standard Time'");
            // FindSystemTimeZoneById throws TimeZoneNotFoundException when the host has no zone
            // with this id.
            TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");

            // Each rate takes the document-level Date and Time strings, not a per-currency time.
            foreach (CurrencyObj currencyObj in commonwealthForeignExchange.Currency)
            {
                commonwealthForeignExchange.ExchangeRates.Add(new ExchangeRate(currencyObj.CurrencyCode, commonwealthForeignExchange.Date, commonwealthForeignExchange.Time, timeZone, currencyObj.Rate));
            }

            return commonwealthForeignExchange;
		}

	    /// <summary>
	    /// One currency element; Rate keeps the raw text and is passed to ExchangeRate unparsed.
	    /// </summary>
	    public class CurrencyObj
	    {
            [XmlElement(ElementName = "sym")]
            public String CurrencyCode { get; set; }

            [XmlElement(ElementName = "rate")]
            public string Rate { get; set; }
        }
    }
}
