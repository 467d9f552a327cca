namespace IxsaRen.ExchangeRateImport {
    using System.Windows;

    /// <summary>
    /// Being a Freezable, it can sit in resources and inherit the data context. Elements outside
    /// the visual tree can then bind through Data.
    /// </summary>
    public class BindingProxy : Freezable {
        #region Overrides of Freezable

        protected override Freezable CreateInstanceCore() {
            return new BindingProxy();
        }

        #endregion

        public object Data {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Data.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register(nameof(Data), typeof(object), typeof(BindingProxy));
    }
}
