// Stand-in for the registration record of the maker's registration library, which can't be had.
// Only the members this program reads.
using System;

namespace IxsaRen.Common.Registration.Version3
{
    public class RegistrationNode
    {
        public string SiteName { get; set; }

        public string ProductName { get; set; }

        /// <summary>
        /// Null for a registration that does not expire.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }
    }
}
