/*
 * Base for rate sources. Each holds its Config, an optional Date and an IsTest flag, and an
 * ExchangeRates collection created empty here. Derived classes implement GetRatesAsync and alone
 * can set Response.
 */
namespace IxsaRen.ExchangeRateImport {
    using System;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;

    public abstract class Source {

        // constructor
        protected Source(Config config) {

            this.Config = config;
            this.ExchangeRates = new Collection<ExchangeRate>();
        }

        public Config Config { get; }

        public DateTime? Date { get; set; }

        public Collection<ExchangeRate> ExchangeRates { get; }

        public abstract Task GetRatesAsync();

        public bool IsTest { get; set; }

        public string Response { get; protected set; }

    }// class Source
}
