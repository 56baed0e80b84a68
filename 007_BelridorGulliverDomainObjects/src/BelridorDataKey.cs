/*
 * Written for the build: TouchscreenKeypadUserInterface names its database columns through this table, which the
 * first commit declares nowhere. Each value is the member's own name. Only the members that the callers name are
 * listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class BelridorDataKey
    {
        public const string DatabaseRevision = "DatabaseRevision";
        public const string KeypadText = "KeypadText";
        public const string Name = "Name";
        public const string TouchscreenKeypadInfoId = "TouchscreenKeypadInfoId";
    }
}
