// Stand-in for the registration warnings of the maker's registration library, which can't be had.
using System;
using IxsaRen.Common.Registration.Version3;

namespace IxsaRen
{
    public static class Registration
    {
        /// <summary>
        /// The warning for a registration that has expired by today, else null.
        /// </summary>
        public static string GetWarning(RegistrationNode registration, DateTime today)
        {
            if (registration?.ExpirationDate != null && registration.ExpirationDate.Value.Date < today.Date)
            {
                return $"Registration expired on {registration.ExpirationDate.Value:yyyy-MM-dd}";
            }

            return null;
        }
    }
}
