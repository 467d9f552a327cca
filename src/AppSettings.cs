/*
 * Loads and holds process-wide settings. Initialize parses the command line, reads the install and
 * data folders from the machine registry, and builds the config, log and help paths from them. It
 * then loads the configuration collection and the reminder dates, and exits the process with a
 * ReturnCode when any step fails. Initialize must run first, because the other members read the
 * paths and collections it sets. SaveConfiguration keeps the collection sorted and rewrites the
 * whole XML file on each save. ValidateConfigurations turns incomplete or invalid settings into
 * warnings, each tied to the tab that fixes it.
 */
namespace IxsaRen.ExchangeRateImport {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Windows;
    using System.Xml;
    using Microsoft.Win32;

    internal static class AppSettings {
        /// <summary>
        /// Full path of Config.xml under AppDataPath; set by Initialize, then read by the loader
        /// and rewritten by SaveConfiguration.
        /// </summary>
        private static string ConfigPathname { get; set; }

        private const string HelpFile = @"ExchangeRateImport.chm";

        private const string ProductRegistryKey = @"SOFTWARE\IxsaRen\Exchange Rate Import";

        internal static string AppDataPath { get; private set; }

        internal static string AppPath { get; private set; }

        internal static ConfigCollection ConfigCollection { get; private set; }

        internal static string HelpPathname { get; private set; }

        /// <summary>
        /// These flags start false and are set only by Initialize, from the diag, getrates: and
        /// logsource arguments.
        /// </summary>
        internal static bool IsDiag { get; private set; }

        internal static bool IsGetRates { get; private set; }

        internal static bool IsLogSource { get; private set; }

        /// <summary>
        /// Resolved configuration names to run, in the collection's own casing; empty when no
        /// getrates argument named a known configuration.
        /// </summary>
        internal static List<string> GetRatesItems { get; private set; }

        internal static string LogPathname { get; private set; }

        /// <summary>
        /// Reminder dates per key; once loaded it holds only dates newer than 30 days back.
        /// </summary>
        internal static Dictionary<string, DateTime> RegistrationReminderDates { get; private set; }

        internal static Version Version => Assembly.GetExecutingAssembly().GetName().Version;

        /// <summary>
        /// Returns the first configuration whose name matches ignoring case, or null when none
        /// does; ConfigCollection must already be loaded.
        /// </summary>
        internal static Config GetConfiguration(string configurationName) => ConfigCollection.FirstOrDefault(c => c.ConfigurationName.Equals(configurationName, StringComparison.OrdinalIgnoreCase));

        internal static void Initialize(string[] args) {
            var getRatesItems = new List<string>();
            var commandLineError = false;
            var isGetRatesAll = false;
            // Arguments are lowercased before matching, so Diag and DIAG both count. An unknown
            // argument only marks an error here, and that error is reported after the paths below
            // are set.
            for (var ii = 0; ii < args.Length; ii++) {
                var arg = args[ii].ToLower();
                if (arg.Equals("diag")) {
                    IsDiag = true;
                } else if (arg.Equals("logsource")) {
                    IsLogSource = true;
                } else if (arg.StartsWith("getrates:")) {
                    IsGetRates = true;
                    var rateName = arg.Replace("getrates:", string.Empty);
                    // A star selects every configuration and drops names given before it; names
                    // after it are ignored. Example: getrates:a getrates:* getrates:b ends with
                    // isGetRatesAll true and an empty name list.
                    if (rateName.Equals("*")) {
                        isGetRatesAll = true;
                        getRatesItems.Clear();
                    } else if (!isGetRatesAll) {
                        getRatesItems.Add(rateName);
                    }
                } else {
                    commandLineError = true;
                }
            }

            // Arguments are already parsed at this point, so in a getrates run a missing key or
            // value shows no message box and only sets the exit code.
            var productKey = Registry.LocalMachine.OpenSubKey(ProductRegistryKey, RegistryKeyPermissionCheck.ReadSubTree);
            if (productKey == null) {
                ShowMessage("Registry Key Missing");
                Environment.Exit((int)ReturnCode.CouldNotGetRegistrySettings);
            }

            AppDataPath = (string)productKey.GetValue("AppDataPath");
            AppPath = (string)productKey.GetValue("AppPath");
            productKey.Dispose();
            if (AppDataPath == null) {
                ShowMessage("Registry Value Missing: AppDataPath");
                Environment.Exit((int)ReturnCode.CouldNotGetRegistrySettings);
            }
            if (AppPath == null) {
                ShowMessage("Registry Value Missing: AppPath");
                Environment.Exit((int)ReturnCode.CouldNotGetRegistrySettings);
            }

            ConfigPathname = Path.Combine(AppDataPath, "Config.xml");
            LogPathname = Path.Combine(AppDataPath, "ExchangeRateImport.log");
            HelpPathname = Path.Combine(AppPath, HelpFile);

            if (commandLineError) {
                // Strips the executable path from the raw command line so only the arguments are
                // logged. When that path was quoted, two empty quotes and a space remain, and they
                // are cut too: a program path P run as "P" foo becomes "" foo, then foo.
                var displayString = Environment.CommandLine.Replace(Environment.GetCommandLineArgs()[0], string.Empty);
                if (displayString.StartsWith("\"\" ")) {
                    displayString = displayString.Substring(3);
                }
                Log.Write($"Invalid command line: {displayString}");
                Environment.Exit((int)ReturnCode.InvalidCommandLineArguments);
            }

            // The collection is loaded only once the command line is known to be valid, and the
            // getrates names are resolved against it.
            ConfigCollection = GetConfigurationCollection();
            GetRatesItems = new List<string>();
            if (isGetRatesAll) {
                // All mode skips configurations flagged as excluded and adds the rest in name
                // order.
                foreach (var config in ConfigCollection.Where(c => !c.IsExcluded).OrderBy(c => c.ConfigurationName)) {
                    GetRatesItems.Add(config.ConfigurationName);
                }
            } else if (getRatesItems.Count > 0) {
                // Explicit names are looked up ignoring case; an unknown name is logged and
                // skipped, even when that leaves the list empty.
                foreach (var name in getRatesItems) {
                    var config = ConfigCollection.FirstOrDefault(c => c.ConfigurationName.Equals(name, StringComparison.OrdinalIgnoreCase));
                    if (config != null) {
                        GetRatesItems.Add(config.ConfigurationName);
                    } else {
                        Log.Write($"Invalid configuration name for command line parameter GetRates : {name}");
                    }
                }
            }
            // A getrates run with nothing left to process, such as getrates:x when no
            // configuration is named x, exits with NoConfigurationsToProcess before the reminder
            // dates are read.
            if (IsGetRates) {
                if (GetRatesItems.Count == 0) {
                    Environment.Exit((int)ReturnCode.NoConfigurationsToProcess);
                }
            }

            GetRegistrationReminderDates();
        }

        /// <summary>
        /// Applies one delete, add or rename to the in-memory collection, then rewrites Config.xml
        /// with the whole sorted collection. The existing entry is found by
        /// OriginalConfigurationName, compared case-sensitively, so a renamed configuration
        /// replaces its old entry instead of being added beside it.
        /// </summary>
        internal static SaveConfigurationStatus SaveConfiguration(Config saveConfig) {

            // initialize
            if (ConfigCollection == null) {

                ConfigCollection = new ConfigCollection();
            }

            // delete configuration
            if (saveConfig.DeleteConfiguration) {

                // Deleting a name that is not present still goes on to rewrite the file below.
                var deleteConfig = ConfigCollection.FirstOrDefault(c => c.OriginalConfigurationName.Equals(saveConfig.OriginalConfigurationName));
                if (deleteConfig != null) {
                    _ = ConfigCollection.Remove(deleteConfig);
                }

            // add / update configuration
            } else {

                var updateConfig = ConfigCollection.FirstOrDefault(c => c.OriginalConfigurationName.Equals(saveConfig.OriginalConfigurationName));

                // The new name must not belong to another entry, ignoring case, but the entry
                // being updated may keep or recase its own name, such as Main to MAIN. A duplicate
                // returns before the collection or the file changes.
                var duplicateConfig = ConfigCollection.FirstOrDefault(c => c.ConfigurationName.Equals(saveConfig.ConfigurationName, StringComparison.OrdinalIgnoreCase));
                if (duplicateConfig != null && duplicateConfig != updateConfig) {

                    // a configuration must have a unique name
                    return SaveConfigurationStatus.Duplicate;
                }

                if (updateConfig != null) {

                    // remove the old configuration
                    _ = ConfigCollection.Remove(updateConfig);
                }

                // save the new configuration
                ConfigCollection.Add(saveConfig);
            }

            ConfigCollection.Sort();

            // save the configuration file
            using (var fileStream = new FileStream(ConfigPathname, FileMode.Create, FileAccess.ReadWrite)) {

                // FileMode.Create above truncates any existing file, so after the write the file
                // holds exactly the current collection.
                var serializer = new DataContractSerializer(typeof(ConfigCollection));
                using (var writer = XmlWriter.Create(fileStream, new XmlWriterSettings { Indent = true })) {

                    serializer.WriteObject(writer, ConfigCollection);
                }
            }

            // Runs only after a successful write, so the next save finds this entry under its new
            // name.
            saveConfig.UpdateOriginalConfigurationName();

            return SaveConfigurationStatus.Okay;
        }

        /// <summary>
        /// Records a date for a non-blank key, then rewrites the reminder file from the whole
        /// dictionary. A null or blank key only rewrites the file, which
        /// GetRegistrationReminderDates uses to prune it. Any error is logged and not thrown.
        /// </summary>
        internal static void SaveRegistrationReminderDate(string key, DateTime date) {

            try {

                if (!string.IsNullOrWhiteSpace(key)) {

                    if (RegistrationReminderDates.ContainsKey(key)) {
                        RegistrationReminderDates[key] = date;

                    } else {
                        RegistrationReminderDates.Add(key, date);
                    }
                }

                var remindersDatesPathname = Path.Combine(AppDataPath, "RegistrationReminderDates");
                var content = new StringBuilder();
                foreach (var item in RegistrationReminderDates) {
                    // Only dates after today minus 30 days are written: if today is day 100, a
                    // date on day 71 is kept and one on day 70 is dropped. Lines take the form
                    // key,yyyy-MM-dd, which the loader splits on the comma.
                    if (item.Value > DateTime.Today.AddDays(-30)) {
                        _ = content.AppendLine($"{item.Key},{item.Value:yyyy-MM-dd}");
                    }
                }

                // When no recent dates are left, the file is deleted rather than left empty.
                if (content.Length > 0) {

                    File.WriteAllText(remindersDatesPathname, content.ToString());

                } else {

                    File.Delete(remindersDatesPathname);
                }

            } catch (Exception ex) {

                Log.Write(ex.ToString());
            }
        }

        /// <summary>
        /// Message boxes are skipped in getrates runs, so an unattended run never waits on a
        /// dialog; callers still log or exit on their own.
        /// </summary>
        internal static void ShowMessage(string message) {

            if (!IsGetRates) {

                _ = MessageBox.Show(message);
            }
        }

        /// <summary>
        /// Checks every configuration without stopping at the first problem, so one configuration
        /// can add several warnings, each pointing at the tab where it is fixed.
        /// </summary>
        internal static List<ConfigWarning> ValidateConfigurations() {

            var warnings = new List<ConfigWarning>();

            foreach (var config in ConfigCollection) {

                if (string.IsNullOrWhiteSpace(config.SqlServer) || string.IsNullOrWhiteSpace(config.SqlUserId) || string.IsNullOrWhiteSpace(config.SqlPassword) || string.IsNullOrWhiteSpace(config.SelectedSystemDatabase)) {
                    warnings.Add(new ConfigWarning(new Configuration.OpenConfig(config.ConfigurationName, Configuration.ConfigurationTab.Database), $"[{config.ConfigurationName}] Database setup is incomplete."));
                }

                if (config.Registration != null) {

                    var isValid = false;
                    var verifyRegistration = new Common.Registration.VerifyRegistration(config.Registration, typeof(Common.Registration.Version3.RegistrationNode));
                    // A registration counts as valid only if it verifies, is version 4.3,
                    // deserializes to the expected node type, and its site and product names
                    // match. Anything else falls through to the missing-or-not-valid warning
                    // below.
                    if (verifyRegistration.IsValid && verifyRegistration.RegistrationVersion == "4.3") {

                        if (verifyRegistration.RegistrationObject is Common.Registration.Version3.RegistrationNode registration && registration.SiteName == config.SiteName && registration.ProductName == "Exchange Rate Import for Microsoft Dynamics GP") {

                            isValid = true;
                            // A valid registration may still add a warning from
                            // Registration.GetWarning for today's date, passed with an unspecified
                            // kind.
                            var warning = Registration.GetWarning(registration, DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified));
                            if (!string.IsNullOrWhiteSpace(warning)) {
                                warnings.Add(new ConfigWarning(new Configuration.OpenConfig(config.ConfigurationName, Configuration.ConfigurationTab.Registration), $"[{config.ConfigurationName}] {warning}"));
                            }
                        }
                    }
                    if (!isValid) {
                        warnings.Add(new ConfigWarning(new Configuration.OpenConfig(config.ConfigurationName, Configuration.ConfigurationTab.Registration), $"[{config.ConfigurationName}] Registration is missing or is not valid"));
                    }

                } else {
                    warnings.Add(new ConfigWarning(new Configuration.OpenConfig(config.ConfigurationName, Configuration.ConfigurationTab.Registration), $"[{config.ConfigurationName}] Registration is missing"));
                }

                // Each of these two sources needs its own extra setting; any other source adds no
                // service warning.
                if (config.Source == ExchangeRateSource.Moneycorp && string.IsNullOrWhiteSpace(config.MoneycorpBaseCurrency)) {
                    warnings.Add(new ConfigWarning(new Configuration.OpenConfig(config.ConfigurationName, Configuration.ConfigurationTab.Service), $"[{config.ConfigurationName}] Service setup is incomplete."));

                } else if (config.Source == ExchangeRateSource.OpenExchangeRates && string.IsNullOrWhiteSpace(config.OpenExchangeRatesAppId)) {
                    warnings.Add(new ConfigWarning(new Configuration.OpenConfig(config.ConfigurationName, Configuration.ConfigurationTab.Service), $"[{config.ConfigurationName}] Service setup is incomplete."));
                }

                // Currency setup needs a service currency and at least one enabled exchange table
                // that has a functional currency.
                if (string.IsNullOrWhiteSpace(config.ServiceCurrencyId) || config.ExchangeTables.Where(t => !string.IsNullOrWhiteSpace(t.FunctionalCurrencyId) && !t.IsDisabled).Count() == 0) {
                    warnings.Add(new ConfigWarning(new Configuration.OpenConfig(config.ConfigurationName, Configuration.ConfigurationTab.Currency), $"[{config.ConfigurationName}] Currency setup is incomplete."));
                }

                // The mismatch check runs even when the incomplete-currency warning above was
                // already added.
                if (!config.ValidateServiceCurrencyId()) {
                    warnings.Add(new ConfigWarning(new Configuration.OpenConfig(config.ConfigurationName, Configuration.ConfigurationTab.Currency), $"[{config.ConfigurationName}] Currency setup is invalid, Service Base Curreny mismatch."));
                }
            }

            return warnings;
        }

        /// <summary>
        /// Any read or parse error is logged. A getrates run then goes on with an empty collection;
        /// a window start shows the error and ends, so no save overwrites the unread file.
        /// </summary>
        private static ConfigCollection GetConfigurationCollection() {

            ConfigCollection configurationCollection = null;
            try {

                // A missing file is not an error and yields an empty collection.
                if (File.Exists(ConfigPathname)) {

                    using (var fileStream = new FileStream(ConfigPathname, FileMode.Open, FileAccess.Read, FileShare.Read)) {

                        // Each read is capped at 32768. Strings are not capped, since the save
                        // writes values of any length.
                        var quotas = new XmlDictionaryReaderQuotas {
                            MaxBytesPerRead = 32768,
                            MaxStringContentLength = int.MaxValue
                        };

                        using (var reader = XmlDictionaryReader.CreateTextReader(fileStream, quotas)) {

                            var serializer = new DataContractSerializer(typeof(ConfigCollection));
                            // The true argument makes the serializer check the root element's name
                            // and namespace before reading.
                            configurationCollection = (ConfigCollection)serializer.ReadObject(reader, true);
                        }
                    }
                }
            } catch (Exception ex) {
                Log.Write($"Error opening configuration file: {ex}");
                if (!IsGetRates) {
                    ShowMessage($"Error opening configuration file: {ex.Message}");
                    Environment.Exit((int)ReturnCode.UnhandledException);
                }
            }

            return configurationCollection ?? new ConfigCollection();
        }

        /// <summary>
        /// Loads reminder dates newer than 30 days back, then calls SaveRegistrationReminderDate
        /// with a null key, so the file is rewritten with only those dates or deleted. It needs
        /// AppDataPath, so it runs last in Initialize.
        /// </summary>
        private static void GetRegistrationReminderDates() {

            RegistrationReminderDates = new Dictionary<string, DateTime>();

            try {

                var remindersDatesPathname = Path.Combine(AppDataPath, "RegistrationReminderDates");
                if (File.Exists(remindersDatesPathname)) {

                    var reminderDates = new Dictionary<string, DateTime>();
                    var lines = from s in File.ReadLines(remindersDatesPathname) select s.Split(',');
                    // Lines without exactly one comma, and lines whose date does not parse, are
                    // skipped.
                    foreach (var line in from s in lines where s.Length == 2 select s) {
                        if (DateTime.TryParse(line[1], out var date)) {
                            if (date > DateTime.Today.AddDays(-30)) {
                                reminderDates.Add(line[0], date);
                            }
                        }
                    }

                    // The dictionary is swapped in only after every line is read. An exception,
                    // such as Add throwing on a repeated key, leaves in place the empty dictionary
                    // created above.
                    RegistrationReminderDates = reminderDates;
                }

            } catch (Exception ex) {
                Log.Write(ex.ToString());
            }

            SaveRegistrationReminderDate(null, DateTime.MinValue);
        }

    }//AppSettings
}
