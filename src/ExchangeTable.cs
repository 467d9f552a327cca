using System.ComponentModel;
using System.Runtime.Serialization;

namespace IxsaRen.ExchangeRateImport
{
    /// <summary>
    /// An exchange table of the Dynamics GP system database (EXGTBLID, CURNCYID) and what the
    /// Currency tab sets for it.
    /// </summary>
    [DataContract(Namespace = DataContractNamespaces.Types)]
    public class ExchangeTable : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        [DataMember]
        public string ExchangeTableId { get; set; }

        [DataMember]
        public string CurrencyId { get; set; }

        /// <summary>
        /// The currency the table's rate converts into; a table without one is not imported.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string FunctionalCurrencyId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsDisabled { get; set; }

        /// <summary>
        /// Moneycorp's "Buy" or "Sell". Config.UpdateRateType sets it when the source changes, so
        /// the Currency tab's grid is told.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string RateType
        {
            get
            {
                return rateTypeField;
            }

            set
            {
                if (value != RateType)
                {
                    rateTypeField = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RateType)));
                }
            }
        }

        private string rateTypeField;
    }
}
