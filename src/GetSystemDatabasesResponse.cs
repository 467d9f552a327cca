/*
 * Carries a sequence of DynamicsInfo entries as SystemDatabases, or hands a message to the
 * Response base instead, which leaves SystemDatabases null.
 */
using System;
using System.Collections.Generic;

namespace IxsaRen.ExchangeRateImport
{
    public class GetSystemDatabasesResponse : Response
    {
        public GetSystemDatabasesResponse(String message) : base(message) { }
        public GetSystemDatabasesResponse(IEnumerable<DynamicsInfo> systemDatabases)
        {
            SystemDatabases = systemDatabases;
        }

        public IEnumerable<DynamicsInfo> SystemDatabases { get; set; }
    }
}
