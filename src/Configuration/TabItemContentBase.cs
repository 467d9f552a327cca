using System.Windows.Controls;

namespace IxsaRen.ExchangeRateImport.Configuration
{
    /// <summary>
    /// The content of a ConfigurationWindow tab. The window's DataContext is the configuration
    /// being edited, and each tab reaches it as Config.
    /// </summary>
    public class TabItemContentBase : UserControl
    {
        protected Config Config => this.DataContext as Config;
    }
}
