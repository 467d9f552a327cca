/// <summary>
/// Holds the XML namespace shared by the data contract types.
/// </summary>
internal static class DataContractNamespaces
{
    public const string Types = "http://schemas.example/ExchangeRateImport/Types/2013/08";
}
