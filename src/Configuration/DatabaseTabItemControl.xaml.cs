using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using IxsaRen.ExchangeRateImport.Extensions;
using Microsoft.Win32;

namespace IxsaRen.ExchangeRateImport.Configuration
{
    /// <summary>
    /// Interaction logic for DatabaseTabItemControl.xaml
    /// </summary>
    public partial class DatabaseTabItemControl : TabItemContentBase
    {
        #region Constructor
        public DatabaseTabItemControl() : base ()
        {
            this.InitializeComponent();

            // Keeps SelectedIndex in step with SelectedItem, so a selected item that is not in
            // Items leaves no index at all and one that is gets its matching position.
            this.SystemDatabaseComboBox.SelectionChanged += (s, e) => {
                if (s is ComboBox combobox)
                {
                    if (combobox.SelectedItem == null)
                    {
                        // A null item must not leave a stale index pointing at an earlier entry.
                        combobox.SelectedIndex = -1;
                    }
                    else if (combobox.SelectedIndex == -1 || !combobox.SelectedItem.Equals(combobox.Items[combobox.SelectedIndex]))
                    {
                        // Returns -1 when the item is not in Items, which clears the index.
                        combobox.SelectedIndex = combobox.Items.IndexOf(combobox.SelectedItem);
                    }
                }
            };

            // The password is shown decrypted and stored encrypted.
            this.DataContextChanged += (s, e) =>
            {
                this.SqlPasswordTextBox.Password = Crypt.Decrypt(this.Config?.SqlPassword);
            };
            this.SqlPasswordTextBox.PasswordChanged += (s, e) =>
            {
                if (this.SqlPasswordTextBox.Password != Crypt.Decrypt(this.Config.SqlPassword))
                {
                    this.Config.SqlPassword = Crypt.Encrypt(this.SqlPasswordTextBox.Password);
                }
            };

            this.ConnectButton.Click += async (s, e) =>
            {
                var config = this.Config;
                var response = await this.QueryAsync(() => Dynamics.GetSystemDatabases(config), "Connect");
                if (response == null)
                {
                    return;
                }

                config.SystemDatabases.Clear();
                config.SystemDatabases.AddAll(response.SystemDatabases);
                config.ValidConnection = true;

                // Selecting the stored system database loads its currencies and exchange tables.
                this.SystemDatabaseComboBox.SelectedValue = config.SelectedSystemDatabase;
            };

            this.SystemDatabaseComboBox.SelectionChanged += async (s, e) =>
            {
                if (this.SystemDatabaseComboBox.SelectedItem is DynamicsInfo systemDatabase)
                {
                    var config = this.Config;
                    config.SelectedSystemDatabase = systemDatabase.SystemDatabase;
                    var response = await this.QueryAsync(() => Dynamics.GetDynamicsInfo(config), "System Database");
                    if (response != null)
                    {
                        UpdateDynamicsInfo(config, response.DynamicsInfo);
                    }
                }
            };
        }
        #endregion

        /// <summary>
        /// Runs a database query off the UI thread. Null when it failed, after its message is
        /// shown, or when the configuration session changed while it ran.
        /// </summary>
        private async Task<T> QueryAsync<T>(Func<T> query, string caption) where T : Response
        {
            var session = App.CurrentConfigSession;
            var response = await Task.Run(query);
            if (session != App.CurrentConfigSession)
            {
                return null;
            }

            if (response.Message != null)
            {
                MessageBox.Show(Window.GetWindow(this), response.Message, caption, MessageBoxButton.OK);
                return null;
            }

            return response;
        }

        /// <summary>
        /// Replaces the currencies and exchange tables with those of the system database. Tables
        /// that stay keep what the Currency tab set for them, and the service currency is kept.
        /// </summary>
        private static void UpdateDynamicsInfo(Config config, DynamicsInfo dynamicsInfo)
        {
            foreach (var exchangeTable in dynamicsInfo.ExchangeTables)
            {
                var oldExchangeTable = config.ExchangeTables.FirstOrDefault(t => t.ExchangeTableId == exchangeTable.ExchangeTableId);
                if (oldExchangeTable != null)
                {
                    exchangeTable.FunctionalCurrencyId = oldExchangeTable.FunctionalCurrencyId;
                    exchangeTable.IsDisabled = oldExchangeTable.IsDisabled;
                    exchangeTable.RateType = oldExchangeTable.RateType;
                }
            }

            // Clearing the lists can clear the selections bound to them, so the service currency
            // is put back afterwards.
            var serviceCurrencyId = config.ServiceCurrencyId;
            config.Currencies.Clear();
            config.Currencies.AddAll(dynamicsInfo.Currencies);
            config.ExchangeTables.Clear();
            config.ExchangeTables.AddAll(dynamicsInfo.ExchangeTables);
            config.ServiceCurrencyId = serviceCurrencyId;
        }
    }
}
