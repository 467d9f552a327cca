using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxsaRen.ExchangeRateImport.Configuration;
using IxsaRen.ExchangeRateImport.Sources;

namespace IxsaRen.ExchangeRateImport
{
    internal partial class ExchangeRateImport
    {
        /// <summary>
        /// The unattended run of GetRates: each named configuration's rates are fetched from its
        /// service and saved into its enabled exchange tables.
        /// </summary>
        internal class ImportRates
        {
            private bool hasErrors;

            /// <summary>
            /// ImportHadErrors when a configuration was not imported or failed, else
            /// ImportHadWarnings when any alert was raised, else Okay.
            /// </summary>
            internal async Task<ReturnCode> RunAsync(List<string> names)
            {
                var warnings = AppSettings.ValidateConfigurations();

                foreach (var name in names)
                {
                    var config = AppSettings.GetConfiguration(name);

                    // A configuration that is set up incompletely, or not registered, is not
                    // imported.
                    var configWarnings = warnings.Where(w => w.OpenConfig.ConfigurationName == config.ConfigurationName).ToList();
                    if (configWarnings.Count > 0)
                    {
                        foreach (var warning in configWarnings)
                        {
                            Log.Write(warning.Warning);
                            AddAlert(config, new GetRatesAlert(warning.Warning, warning.OpenConfig.ConfigurationTab == ConfigurationTab.Registration));
                        }

                        this.hasErrors = true;
                        continue;
                    }

                    try
                    {
                        await this.ImportAsync(config).ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        // The other configurations still run.
                        Log.Write(config, $"Import failed: {ex}");
                        this.hasErrors = true;
                    }
                }

                return this.hasErrors
                    ? ReturnCode.ImportHadErrors
                    : alerts?.Count > 0 ? ReturnCode.ImportHadWarnings : ReturnCode.Okay;
            }

            /// <summary>
            /// The rate that turns one unit of currencyCode into functionalCurrencyCode, from a
            /// service's rates against its base currency, whose own rate is 1. A service that quotes
            /// base per unit (Bank of Canada) is read the other way round. RateType "Sell" takes the
            /// sell rates, anything else the buy rates. The time is that of the service's rates.
            /// Null when either currency has no rate.
            /// </summary>
            internal static (decimal Rate, DateTime DateTime)? GetRate(IEnumerable<ExchangeRate> exchangeRates, string baseCurrencyCode, string currencyCode, string functionalCurrencyCode, string rateType, bool isBasePerUnit)
            {
                var rates = exchangeRates.ToList();

                decimal? Quote(string code)
                {
                    if (code == baseCurrencyCode)
                    {
                        return 1m;
                    }

                    var exchangeRate = rates.FirstOrDefault(r => r.CurrencyCode == code);
                    return rateType == "Sell" ? exchangeRate?.SellRate : exchangeRate?.BuyRate;
                }

                var quote = Quote(currencyCode);
                var functionalQuote = Quote(functionalCurrencyCode);
                if (quote == null || functionalQuote == null || rates.Count == 0)
                {
                    return null;
                }

                var rate = isBasePerUnit ? quote.Value / functionalQuote.Value : functionalQuote.Value / quote.Value;
                return (rate, rates.Max(r => r.DateTime));
            }

            private static Source CreateSource(Config config)
            {
                switch (config.Source)
                {
                    case ExchangeRateSource.BankOfCanada: return new BankOfCanada(config);
                    case ExchangeRateSource.Moneycorp: return new Moneycorp(config);
                    case ExchangeRateSource.EuropeanCentralBank: return new EuropeanCentralBank(config);
                    case ExchangeRateSource.OpenExchangeRates: return new OpenExchangeRates(config);
                    default: throw new InvalidOperationException($"Invalid Service: {config.Source}");
                }
            }

            private async Task ImportAsync(Config config)
            {
                var source = CreateSource(config);
                await source.GetRatesAsync().ConfigureAwait(false);
                Log.Write(config, $"{source.ExchangeRates.Count} rates received from {config.SourceName}", config.Source.Value, source.Response);

                var baseCurrencyCode = CurrencyCode(config, config.ServiceCurrencyId);
                foreach (var exchangeTable in config.ExchangeTables.Where(t => !t.IsDisabled && !string.IsNullOrWhiteSpace(t.FunctionalCurrencyId)))
                {
                    var currencyCode = CurrencyCode(config, exchangeTable.CurrencyId);
                    var functionalCurrencyCode = CurrencyCode(config, exchangeTable.FunctionalCurrencyId);
                    var rate = GetRate(source.ExchangeRates, baseCurrencyCode, currencyCode, functionalCurrencyCode, exchangeTable.RateType, config.Source == ExchangeRateSource.BankOfCanada);
                    if (rate == null)
                    {
                        var message = $"No rate for exchange table {exchangeTable.ExchangeTableId} ({currencyCode} to {functionalCurrencyCode})";
                        Log.Write(config, message);
                        AddAlert(config, new GetRatesAlert(message, false));
                        continue;
                    }

                    Dynamics.SaveExchangeRate(config, exchangeTable.ExchangeTableId, exchangeTable.CurrencyId, rate.Value.DateTime, rate.Value.Rate);
                    Log.Write(config, $"Exchange table {exchangeTable.ExchangeTableId}: {rate.Value.Rate} at {rate.Value.DateTime:yyyy-MM-dd HH:mm:ss}");
                }
            }

            private static string CurrencyCode(Config config, string currencyId)
            {
                return config.Currencies.FirstOrDefault(c => c.CurrencyId == currencyId)?.CurrencyCode;
            }
        }
    }
}
