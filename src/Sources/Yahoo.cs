/*
 * Reads a list XML document of resources, each made of named fields. Only Quote resources whose
 * name starts with "USD/" are kept, and each one becomes an ExchangeRate in UTC. The nested types
 * hold the parsed tree. Computed properties on YahooResource look up fields through the string
 * indexer and reformat them into the code, date, time and rate strings that ExchangeRate takes.
 * Use Create rather than plain deserialization, since only Create fills ExchangeRates.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace IxsaRen.ExchangeRateImport.Sources
{
    [XmlRoot(ElementName = "list")]
    public class Yahoo
    {
        [XmlAttribute(AttributeName = "version")]
        public String Version { get; set; }
        [XmlElement(ElementName = "resources")]
        public YahooResources Resources { get; set; }

        [XmlIgnore]
        public Collection<ExchangeRate> ExchangeRates { get; private set; }

        public static Yahoo Create(string xml)
        {
            Yahoo yahoo = XmlUtility.DeserializeObject<Yahoo>(xml);
            // ExchangeRates is skipped by the serializer, so it is null until it is created here.
            yahoo.ExchangeRates = new Collection<ExchangeRate>();
            Log.DiagWrite("Creating time zone object for 'UTC'");
            // Date and Time below are already converted to UTC, so UTC is the zone handed to every
            // rate.
            TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById("UTC");

            // The null-conditional with ?? false treats a resource that has no name field as a
            // non-match; a name such as "USD/EUR" passes.
            foreach (var resource in yahoo.Resources.Resources.Where(r => r.ClassName == "Quote" && (r["name"]?.StartsWith("USD/") ?? false)))
            {
                ExchangeRate exchangeRate = new ExchangeRate(resource.CurrencyCode, resource.Date, resource.Time, timeZone, resource.Rate);
                yahoo.ExchangeRates.Add(exchangeRate);
            }
            return yahoo;
        }

        public class YahooResources
        {
            [XmlElement(ElementName = "resource")]
            public Collection<YahooResource> Resources { get; set; }

            public class YahooResource
            {
                [XmlAttribute(AttributeName = "classname")]
                public string ClassName { get; set; }
                [XmlElement(ElementName = "field")]
                public Collection<YahooField> Fields { get; set; }

                /// <summary>
                /// Removes every "USD/" occurrence, so "USD/EUR" gives "EUR"; a missing name yields
                /// an empty string rather than null.
                /// </summary>
                [XmlIgnore]
                public string CurrencyCode
                {
                    get
                    {
                        string name = this["name"];
                        if (name != null)
                        {
                            return name.Replace("USD/", String.Empty);
                        }
                        return String.Empty;
                    }
                }

                /// <summary>
                /// Parses utctime with the current culture and formats its UTC calendar date. A
                /// missing or unparsable value gives an empty string. A value without an offset is
                /// treated as local time by ToUniversalTime.
                /// </summary>
                [XmlIgnore]
                public String Date
                {
                    get
                    {
                        DateTime date;
                        if (DateTime.TryParse(this["utctime"], out date))
                        {
                            return date.ToUniversalTime().ToString("yyyy-MM-dd");
                        }
                        return String.Empty;
                    }
                }

                /// <summary>
                /// Formats with at least one and at most seven decimals, rounding beyond that: 2
                /// gives "2.0" and 1.23456789 gives "1.2345679". A missing or unparsable price
                /// gives an empty string.
                /// </summary>
                [XmlIgnore]
                public String Rate
                {
                    get
                    {
                        Decimal rate;
                        if (Decimal.TryParse(this["price"], out rate))
                        {
                            return rate.ToString("0.0######");
                        }
                        return String.Empty;
                    }
                }

                /// <summary>
                /// Same parse and UTC conversion as Date, but yields the 24-hour time, so both come
                /// from the one utctime field.
                /// </summary>
                [XmlIgnore]
                public String Time
                {
                    get
                    {
                        DateTime date;
                        if (DateTime.TryParse(this["utctime"], out date))
                        {
                            return date.ToUniversalTime().ToString("HH:mm:ss");
                        }
                        return String.Empty;
                    }
                }

                /// <summary>
                /// Returns the text of the first field whose name matches exactly. It returns null
                /// when no field matches or the matching field has no text, and callers rely on
                /// that null.
                /// </summary>
                [XmlIgnore]
                public string this[string fieldName]
                {
                    get
                    {
                        var field = Fields.FirstOrDefault(f => f.Name == fieldName);
                        if (field != null && field.Value != null)
                        {
                            return field.Value;
                        }
                        return null;
                    }
                }
            }

            /// <summary>
            /// One field element, made of its name attribute and its inner text.
            /// </summary>
            public class YahooField
            {
                [XmlAttribute(AttributeName = "name")]
                public string Name { get; set; }

                [XmlText]
                public String Value { get; set; }
            }
        }
    }
}
