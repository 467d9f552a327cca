/*
 * Maps each configuration area to the file name of its help page, held as string constants.
 */
namespace IxsaRen.ExchangeRateImport
{
    public static class HelpTopics
    {
        public const string ConfigurationCurrencySetup = "Currency.htm";
        public const string ConfigurationDatabaseSetup = "Database.htm";
        public const string ConfigurationRegistrationSetup = "Registration.htm";
        public const string ConfigurationServiceSetup = "Service.htm";
    }
}
