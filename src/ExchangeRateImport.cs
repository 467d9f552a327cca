/*
 * Entry point that either runs a rate import without a window or opens the WPF window, depending
 * on AppSettings built from the arguments. The import path blocks on RunAsync and maps its
 * ReturnCode to the process exit code. Unhandled exceptions from the AppDomain, and from the
 * dispatcher in window mode, are logged before the process exits. A lazily created HttpClient with
 * a custom handler and a per-config alert map are kept in static fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Windows;

namespace IxsaRen.ExchangeRateImport
{
    internal partial class ExchangeRateImport
    {
        /// <summary>
        /// Alerts grouped by Config; the map is created by the first AddAlert call.
        /// </summary>
        private static Dictionary<Config, List<GetRatesAlert>> alerts;
        private static HttpClient httpClient;
        private static Handler handler;

        // Main application HttpClient
        internal static HttpClient HttpClient
        {
            get
            {
                // Created on first access and then reused for every later request.
                if (httpClient == null)
                {
                    handler = new Handler();
                    httpClient = new HttpClient(handler);
                }
                return httpClient;
            }
        }

        [STAThread]
        private static int Main(string[] args)
        {
            // Handle unhandled exceptions by logging and exiting abort.
            AppDomain.CurrentDomain.UnhandledException += UnhandledException;

            // Populate AppSettings from command line, registry, and cache.
            AppSettings.Initialize(args);

            // Logging starts only after AppSettings.Initialize, because Log reads IsDiag and
            // LogPathname from AppSettings.
            Log.DiagWrite($"Program starting: {Environment.CommandLine}");
            Log.DiagWrite($"Program Info - Assembly Version: {AssemblyVersionInfo.Version}, File Version: {AssemblyVersionInfo.FileVersion}, Product Version: {AssemblyVersionInfo.ProductVersion}, Release Date: {AssemblyVersionInfo.ReleaseDate}");

            if (AppSettings.IsGetRates)
            {
                Log.DiagWrite("Creating ImportRates");
                var importRates = new ImportRates();

                Log.DiagWrite($"ImportRates.Run(GetRatesItems) starting with {AppSettings.GetRatesItems?.Count.ToString() ?? "null"} items");
                // Blocks the STA thread until the import finishes; ConfigureAwait(false) lets
                // continuations run without waiting for this blocked thread.
                var returnCode = importRates.RunAsync(AppSettings.GetRatesItems).ConfigureAwait(false).GetAwaiter().GetResult();
                Log.DiagWrite($"ImportRates.Run() finished with ReturnCode {returnCode}");

                // Only warnings and errors pass through as they are; every other ReturnCode exits
                // as Okay.
                return returnCode == ReturnCode.ImportHadWarnings
                    ? (int)ReturnCode.ImportHadWarnings
                    : returnCode == ReturnCode.ImportHadErrors ? (int)ReturnCode.ImportHadErrors : (int)ReturnCode.Okay;
            }

            Log.DiagWrite("Opening Main window");
            var app = new App();
            // Attached after App is constructed, because Application.Current is null until then.
            Application.Current.DispatcherUnhandledException += UnhandledException;
            app.Run();

            Log.DiagWrite("Main window closed, program ending");
            return (int)ReturnCode.Okay;
        }

        /// <summary>
        /// The parameter is typed object so that one method can handle both the AppDomain event and
        /// the dispatcher event; the message text depends on which args type arrives.
        /// </summary>
        private static void UnhandledException(object sender, object e)
        {
            // Log exception and exit with abort code (255).
            var message = e is UnhandledExceptionEventArgs args
                ? $"Unhandled Exception: {args.ExceptionObject}"
                : e is System.Windows.Threading.DispatcherUnhandledExceptionEventArgs exceptionEventArgs
                    ? $"Unhandled Exception (Dispatcher): {exceptionEventArgs.Exception}"
                    : $"Unknown unhandled exception type: {e}";

            try
            {
                Log.Write(message);
            }
            catch
            {
                // If writing the log throws, the process exits with LoggingFailed instead.
                System.Environment.Exit((int)ReturnCode.LoggingFailed);
            }

            System.Environment.Exit((int)ReturnCode.UnhandledException);
        }

        private static void AddAlert(Config config, GetRatesAlert alert)
        {
            if (alerts == null)
                alerts = new Dictionary<Config, List<GetRatesAlert>>();

            // Each Config key gets its own list the first time it receives an alert, and the
            // lookup uses Config's equality.
            if (!alerts.ContainsKey(config))
                alerts.Add(config, new System.Collections.Generic.List<GetRatesAlert>());

            alerts[config].Add(alert);
        }

        private class Handler : WebRequestHandler
        {
            public Handler()
            {
                ClientCertificateOptions = ClientCertificateOption.Manual; // Client certificates is a code path we (or the vendor) won't be using.
                ServerCertificateValidationCallback = ServerCertificateValidation;
                // Responses are neither read from nor stored in the cache.
                CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
            }

            private static bool ServerCertificateValidation(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors errors)
            {
                // The server certificate is accepted only when chain and name checks reported no
                // errors.
                return errors == SslPolicyErrors.None;
            }
        }
    }
}
