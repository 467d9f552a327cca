/*
 * Downloads euro reference rates from the ECB XML feed and adds one ExchangeRate per currency to
 * ExchangeRates. With no Date it reads the daily file and takes the day whose time attribute sorts
 * highest. With a Date it reads the 90-day history file and picks the day matching Date. Each rate
 * is stamped at 14:15 Central European time, and the reformatted raw XML is stored in Response.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace IxsaRen.ExchangeRateImport.Sources
{
	public class EuropeanCentralBank : Source
	{
		private const string BaseUrl = "https://www.ecb.europa.eu/stats/eurofxref/eurofxref-daily.xml";
		private const string HistoryBaseUrl = "https://www.ecb.europa.eu/stats/eurofxref/eurofxref-hist-90d.xml";

		public EuropeanCentralBank(Config config) : base(config)
		{

		}

		public override async Task GetRatesAsync()
		{
			var url = Date == null ? BaseUrl : HistoryBaseUrl;
			Log.DiagWrite($"Getting exchange rates from service address {url} for import type {Config.Source}");

			string response;
			using (var requestMessage = new HttpRequestMessage(HttpMethod.Get, url))
			{
				requestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("text/xml"));
				using (var responseMessage = await ExchangeRateImport.HttpClient.SendAsync(requestMessage).ConfigureAwait(false))
				{
					// A non-success status throws, so nothing is parsed or added.
					if (responseMessage.IsSuccessStatusCode)
						response = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
					else
						throw new Exception("HttpClient response failed: " + responseMessage.ReasonPhrase);
				}
			}

			// Per ECB, all rates are reference prices around 2:15pm central europe time
			Log.DiagWrite("Creating time zone object for 'Central European Standard Time'");
			// FindSystemTimeZoneById takes a Windows zone id and throws if the zone is not found.
			var centralEuropeTimeZone = TimeZoneInfo.FindSystemTimeZoneById("Central European Standard Time");
			string time = "14:15:00";

			var document = XDocument.Parse(response);
			var xmlns = new XmlNamespaceManager(new NameTable());
			xmlns.AddNamespace("gesmes", "http://www.gesmes.org/xml/2002-08-01");
			xmlns.AddNamespace("ns", "http://www.ecb.int/vocabulary/2002-08-01/eurofxref");

			// Selects one Cube element per day; each holds per-currency Cube children with
			// currency and rate attributes.
			var ecbRates = document?.XPathSelectElements("/gesmes:Envelope/ns:Cube/ns:Cube", xmlns);
			if (ecbRates != null)
			{
				var ratesElement = !Date.HasValue
					? ecbRates.OrderByDescending(d => d.Attribute("time")?.Value).FirstOrDefault() // Get the latest rates
					: ecbRates.FirstOrDefault(r => IsSelectedDate(r.Attribute("time")?.Value)); // Get selected date exchange rates
				// If no day matches the selected date, no rates are added, but Response is still
				// set.
				if (ratesElement != null)
				{
					foreach (var exchangeRate in ratesElement.XPathSelectElements("ns:Cube", xmlns).Select(c => new ExchangeRate(c.Attribute("currency")?.Value, ratesElement.Attribute("time")?.Value, time, centralEuropeTimeZone, c.Attribute("rate")?.Value)) )
					{
						ExchangeRates.Add(exchangeRate);
					}
				}
			}
			Response = XmlUtility.Reformat(response);
		}

		bool IsSelectedDate(string date)
		{
			// An unparseable date attribute counts as no match.
			if (DateTime.TryParse(date, out var d))
				return d.Date == Date.Value.Date;
			return false;
		}
	}
}
