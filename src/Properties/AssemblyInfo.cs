using System.Reflection;
using System.Runtime.CompilerServices;
using IxsaRen.ExchangeRateImport;

[assembly: AssemblyTitle(AssemblyVersionInfo.Product)]
[assembly: AssemblyProduct(AssemblyVersionInfo.Product)]
[assembly: AssemblyCompany(AssemblyVersionInfo.Company)]
[assembly: AssemblyCopyright(AssemblyVersionInfo.Copyright)]
[assembly: AssemblyVersion(AssemblyVersionInfo.Version)]
[assembly: AssemblyFileVersion(AssemblyVersionInfo.FileVersion)]
[assembly: AssemblyInformationalVersion(AssemblyVersionInfo.ProductVersion)]
[assembly: InternalsVisibleTo("ExchangeRateImport.Tests")]
