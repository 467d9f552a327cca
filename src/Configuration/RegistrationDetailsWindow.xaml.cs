/*
 * Shows a window whose XAML bindings read the given registration view model, and closes it when OK
 * is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using IxsaRen.Windows;

namespace IxsaRen.ExchangeRateImport
{
    namespace Configuration
    {
        /// <summary>
        /// Interaction logic for RegistrationDetailsWindow.xaml
        /// </summary>
        public partial class RegistrationDetailsWindow : Window
        {
            public RegistrationDetailsWindow(RegistrationViewModel viewModel)
            {
                InitializeComponent();
                DataContext = viewModel;
                // okButton exists only after InitializeComponent runs, so this hookup must follow
                // it; OK closes without setting DialogResult.
                okButton.Click += (s, e) => { Close(); };
            }
        }
    }
}
