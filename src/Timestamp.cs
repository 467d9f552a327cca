using System;
using System.Globalization;

namespace IxsaRen.ExchangeRateImport
{
    /// <summary>
    /// A Unix time in seconds, as a service's JSON gives it; Json.NET reads it through the
    /// conversion from long.
    /// </summary>
    public class Timestamp
    {
        private readonly long seconds;

        public Timestamp(long seconds)
        {
            this.seconds = seconds;
        }

        public static implicit operator Timestamp(long seconds)
        {
            return new Timestamp(seconds);
        }

        /// <summary>
        /// The instant in UTC, formatted with the invariant culture.
        /// </summary>
        public string ToDateTimeString(string format)
        {
            return DateTimeOffset.FromUnixTimeSeconds(this.seconds).UtcDateTime.ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
