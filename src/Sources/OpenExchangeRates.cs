/*
 * Downloads rates from the latest endpoint, or from the historical endpoint for a set date, with
 * the app id sent in the query string. It adds one rate per entry of the rates object, each
 * stamped with the response timestamp as a UTC date and time. The raw JSON is reformatted into
 * Response.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxsaRen.ExchangeRateImport.Sources
{
  public class OpenExchangeRates : Source
  {
    private const string BaseUrl = "https://openexchangerates.org/api/latest.json?app_id={0}";
    private const string DateUrl = "https://openexchangerates.org/api/historical/{0}.json?app_id={1}";

    public OpenExchangeRates(Config config)
      : base(config)
    {
    }

    public override async Task GetRatesAsync()
    {
      string url;
      // With no set date the latest endpoint is used; otherwise the date goes into the path in
      // yyyy-MM-dd form.
      if (!Date.HasValue)
      {
        url = string.Format(BaseUrl, Config.OpenExchangeRatesAppId);
      }
      else
      {
        url = string.Format(DateUrl, Date.Value.ToString("yyyy-MM-dd"), Config.OpenExchangeRatesAppId);
      }

      // The app id is masked as *** before logging. A null or empty id is logged as is, since
      // Replace throws on a null or empty search string.
      string logUrl = string.IsNullOrEmpty(Config.OpenExchangeRatesAppId) ? url : url.Replace(Config.OpenExchangeRatesAppId, "***");
      Log.DiagWrite($"Getting exchange rates from service address {logUrl} for import type {Config.Source}");

      string json;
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

      // Without a timestamp no rates are added, but Response is still set.
      Timestamp timestamp = jsonResponse?["timestamp"]?.ToObject<Timestamp>();

      if (timestamp != null)
      {
        // Rates are read as a string map, so each value stays as text and each key is used as the
        // currency code.
        System.Collections.Generic.Dictionary<string, string> currenciesJson = jsonResponse?["rates"]?.ToObject<System.Collections.Generic.Dictionary<string, string>>();
        if (currenciesJson != null)
        {
          foreach (System.Collections.Generic.KeyValuePair<string, string> item in currenciesJson)
          {
            ExchangeRates.Add(new ExchangeRate(item.Key, timestamp.ToDateTimeString("yyyy-MM-dd"), timestamp.ToDateTimeString("HH:mm:ss"), timeZone, item.Value));
          }
        }
      }

      Response = JsonUtility.Reformat(json);
    }
  }
}
