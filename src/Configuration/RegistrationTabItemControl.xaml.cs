namespace IxsaRen.ExchangeRateImport.Configuration
{
    /// <summary>
    /// Interaction logic for RegistrationTabItemControl.xaml
    /// </summary>
    public partial class RegistrationTabItemControl : TabItemContentBase
    {
        #region Constructor
        public RegistrationTabItemControl() : base()
        {
            this.InitializeComponent();

            // The registration text is a CDataString, so it is copied by hand rather than bound.
            this.DataContextChanged += (s, e) =>
            {
                this.RegistrationTextBox.Text = this.Config?.Registration;
            };
            this.RegistrationTextBox.TextChanged += (s, e) =>
            {
                this.Config.Registration = (CDataString)this.RegistrationTextBox.Text;
            };
        }
        #endregion
    }
}
