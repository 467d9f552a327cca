/*
 * Holds one exchange-rate import configuration: its rate source, SQL connection details, service
 * account values, currencies and exchange tables. It is saved and loaded as a data contract and
 * raises PropertyChanged whenever a setter changes a value. Loading runs the OnDeserialized hook,
 * which rebuilds collections the serializer leaves null and records the loaded name in
 * OriginalConfigurationName. When no Source was stored, the same hook derives it from the Module
 * and ServiceAddress members. UpdateRateType keeps each exchange table's rate type in step with
 * Source when Source changes and again around every save and load. Clone reuses this
 * write-then-read path, so a copy carries only data members and passes through both hooks.
 */
using IxsaRen.ExchangeRateImport.Extensions;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Web;
using System.Xml;

namespace IxsaRen.ExchangeRateImport
{
    /// <summary>
    /// The data contract namespace fixes the XML element namespace, so stored files only load while
    /// it matches.
    /// </summary>
    [DataContract(Namespace = "http://rates-config.example/ExchangeRateImport/Types/2013/08")]
    public class Config : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Starts the edited strings as empty rather than null and creates the collections;
        /// deserialization does not run this constructor, which is why OnDeserialized recreates the
        /// collections.
        /// </summary>
        public Config()
        {
            Registration = (CDataString)string.Empty;
            sqlPasswordField = string.Empty;
            sqlServerField = string.Empty;
            sqlUserIdField = string.Empty;
            selectedSystemDatabaseField = string.Empty;
            SystemDatabases = new ObservableCollection<DynamicsInfo>();
            Currencies = new CurrencyCollection();
            ExchangeTables = new ExchangeTableCollection();
        }

        /// <summary>
        /// Records the name the configuration was created under, so a later ConfigurationName
        /// change can be told apart from the starting name.
        /// </summary>
        public Config(string originalConfigurationName)
            : this()
        {
            OriginalConfigurationName = originalConfigurationName;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Like the other notifying properties, the setter raises PropertyChanged only when the
        /// value differs by ordinal string comparison; setting the same text twice raises nothing.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string ConfigurationName
        {
            get
            {
                return configurationNameField;
            }

            set
            {
                if (value != ConfigurationName)
                {
                    configurationNameField = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The private setter exists so deserialization and OnDeserialized can supply the instance;
        /// callers edit its contents in place.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public CurrencyCollection Currencies { get; private set; }

        /// <summary>
        /// Not a data member, so the flag is never saved and comes back false from Clone.
        /// </summary>
        public bool DeleteConfiguration
        {
            get
            {
                return deleteConfigurationField;
            }

            set
            {
                if (value != DeleteConfiguration)
                {
                    deleteConfigurationField = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public ExchangeTableCollection ExchangeTables { get; private set; }

        /// <summary>
        /// With EmitDefaultValue false, a value of false is left out of the XML and reads back as
        /// false.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsExcluded
        {
            get
            {
                return isExcludedField;
            }

            set
            {
                if (value != IsExcluded)
                {
                    isExcludedField = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Set from ConfigurationName on every load and through UpdateOriginalConfigurationName, so
        /// it holds the name as last loaded or accepted.
        /// </summary>
        public string OriginalConfigurationName
        {
            get
            {
                return originalConfigurationNameField;
            }

            private set
            {
                if (value != OriginalConfigurationName)
                {
                    originalConfigurationNameField = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The getter returns null and EmitDefaultValue is false, so Module is never written, yet a
        /// stored value is still read into moduleField for OnDeserialized to map onto Source.
        /// </summary>
        [DataMember(Name = "Module", EmitDefaultValue = false)]
        public string ModuleObsolete
        {
            get
            {
                return null;
            }

            set
            {
                moduleField = value;
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string MoneycorpAccountId
        {
            get
            {
                return moneycorpAccountIdField;
            }

            set
            {
                if (value != MoneycorpAccountId)
                {
                    moneycorpAccountIdField = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string MoneycorpBaseCurrency
        {
            get
            {
                return moneycorpBaseCurrencyField;
            }

            set
            {
                if (value != MoneycorpBaseCurrency)
                {
                    moneycorpBaseCurrencyField = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string OpenExchangeRatesAppId
        {
            get
            {
                return openExchangeRatesAppIdField;
            }

            set
            {
                if (value != OpenExchangeRatesAppId)
                {
                    openExchangeRatesAppIdField = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Change detection compares references, so assigning a different CDataString instance
        /// raises PropertyChanged even if it holds the same text.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public CDataString Registration
        {
            get
            {
                return registrationField;
            }

            set
            {
                if ((object)value != (object)Registration)
                {
                    registrationField = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string RegistrationDigest
        {
            get
            {
                return registrationDigestField;
            }

            set
            {
                if (value != RegistrationDigest)
                {
                    registrationDigestField = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string SelectedSystemDatabase
        {
            get
            {
                return selectedSystemDatabaseField;
            }

            set
            {
                if (value != SelectedSystemDatabase)
                {
                    selectedSystemDatabaseField = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Same input-only pattern as ModuleObsolete; the captured address is used only to recover
        /// an app id for the OpenExchangeRates source.
        /// </summary>
        [DataMember(Name = "ServiceAddress", EmitDefaultValue = false)]
        public string ServiceAddressObsolete
        {
            get
            {
                return null;
            }

            set
            {
                serviceAddressField = value;
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string ServiceCurrencyId
        {
            get
            {
                return serviceCurrencyIdField;
            }

            set
            {
                if (value != ServiceCurrencyId)
                {
                    serviceCurrencyIdField = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string SiteName
        {
            get
            {
                return siteNameField;
            }

            set
            {
                if (value != SiteName)
                {
                    siteNameField = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Nullable so a file without a stored Source reads back as null, which OnDeserialized
        /// treats as the cue to derive it from Module. Changing it calls UpdateRateType(false),
        /// which fills missing rate types when switching to Moneycorp but leaves existing ones in
        /// place when switching away.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public ExchangeRateSource? Source
        {
            get
            {
                return sourceField;
            }

            set
            {
                if (value != Source)
                {
                    sourceField = value;
                    OnPropertyChanged();
                    UpdateRateType(false);
                }
            }
        }

        /// <summary>
        /// Display text for Source; null or any unlisted value yields an empty string, which
        /// ToString then shows as empty brackets.
        /// </summary>
        public string SourceName
        {
            get
            {
                switch (Source)
                {
                    case ExchangeRateSource.BankOfCanada:
                        return "Bank of Canada";
                    case ExchangeRateSource.EuropeanCentralBank:
                        return "European Central Bank";
                    case ExchangeRateSource.Moneycorp:
                        return "Moneycorp";
                    case ExchangeRateSource.OpenExchangeRates:
                        return "Open Exchange Rates";
                }

                return string.Empty;
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string SqlPassword
        {
            get
            {
                return sqlPasswordField;
            }

            set
            {
                if (value != SqlPassword)
                {
                    sqlPasswordField = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string SqlServer
        {
            get
            {
                return sqlServerField;
            }

            set
            {
                if (value != SqlServer)
                {
                    sqlServerField = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public string SqlUserId
        {
            get
            {
                return sqlUserIdField;
            }

            set
            {
                if (value != SqlUserId)
                {
                    sqlUserIdField = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Not a data member, so it never reaches the XML; after load or Clone it is an empty
        /// collection created in OnDeserialized.
        /// </summary>
        public ObservableCollection<DynamicsInfo> SystemDatabases { get; private set; }

        public bool ValidConnection
        {
            get
            {
                return validConnectionField;
            }

            set
            {
                if (value != ValidConnection)
                {
                    validConnectionField = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Deep copy by serializing to memory and reading back; members without DataMember, such as
        /// DeleteConfiguration, ValidConnection and SystemDatabases, come back at their defaults.
        /// Because OnSerializing runs on this instance, cloning can also clear RateType on its own
        /// exchange tables when Source is not Moneycorp.
        /// </summary>
        public Config Clone()
        {
            var dcs = new DataContractSerializer(typeof(Config));
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings()))
                {
                    dcs.WriteObject(writer, this);
                }

                // The writer's using block ends first so its output is flushed, then the stream is
                // rewound because writing left the position at its end.
                stream.Seek(0, SeekOrigin.Begin);
                using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings()))
                {
                    // Passing true makes the serializer check that the root element name and
                    // namespace match the Config contract.
                    return (Config)dcs.ReadObject(reader, true);
                }
            }
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public override string ToString()
        {
            return $"{ConfigurationName} [{SourceName}]";
        }

        /// <summary>
        /// Makes the current name the new baseline, so OriginalConfigurationName and
        /// ConfigurationName agree until the next rename.
        /// </summary>
        internal void UpdateOriginalConfigurationName()
        {
            OriginalConfigurationName = ConfigurationName;
        }

        /// <summary>
        /// Checks that the currency chosen by ServiceCurrencyId has the code the source quotes
        /// against. For example, with BankOfCanada and a ServiceCurrencyId whose currency has code
        /// CAD the result is true; if no currency in Currencies has that id, actual is null and the
        /// result is false. A null Source, or one not listed, counts as valid.
        /// </summary>
        internal bool ValidateServiceCurrencyId()
        {
            string expected = null;
            switch (Source)
            {
                case ExchangeRateSource.BankOfCanada:
                    expected = "CAD";
                    break;
                case ExchangeRateSource.EuropeanCentralBank:
                    expected = "EUR";
                    break;
                case ExchangeRateSource.Moneycorp:
                    // For Moneycorp the expected code comes from MoneycorpBaseCurrency, so a null
                    // base currency makes the check fail.
                    expected = MoneycorpBaseCurrency;
                    break;
                case ExchangeRateSource.OpenExchangeRates:
                    expected = "USD";
                    break;
                default:
                    return true;
            }

            string actual = Currencies.FirstOrDefault(c => c.CurrencyId == ServiceCurrencyId)?.CurrencyCode;
            // The comparison is ordinal and case-sensitive, so a code stored as cad does not match
            // CAD.
            return ((actual != null) && (expected != null) && (actual == expected));
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this without
        /// arguments; forceUseDispatcher is passed straight to the RaisePropertyChanged extension.
        /// </summary>
        protected void OnPropertyChanged(
            [CallerMemberName]
            string propertyName = null,
            bool forceUseDispatcher = false)
        {
            this.RaisePropertyChanged(PropertyChanged, this, propertyName, forceUseDispatcher);
        }

        /// <summary>
        /// Runs after the serializer fills the data members and, because constructors are skipped,
        /// replaces any collection the XML did not supply.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            OriginalConfigurationName = ConfigurationName;

            if (SystemDatabases == null)
            {
                SystemDatabases = new ObservableCollection<DynamicsInfo>();
            }

            if (Currencies == null)
            {
                Currencies = new CurrencyCollection();
            }

            if (ExchangeTables == null)
            {
                ExchangeTables = new ExchangeTableCollection();
            }

            // Only a file lacking Source takes this branch; sourceField is set directly, so no
            // PropertyChanged is raised and the setter's UpdateRateType call is skipped.
            if (sourceField == null)
            {
                switch (moduleField)
                {
                    case "Bank of Canada":
                        sourceField = ExchangeRateSource.BankOfCanada;
                        break;

                    case "European Central Bank":
                        sourceField = ExchangeRateSource.EuropeanCentralBank;
                        break;

                    // This module name maps to Moneycorp, and a blank base currency defaults to
                    // USD so ValidateServiceCurrencyId has a code to compare.
                    case "Commonwealth Foreign Exchange":
                        sourceField = ExchangeRateSource.Moneycorp;

                        if (String.IsNullOrWhiteSpace(MoneycorpBaseCurrency))
                        {
                            MoneycorpBaseCurrency = "USD";
                        }

                        break;

                    case "Open Exchange Rates":
                        sourceField = ExchangeRateSource.OpenExchangeRates;

                        // Recovers the app id from the stored address only when it contains the
                        // Open Exchange Rates host name and no app id is set yet; for an address
                        // whose query contains app_id=abc, OpenExchangeRatesAppId becomes abc.
                        if ((serviceAddressField?.IndexOf("openexchangerates.org", System.StringComparison.OrdinalIgnoreCase) >= 0)
                            && String.IsNullOrWhiteSpace(OpenExchangeRatesAppId))
                        {
                            string appId = HttpUtility.ParseQueryString(new System.Uri(serviceAddressField).Query)["app_id"];

                            if (appId != null)
                            {
                                OpenExchangeRatesAppId = appId;
                            }
                        }

                        break;

                    // Any other or missing module name leaves the configuration with
                    // ExchangeRateSource.None rather than null.
                    default:
                        sourceField = ExchangeRateSource.None;
                        break;
                }
            }

            // Runs with clear set to true, so tables loaded under a non-Moneycorp source have
            // their rate type removed.
            UpdateRateType(true);
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // Normalizes rate types before writing, so non-Moneycorp configurations never store a
            // rate type.
            UpdateRateType(true);
        }

        /// <summary>
        /// For Moneycorp, every exchange table without a rate type gets the first entry of
        /// Sources.Moneycorp.RateTypeItems and existing ones are kept; for any other source, rate
        /// types are set to null only when clear is true.
        /// </summary>
        private void UpdateRateType(bool clear)
        {
            foreach (var exchangeTable in ExchangeTables)
            {
                if (Source == ExchangeRateSource.Moneycorp)
                {
                    if (exchangeTable.RateType == null)
                    {
                        exchangeTable.RateType = Sources.Moneycorp.RateTypeItems[0];
                    }
                }
                else if (clear)
                {
                    exchangeTable.RateType = null;
                }
            }
        }

        /// <summary>
        /// Backing fields are not data members; the serializer reads and writes the properties, and
        /// moduleField and serviceAddressField are filled only by the input-only members and read
        /// only in OnDeserialized.
        /// </summary>
        private string configurationNameField;
        private bool deleteConfigurationField;
        private bool isExcludedField;
        private string moduleField;
        private string moneycorpAccountIdField;
        private string moneycorpBaseCurrencyField;
        private string openExchangeRatesAppIdField;
        private string originalConfigurationNameField;
        private CDataString registrationField;
        private string registrationDigestField;
        private string selectedSystemDatabaseField;
        private string serviceAddressField;
        private string serviceCurrencyIdField;
        private string siteNameField;
        private ExchangeRateSource? sourceField;
        private string sqlPasswordField;
        private string sqlServerField;
        private string sqlUserIdField;
        private bool validConnectionField;
    }
}
