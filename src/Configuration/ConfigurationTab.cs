/*
 * Enumerates the four configuration areas, one for each settings tab.
 */
using System.Windows;

namespace IxsaRen.ExchangeRateImport.Configuration
{
	#region ENUMS

	public enum ConfigurationTab
	{
		Database,
		Registration,
		Service,
		Currency
	}

	#endregion
}
