/*
 * Holds Config items for data-contract serialization and sorts them in place by configuration
 * name.
 */
using System.Linq;
using System.Net.Mail;
using System.Runtime.Serialization;

// ReSharper disable once CheckNamespace

namespace IxsaRen.ExchangeRateImport
{
    [CollectionDataContract(ItemName = "Config", Namespace = "http://datacontracts.example/ExchangeRateImport/Types/2013/08", Name = "Configuration")]
    public class ConfigCollection : System.Collections.ObjectModel.Collection<Config>
    {
        public void Sort()
        {
            // OrderByDescending buffers every item before yielding, so the list can be edited
            // inside the loop; moving C, B, A to the front in turn leaves A, B, C.
            foreach (Config tempConfig in this.OrderByDescending(c => c.ConfigurationName))
            {
                Remove(tempConfig);
                Insert(0, tempConfig);
            }
        }
    }
}
