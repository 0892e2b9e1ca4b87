using System.Reflection;
using ProductVersion;

[assembly: AssemblyCompany(VersionInfo.CompanyName)]
[assembly: AssemblyCopyright(VersionInfo.LegalCopyright)]
[assembly: AssemblyVersion(VersionInfo.ProductVersionStr)]
[assembly: AssemblyFileVersion(VersionInfo.ProductVersionStr)]
