// Stand-in for VerifyRegistration of the maker's registration library, which can't be had. It
// cannot check the maker's signature, so it refuses every registration.
using System;

namespace IxsaRen.Common.Registration
{
    public class VerifyRegistration
    {
        public VerifyRegistration(string registration, Type registrationType)
        {
            this.IsValid = false;
            this.RegistrationVersion = null;
            this.RegistrationObject = null;
        }

        public bool IsValid { get; }

        public string RegistrationVersion { get; }

        public object RegistrationObject { get; }
    }
}
