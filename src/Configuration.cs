/*
 * Defines the enumerations for choosing which date's rates to import and which service supplies
 * them.
 */
namespace IxsaRen.ExchangeRateImport
{
    #region DateOption
    /// <summary>
    /// Date Options
    /// </summary>
    public enum DateOption
    {
        Latest = 0,
        Specific = 1
    }
    #endregion

    #region ExchangeRateSource
    /// <summary>
    /// Exchange Rate Sources
    /// </summary>
    public enum ExchangeRateSource
    {
        /// <summary>
        /// As the zero value, None is what an unset field holds.
        /// </summary>
        None = 0,
        BankOfCanada = 1,
        Moneycorp = 2,
        EuropeanCentralBank = 3,
        OpenExchangeRates = 4
    }
    #endregion
}
