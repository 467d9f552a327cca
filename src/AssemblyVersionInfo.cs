namespace IxsaRen.ExchangeRateImport
{
    /// <summary>
    /// Shared version and product constants, kept in one place so assembly attributes agree.
    /// </summary>
    public static class AssemblyVersionInfo
    {
        /// <summary>
        /// Four-part form; the file and product versions use three parts.
        /// </summary>
        public const string Version = "12.4.7.0";
        public const string FileVersion = "12.4.7";
        public const string ProductVersion = "12.4.7";
        public const string ReleaseDate = "2021-06-28";
        public const string Copyright = "Copyright © Alrovan Software, Inc. 1999-2021";
        public const string Company = "IxsaRen, Inc.";
        public const string Product = "Exchange Rate Import for Microsoft Dynamics GP";
    }
}
