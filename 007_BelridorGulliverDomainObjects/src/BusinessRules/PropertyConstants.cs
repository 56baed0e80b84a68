/*
 * Written for the build: NonEcoDeviceHasLoadsWithSameEmergencyStatus names the properties it validates through
 * this table, which the first commit declares nowhere. Each value is the member's own name. Only the members
 * that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    public static class PropertyConstants
    {
        public const string FixtureLoadType = "FixtureLoadType";
        public const string LoadType = "LoadType";
        public const string Options = "Options";
        public const string OptionTypes = "OptionTypes";
    }
}
