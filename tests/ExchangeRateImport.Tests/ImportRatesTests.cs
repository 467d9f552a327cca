/*
 * Tests GetRate's cross-rate arithmetic. Per-base quotes divide the functional quote by the
 * currency's quote, and base-per-unit quotes divide the other way. The base counts as 1, only
 * "Sell" picks sell rates, and a currency with no rate gives null. Rate builds every quote at one
 * fixed UTC time.
 */
using System;
using Xunit;
using ImportRates = IxsaRen.ExchangeRateImport.ExchangeRateImport.ImportRates;

namespace IxsaRen.ExchangeRateImport.Tests
{
    public class ImportRatesTests
    {
        private static ExchangeRate Rate(string currencyCode, string buyRate, string sellRate)
        {
            // With Utc as the source zone, the conversion to local time can be undone with
            // ToUniversalTime.
            return new ExchangeRate(currencyCode, "2021-06-28", "14:15:00", TimeZoneInfo.Utc, buyRate, sellRate);
        }

        [Fact]
        public void GetRateCrossesThroughTheBaseForBothKindsOfQuote()
        {
            // Units of a currency per US dollar, as Open Exchange Rates quotes them.
            var perBase = new[] { Rate("EUR", "0.8", "0.8"), Rate("GBP", "0.5", "0.5") };
            var cross = ImportRates.GetRate(perBase, "USD", "EUR", "GBP", null, false);
            // 0.5 / 0.8 = 0.625 GBP per EUR.
            Assert.Equal(0.625m, cross.Value.Rate);
            Assert.Equal(new DateTime(2021, 6, 28, 14, 15, 0, DateTimeKind.Utc), cross.Value.DateTime.ToUniversalTime());

            // The base currency's own rate is 1.
            Assert.Equal(0.8m, ImportRates.GetRate(perBase, "USD", "USD", "EUR", null, false).Value.Rate);
            // Likewise EUR to USD is 1 / 0.8 = 1.25.
            Assert.Equal(1.25m, ImportRates.GetRate(perBase, "USD", "EUR", "USD", null, false).Value.Rate);

            // Canadian dollars per unit of a currency, as Bank of Canada quotes them.
            var basePerUnit = new[] { Rate("USD", "1.25", "1.25"), Rate("EUR", "1.5", "1.5") };
            // Base per unit divides the other way: 1.5 / 1.25 = 1.2 USD per EUR.
            Assert.Equal(1.2m, ImportRates.GetRate(basePerUnit, "CAD", "EUR", "USD", null, true).Value.Rate);
            // CAD is the base and quotes 1, so 1.25 / 1 = 1.25.
            Assert.Equal(1.25m, ImportRates.GetRate(basePerUnit, "CAD", "USD", "CAD", null, true).Value.Rate);
        }

        [Fact]
        public void GetRateTakesSellRatesOnlyForSell()
        {
            var moneycorp = new[] { Rate("EUR", "0.8", "0.9") };

            // Sell takes 0.9 for EUR; USD is the base, so 0.9 / 1.
            Assert.Equal(0.9m, ImportRates.GetRate(moneycorp, "USD", "USD", "EUR", "Sell", false).Value.Rate);
            // Any other RateType takes the buy rate: 0.8 / 1.
            Assert.Equal(0.8m, ImportRates.GetRate(moneycorp, "USD", "USD", "EUR", "Buy", false).Value.Rate);
        }

        [Fact]
        public void GetRateIsNullForACurrencyWithoutARate()
        {
            var rates = new[] { Rate("EUR", "0.8", "0.8") };

            // JPY has no rate, so the result is null whether JPY is the currency or the functional
            // currency.
            Assert.Null(ImportRates.GetRate(rates, "USD", "JPY", "EUR", null, false));
            Assert.Null(ImportRates.GetRate(rates, "USD", "EUR", "JPY", null, false));
        }
    }
}
