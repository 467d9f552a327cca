/*
 * Fetches daily exchange rates as XML, picks the newest dated observation in the response, and
 * adds one rate to ExchangeRates for each series value in that observation. Each series name of
 * the form FX<code>CAD is reduced to its three-letter code. Every rate is stamped with the
 * observation's date at 16:30 Eastern time. The raw XML is reformatted into Response after
 * parsing.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.XPath;

namespace IxsaRen.ExchangeRateImport.Sources
{
  public class BankOfCanada : Source
  {
    /*
    "https://www.bankofcanada.ca/valet/docs"
    "https://www.bankofcanada.ca/valet/docs#tag/Daily-and-weekly-exchange-rates/paths/~1fx_rates_daily~1json/get"
    */

    // Format: https://www.bankofcanada.ca/valet/observations/group/{group}?start_date={start_date}&end_date={end_date}

    private const string BaseUrl = "https://www.bankofcanada.ca/valet/observations/group/fx_rates_daily/xml?start_date={0}&end_date={1}";

    public BankOfCanada(Config config)
      : base(config)
    {
    }

    public override async Task GetRatesAsync()
    {
      string url;
      string xml;

      // Without a set date, the request spans from four days ago through tomorrow. For example, on
      // a Tuesday it runs from the previous Friday to Wednesday, which still covers a recent
      // published day across a weekend.
      if (!Date.HasValue)
      {
        url = string.Format(BaseUrl, DateTime.Today.AddDays(-4).ToString("yyyy-MM-dd"), DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"));
      }
      else
      {
        // With a set date the start and end are the same, so only that day is asked for, and a day
        // with no observation adds no rates.
        url = string.Format(BaseUrl, Date.Value.ToString("yyyy-MM-dd"), Date.Value.ToString("yyyy-MM-dd"));
      }

      Log.DiagWrite($"Getting exchange rates from service address {url} for import type {Config.Source}");

      using (HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Get, url))
      {
        requestMessage.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/xml"));

        using (HttpResponseMessage responseMessage = await ExchangeRateImport.HttpClient.SendAsync(requestMessage).ConfigureAwait(false))
        {
          if (responseMessage.IsSuccessStatusCode)
          {
            xml = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
          }
          else
          {
            throw new Exception("HttpClient response failed: " + responseMessage.ReasonPhrase);
          }
        }
      }

      Log.DiagWrite("Creating time zone object for 'Eastern Standard Time'");

      string time = "16:30:00";
      TimeZoneInfo easternTimeZone = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");

      XDocument xmlDocument = XDocument.Parse(xml);

      // Dates are compared as yyyy-MM-dd text, which sorts in calendar order, so the first element
      // is the latest day. An empty list leaves the result null and no rates are added.
      XElement observationElement = xmlDocument?.XPathSelectElements("/data/observations/o")?.OrderByDescending(d => d.Attribute(XName.Get("d"))?.Value)?.FirstOrDefault();
      if (observationElement != null)
      {
        // Each v element's s attribute names its series, and its text is the rate value.
        foreach (ExchangeRate rate in observationElement.XPathSelectElements("v").Select(rateElement => new ExchangeRate(
          ParseCurrencyCode(rateElement.Attribute(XName.Get("s"))?.Value),
          observationElement.Attribute(XName.Get("d"))?.Value,
          time,
          easternTimeZone,
          rateElement.Value)))
        {
          ExchangeRates.Add(rate);
        }
      }

      Response = XmlUtility.Reformat(xml);
    }

    private static readonly Regex CurrencyCodeRegex = new Regex("^FX(?<symbol>[A-Z]{3})CAD$");

    private static string ParseCurrencyCode(string value)
    {
      Match match = CurrencyCodeRegex.Match(value ?? string.Empty);
      if (match.Success)
      {
        // The named symbol group is the pattern's only group, so it is group 1; "FXUSDCAD" yields
        // "USD", and any other series name yields null.
        return match.Groups[1].Value;
      }

      return null;
    }
  }
}
