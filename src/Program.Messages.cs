/*
 * Names the three kinds of process message: normal, bold normal and error.
 */
namespace IxsaRen.ExchangeRateImport
{
	#region ENUMS

	public enum ProcessMessageType
	{
		Normal,
		NormalBold,
		Error
	}

	#endregion
}
