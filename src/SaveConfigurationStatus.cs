/*
 * Reports whether saving a configuration succeeded or hit a duplicate.
 */
namespace IxsaRen.ExchangeRateImport
{
	#region ENUMS

	public enum SaveConfigurationStatus
	{
		Okay,
		Duplicate
	}

	#endregion
}
