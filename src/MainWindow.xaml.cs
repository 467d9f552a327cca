/*
 * Lists the saved configurations and the warnings from validating them. It opens a modal
 * ConfigurationWindow for a new configuration, for the selected one, or for the configuration of a
 * double-clicked warning. Every route goes through OpenConfiguration, which blocks until that
 * window closes and then rebuilds both lists from AppSettings, so saves, deletions and cleared
 * warnings show at once.
 */
using System.Linq;
using System.Windows;
using IxsaRen.ExchangeRateImport.Configuration;

namespace IxsaRen.ExchangeRateImport
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Constructor
        public MainWindow()
        {
            this.InitializeComponent();
            this.RefreshLists();

            this.NewButton.Click += (s, e) =>
            {
                this.OpenConfiguration(null);
            };

            this.EditButton.Click += (s, e) =>
            {
                // With no configuration selected, Edit does nothing.
                if (this.ConfigurationListBox.SelectedItem is Config config)
                {
                    this.OpenConfiguration(new OpenConfig(config.ConfigurationName));
                }
            };

            this.AboutButton.Click += (s, e) =>
            {
                new AboutWindow { Owner = this }.ShowDialog();
            };

            // A warning opens its configuration at the tab that needs attention.
            this.WarningListBox.MouseDoubleClick += (s, e) =>
            {
                if (this.WarningListBox.SelectedItem is ConfigWarning warning)
                {
                    this.OpenConfiguration(warning.OpenConfig);
                }
            };
        }
        #endregion

        /// <summary>
        /// Null opens a new configuration. Both lists are refreshed once the window has closed.
        /// </summary>
        private void OpenConfiguration(OpenConfig openConfig)
        {
            new ConfigurationWindow(openConfig) { Owner = this }.ShowDialog();
            // ShowDialog returns only after the window has closed, so the lists are rebuilt after
            // any save or delete.
            this.RefreshLists();
        }

        private void RefreshLists()
        {
            // A snapshot copy is bound, so it changes only when RefreshLists runs again.
            this.ConfigurationListBox.ItemsSource = AppSettings.ConfigCollection.ToList();
            this.WarningListBox.ItemsSource = AppSettings.ValidateConfigurations();
        }
    }
}
