/*
 * Pairs a warning text with the OpenConfig that names which configuration and tab to open for it.
 */
namespace IxsaRen.ExchangeRateImport {
    using IxsaRen.ExchangeRateImport.Configuration;

    public class ConfigWarning {

        public ConfigWarning(OpenConfig openConfig, string warning) {
            this.OpenConfig = openConfig;
            this.Warning = warning;
        }

        public OpenConfig OpenConfig { get; }

        public string Warning { get; }
    }
}
