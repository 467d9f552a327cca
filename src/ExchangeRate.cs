using System;
using System.Globalization;

namespace IxsaRen.ExchangeRateImport
{
    /// <summary>
    /// One rate of a service's response. The date (yyyy-MM-dd) and time (HH:mm:ss) are read in the
    /// service's time zone and kept as the local time of the machine that imports; rates are read
    /// with the invariant culture, an exponent allowed. A date or rate that does not parse throws.
    /// </summary>
    public class ExchangeRate
    {
        /// <summary>
        /// A service that quotes one rate gives it to both buy and sell.
        /// </summary>
        public ExchangeRate(string currencyCode, string date, string time, TimeZoneInfo timeZone, string rate)
            : this(currencyCode, date, time, timeZone, rate, rate)
        {
        }

        public ExchangeRate(string currencyCode, string date, string time, TimeZoneInfo timeZone, string buyRate, string sellRate)
        {
            var sourceDateTime = DateTime.ParseExact($"{date} {time}", "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

            this.CurrencyCode = currencyCode;
            this.DateTime = TimeZoneInfo.ConvertTime(sourceDateTime, timeZone, TimeZoneInfo.Local);
            this.BuyRate = ParseRate(buyRate);
            this.SellRate = ParseRate(sellRate);
        }

        public string CurrencyCode { get; }

        public DateTime DateTime { get; }

        public decimal BuyRate { get; }

        public decimal SellRate { get; }

        private static decimal ParseRate(string rate)
        {
            return decimal.Parse(rate, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
