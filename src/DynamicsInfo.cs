using System.Runtime.Serialization;

namespace IxsaRen.ExchangeRateImport
{
    /// <summary>
    /// One Dynamics GP system database, by name, and the currencies and exchange tables read from
    /// it.
    /// </summary>
    [DataContract(Namespace = DataContractNamespaces.Types)]
    public class DynamicsInfo
    {
        public DynamicsInfo(string systemDatabase)
        {
            this.SystemDatabase = systemDatabase;
            this.Currencies = new CurrencyCollection();
            this.ExchangeTables = new ExchangeTableCollection();
        }

        [DataMember]
        public string SystemDatabase { get; private set; }

        [DataMember]
        public CurrencyCollection Currencies { get; private set; }

        [DataMember]
        public ExchangeTableCollection ExchangeTables { get; private set; }
    }
}
