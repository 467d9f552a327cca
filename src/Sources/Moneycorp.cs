/*
 * Requests buy and sell rates for a configured base currency against a list of term currencies,
 * then adds one rate per returned entry. All rates share the response's single date and time,
 * paired with UTC. In test mode the term list is fixed; otherwise it is built from the currencies
 * of the enabled exchange tables. A configured account id adds an id parameter to the query. The
 * raw JSON is reformatted into Response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxsaRen.ExchangeRateImport.Sources
{
  public class Moneycorp : Source
  {
    // https://corpdevdocs.moneycorp.com/reference/get_exchangerates
    // https://corpdevdocs.moneycorp.com/reference/get_exchangerate

    // Format: https://corpapi.moneycorp.com/exchangerates/{base}/?terms={terms}

    private const string BaseUrl = "https://corpapi.moneycorp.com/exchangerates/{0}/?terms={1}";
    private const string BaseUrlWithAccountId = "https://corpapi.moneycorp.com/exchangerates/{0}/?terms={1}&id={2}";

    public Moneycorp(Config config)
      : base(config)
    {
    }

    public override async Task GetRatesAsync()
    {
      string url;
      string json;

      List<string> requestedCurrencies;

      // Use this for testing purposes... and do not change it... otherwise the test cases will break
      if (IsTest)
      {
        // The base currency is taken out of the fixed list, so with GBP as the base the request
        // asks for the other seven.
        requestedCurrencies = new List<string>() { "AUD", "CAD", "EUR", "GBP", "NZD", "SGD", "USD", "ZAR" };
        requestedCurrencies.Remove(Config.MoneycorpBaseCurrency);
      }
      else
      {
        requestedCurrencies = new List<string>();
        // Each enabled table's currency id is matched case-insensitively in Config.Currencies. The
        // base currency and repeats are left out, so two EUR tables and one base-currency table
        // give only "EUR".
        foreach (ExchangeTable item in Config.ExchangeTables.Where(e => !e.IsDisabled))
        {
          string currencyCode = Config.Currencies.FirstOrDefault(c => c.CurrencyId.Equals(item.CurrencyId, StringComparison.OrdinalIgnoreCase))?.CurrencyCode;

          if (!currencyCode.Equals(Config.MoneycorpBaseCurrency, StringComparison.OrdinalIgnoreCase) && !requestedCurrencies.Contains(currencyCode))
          {
            requestedCurrencies.Add(currencyCode);
          }
        }
      }

      if (Config.MoneycorpAccountId == null)
      {
        // For example, base GBP with terms EUR and USD gives the path GBP/ and the query
        // terms=EUR,USD.
        url = string.Format(BaseUrl, Config.MoneycorpBaseCurrency, string.Join(",", requestedCurrencies));
      }
      else
      {
        url = string.Format(BaseUrlWithAccountId, Config.MoneycorpBaseCurrency, string.Join(",", requestedCurrencies), Config.MoneycorpAccountId);
      }

      Log.DiagWrite($"Getting exchange rates from service address {url} for import type {Config.Source}");

      using (HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Get, url))
      {
        requestMessage.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

        using (HttpResponseMessage responseMessage = await ExchangeRateImport.HttpClient.SendAsync(requestMessage).ConfigureAwait(false))
        {
          if (responseMessage.IsSuccessStatusCode)
          {
            json = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
          }
          else
          {
            throw new Exception("HttpClient response failed: " + responseMessage.ReasonPhrase);
          }
        }
      }

      Log.DiagWrite("Creating time zone object for 'UTC'");

      TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById("UTC");

      JObject jsonResponse = JObject.Parse(json);

      // Each element of data.requested becomes a tuple of base, terms, buy and sell strings, and a
      // missing field becomes null. The query is lazy, so it is enumerated once by Count and again
      // by the loop.
      IEnumerable<(string Base, string CurrencyCode, string BuyRate, string SellRate)> jsonRates = jsonResponse?.SelectToken("data.requested")?.Select(s => (s["base"]?.ToString(), s["terms"]?.ToString(), s["buy"]?.ToString(), s["sell"]?.ToString()));
      DateTime? dateTime = jsonResponse?.SelectToken("data.dateTime")?.Value<DateTime>();
      DateTime responseDateTime = dateTime.GetValueOrDefault();
      // Rates are added only when a date time was present and at least one entry came back.
      // Otherwise ExchangeRates is left unchanged, but Response is still set.
      if (dateTime.HasValue && jsonRates != null && jsonRates.Count() > 0)
      {
        // The date and time are formatted from the parsed value as it is and paired with the UTC
        // zone; the base field of each tuple is not passed on.
        string date = responseDateTime.ToString("yyyy-MM-dd");
        string time = responseDateTime.ToString("HH:mm:ss");

        foreach ((string Base, string CurrencyCode, string BuyRate, string SellRate) in jsonRates)
        {
          ExchangeRates.Add(new ExchangeRate(CurrencyCode, date, time, timeZone, BuyRate, SellRate));
        }
      }

      Response = JsonUtility.Reformat(json);
    }

    internal static readonly string[] RateTypeItems = new string[] { "Buy", "Sell" };
  }
}
