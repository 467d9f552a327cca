using System.Windows;

namespace IxsaRen.ExchangeRateImport.Configuration
{
    /// <summary>
    /// Interaction logic for ConfigurationWindow.xaml
    /// </summary>
    public partial class ConfigurationWindow : Window
    {
        #region Constructor
        /// <summary>
        /// A null openConfig edits a new configuration. An existing one is edited as a copy, so
        /// Cancel leaves the saved one as it was.
        /// </summary>
        public ConfigurationWindow(OpenConfig openConfig)
        {
            this.InitializeComponent();

            var config = openConfig == null ? new Config() : AppSettings.GetConfiguration(openConfig.ConfigurationName).Clone();
            this.DataContext = config;
            this.configurationTabControl.SelectedIndex = (int)(openConfig?.ConfigurationTab ?? ConfigurationTab.Database);

            // Database results that arrive after this session has ended are dropped.
            App.NewConfigSession();
            this.Closed += (s, e) =>
            {
                App.EndConfigSession();
            };

            this.saveButton.Click += (s, e) =>
            {
                this.Save(config);
            };

            this.deleteButton.Click += (s, e) =>
            {
                config.DeleteConfiguration = true;
                AppSettings.SaveConfiguration(config);
                this.Close();
            };

            this.cancelButton.Click += (s, e) =>
            {
                this.Close();
            };
        }
        #endregion

        /// <summary>
        /// A blank or duplicate name keeps the window open with a message.
        /// </summary>
        private void Save(Config config)
        {
            if (string.IsNullOrWhiteSpace(config.ConfigurationName))
            {
                MessageBox.Show(this, "Please enter a configuration name.", "Configuration", MessageBoxButton.OK);
                return;
            }

            if (AppSettings.SaveConfiguration(config) == SaveConfigurationStatus.Duplicate)
            {
                MessageBox.Show(this, $"A configuration named \"{config.ConfigurationName}\" already exists.", "Configuration", MessageBoxButton.OK);
                return;
            }

            this.Close();
        }
    }
}
