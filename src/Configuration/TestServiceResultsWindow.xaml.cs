/*
 * Runs one test fetch from the configured rate service and shows the raw response with the number
 * of rates parsed. The constructor shows a working message and starts the test from the Loaded
 * event, so the window is already visible while the fetch is awaited. TestAsync builds the
 * matching source, marks it as a test and packs its response, rate count and any error into a
 * WebResult. DisplayResults then renders that result and turns each missing part into red,
 * semi-bold text.
 */
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using IxsaRen.ExchangeRateImport.Sources;

namespace IxsaRen.ExchangeRateImport.Configuration
{
    /// <summary>
    /// Interaction logic for TestServiceResultsWindow.xaml
    /// </summary>
    public partial class TestServiceResultsWindow : Window
    {
        #region Class
        /// <summary>
        /// Carries one test outcome. A null Result or RatesParsed marks the part that could not be
        /// obtained, and ErrorMessage gives the reason.
        /// </summary>
        private class WebResult
        {
            public WebResult(string result, int? ratesParsed, string errorMessage)
            {
                this.Result = result;
                this.RatesParsed = ratesParsed;
                this.ErrorMessage = errorMessage;
            }

            public string Result { get; private set; }
            public int? RatesParsed { get; private set; }
            public string ErrorMessage { get; private set; }
        }
        #endregion

        #region Constructor
        public TestServiceResultsWindow(Config config)
        {
            this.InitializeComponent();

            this.Results.Content = "Working . . .";

            this.Loaded += async (s, e) =>
            {
                var result = await this.TestAsync(config);
                this.DisplayResults(result);
            };

            this.okButton.Click += (s, e) =>
            {
                this.Close();
            };
        }
        #endregion

        #region TestAsync
        private async Task<WebResult> TestAsync(Config config)
        {
            try
            {
                string errorMessage = null;

                Source source = null;
                try
                {
                    switch (config.Source)
                    {
                        case ExchangeRateSource.BankOfCanada:
                            source = new BankOfCanada(config);
                            break;

                        case ExchangeRateSource.Moneycorp:
                            source = new Moneycorp(config);
                            break;

                        case ExchangeRateSource.EuropeanCentralBank:
                            source = new EuropeanCentralBank(config);
                            break;

                        case ExchangeRateSource.OpenExchangeRates:
                            source = new OpenExchangeRates(config);
                            break;

                        default:
                            // Reached for None or any unlisted value. Because no source is made,
                            // both Result and RatesParsed stay null, so this message appears in
                            // both places.
                            errorMessage = $"Parsing Rates:\r\nInvalid Service: {config.Source}";
                            break;
                    }

                    if (source != null)
                    {
                        source.IsTest = true;
                        await source.GetRatesAsync();
                    }
                }
                catch (Exception exception)
                {
                    errorMessage = exception.Message;
                }

                // Built even after the fetch threw, so any response the source already holds is
                // still shown alongside the error message.
                return new WebResult(source?.Response, source?.ExchangeRates.Count, errorMessage);
            }
            catch (Exception exception)
            {
                // Catches failures while reading the source's results, such as a null rate list,
                // which the inner catch does not cover.
                return new WebResult(null, null, exception.Message);
            }
        }
        #endregion

        #region DisplayResults
        private void DisplayResults(WebResult webResult)
        {
            if (webResult.Result != null)
            {
                this.Results.Content = webResult.Result;
                this.RatesParsedBorder.Visibility = Visibility.Visible;
            }
            else
            {
                // A source that was built but produced no response and raised no error ends up
                // here as Unknown.
                this.Results.Content = webResult.ErrorMessage ?? "Unknown";
                this.Results.Foreground = new SolidColorBrush(Colors.Red);
                this.Results.FontSize = 14;
                this.Results.FontWeight = FontWeights.SemiBold;
            }

            if (webResult.RatesParsed != null)
            {
                this.RatesParsed.Text = $"Rates Parsed: {webResult.RatesParsed}";
            }
            else
            {
                this.RatesParsed.Text = webResult.ErrorMessage ?? "Unknown";
                this.RatesParsed.Foreground = new SolidColorBrush(Colors.Red);
                this.RatesParsed.FontSize = 14;
                this.RatesParsed.FontWeight = FontWeights.SemiBold;
            }
        }
        #endregion
    }
}
