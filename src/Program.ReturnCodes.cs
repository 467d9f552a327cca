/*
 * Defines the program's return codes; low values report import outcomes, while values above 200
 * report setup or runtime failures.
 */
using System.Windows.Controls;

namespace IxsaRen.ExchangeRateImport
{
	#region ENUMS

	public enum ReturnCode
	{
		Okay = 0,

		ImportHadWarnings = 1,

		ImportHadErrors = 2,

		NoConfigurationsToProcess = 3,

		InvalidCommandLineArguments = 4,

		CouldNotGetRegistrySettings = 201,

		LoggingFailed = 203,

		UnhandledException = 255
	}

	#endregion
}
