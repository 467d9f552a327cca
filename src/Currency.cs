using System.Runtime.Serialization;

namespace IxsaRen.ExchangeRateImport
{
    /// <summary>
    /// A currency of the Dynamics GP system database: its id (CURNCYID) and ISO code (ISOCURRC).
    /// </summary>
    [DataContract(Namespace = DataContractNamespaces.Types)]
    public class Currency
    {
        [DataMember]
        public string CurrencyId { get; set; }

        [DataMember]
        public string CurrencyCode { get; set; }
    }
}
