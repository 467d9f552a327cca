/*
 * Observable currency list, serialized by data contract as one Currency element per item.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace IxsaRen.ExchangeRateImport
{
    [CollectionDataContract(ItemName = "Currency", Namespace = DataContractNamespaces.Types)]
    public class CurrencyCollection : ObservableCollection<Currency>
    {
    }
}
