/*
 * Observable list of exchange tables, serialized by data contract with one ExchangeTable element
 * per item.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace IxsaRen.ExchangeRateImport
{
    [CollectionDataContract(ItemName = "ExchangeTable", Namespace = DataContractNamespaces.Types)]
    public class ExchangeTableCollection : ObservableCollection<ExchangeTable>
    {
    }
}
