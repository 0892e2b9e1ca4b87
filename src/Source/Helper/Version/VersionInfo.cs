/*
 * Holds compile-time product metadata constants.
 */
namespace ProductVersion
{
    internal class VersionInfo
    {
        public const string CompanyName = @"Alrinor Geosystems, Inc";

        public const string VersionName = @"2026";
        public const string VersionMajor = @"0";
        public const string VersionMinor = @"1";
        public const string VersionBuild = @"11689";

        public const string LegalCopyright = @"Copyright (C) 2013-2026 Alrinor Geosystems, Inc";

        /// <summary>
        /// Joins name, major, minor and build with dots into one constant four-part version string.
        /// </summary>
        public const string ProductVersionStr = VersionName + @"." + VersionMajor + @"." + VersionMinor + @"." + VersionBuild;
    }
}
