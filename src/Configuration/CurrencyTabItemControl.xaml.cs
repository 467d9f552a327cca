using IxsaRen.ExchangeRateImport.Sources;

namespace IxsaRen.ExchangeRateImport.Configuration
{
    /// <summary>
    /// Interaction logic for CurrencyTabItemControl.xaml
    /// </summary>
    public partial class CurrencyTabItemControl : TabItemContentBase
    {
        #region Constructor
        public CurrencyTabItemControl() : base()
        {
            this.InitializeComponent();

            // The rate types are internal to Moneycorp, out of XAML's reach.
            this.RateTypeColumn.ItemsSource = Moneycorp.RateTypeItems;
        }
        #endregion
    }
}
