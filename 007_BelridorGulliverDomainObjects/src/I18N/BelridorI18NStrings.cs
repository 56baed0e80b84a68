/*
 * String table BelridorI18NStrings: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): a caller casts its members to int ids, so they are int
 * constants numbered from 1 (a number converts to an I18NStringKey implicitly). Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class BelridorI18NStrings
    {
        public const int DA_ASSIGNMENT_NOT_COMPATIBLE_WITH_THIS_PRESET = 1;
        public const int ECOSYSTEM_SWITCH_PART_OF_ZONE_WITH_FIRSTON_FIRSTOFF = 2;
        public const int GENERAL_ERROR = 3;
        public const int LOADTYPE_NOT_COMPATIBLE_FADETIMEVALIDATION = 4;
        public const int UNSUPPORTED_PROPERTYNUMBER = 5;
        public const int VALIDATION_UNSUPPORTED_RUNTIMEPROPERY = 6;
        public const int ZoneContainsNonDimmedEcoSystemZoneWithFirstOnFirstOffRaiseLowerConfig = 7;
    }
}
