/*
 * Wraps a DynamicsInfo result, or passes a message to the Response base instead, which leaves
 * DynamicsInfo null.
 */
using System;

namespace IxsaRen.ExchangeRateImport
{
    public class GetDynamicsInfoResponse : Response
    {
        public GetDynamicsInfoResponse(String message) : base(message) { }
        public GetDynamicsInfoResponse(DynamicsInfo dynamicsInfo) 
        {
            this.DynamicsInfo = dynamicsInfo;
        }

        public DynamicsInfo DynamicsInfo { get; private set; }
    }
}
