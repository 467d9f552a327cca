using System;
using System.Windows;
using System.Windows.Controls;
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
        }
        #endregion
    }
}
