using System.Windows;

namespace IxsaRen.ExchangeRateImport.Configuration
{
    /// <summary>
    /// Interaction logic for ServiceTabItemControl.xaml
    /// </summary>
    public partial class ServiceTabItemControl : TabItemContentBase
    {
        #region Constructor
        public ServiceTabItemControl() : base()
        {
            this.InitializeComponent();

            // Tests the service with the configuration as it is being edited.
            this.TestButton.Click += (s, e) =>
            {
                new TestServiceResultsWindow(this.Config) { Owner = Window.GetWindow(this) }.ShowDialog();
            };
        }
        #endregion
    }
}
