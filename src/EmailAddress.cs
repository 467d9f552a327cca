/*
 * Checks an address in two steps: it converts the part after the first @ to its ASCII punycode
 * form, then matches the whole string against one case-insensitive pattern.
 */
namespace IxsaRen.ExchangeRateImport {
    using System.Globalization;
    using System.Text.RegularExpressions;

    public static class EmailAddress {

        /// <summary>
        /// DomainMapper sets this while the Replace runs, and each IsValid call resets it; a domain
        /// that cannot be converted makes IsValid return false.
        /// </summary>
        private static bool invalid;

        public static bool IsValid(string emailAddress) {

            invalid = false;

            if (string.IsNullOrWhiteSpace(emailAddress)) {
                return false;
            }

            emailAddress = Regex.Replace(emailAddress, @"(@)(.+)$", DomainMapper);

            return invalid
                ? false
                : Regex.IsMatch(emailAddress, @"^(?(\"")(\""[^\""]+?\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$",
                    RegexOptions.IgnoreCase);
        }

        private static string DomainMapper(Match match) {

            var idn = new IdnMapping();

            var domainName = match.Groups[2].Value;

            try {

                domainName = idn.GetAscii(domainName);

            } catch (System.ArgumentException) {

                invalid = true;
            }

            return match.Groups[1].Value + domainName;
        }

    }// class EmailAddress
}
