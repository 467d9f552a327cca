using System.Runtime.Serialization;

namespace IxsaRen.ExchangeRateImport
{
    /// <summary>
    /// The base of the database responses: Message is null on success and tells the failure
    /// otherwise.
    /// </summary>
    [DataContract(Namespace = DataContractNamespaces.Types)]
    public abstract class Response
    {
        protected Response()
        {
        }

        protected Response(string message)
        {
            this.Message = message;
        }

        [DataMember(EmitDefaultValue = false)]
        public string Message { get; private set; }
    }
}
