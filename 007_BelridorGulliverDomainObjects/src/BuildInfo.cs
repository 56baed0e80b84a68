/*
 * Written here from its one caller, Project.WriteProperties.cs's WriteProperties (the DBMajor/DBMinor columns, whose
 * DBBuild column gets the constant 13); inferred: the database version of this build, 029's
 * DatabaseVersionManager.commonMajorVersion/commonMinorVersion (its commonReleaseVersion is that 13).
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public static class BuildInfo
    {
        public const byte Major = DatabaseVersionManager.commonMajorVersion;

        public const byte Minor = DatabaseVersionManager.commonMinorVersion;
    }
}
