/*
 * Lists the states a registration can be in, from missing to expired.
 */
using System.Windows;

namespace IxsaRen.ExchangeRateImport.Configuration
{

	#region ENUMS

	public enum RegistrationState
	{
		Missing,

		NotValidated,

		Valid,

		Invalid,

		Expired
	}

	#endregion
}
