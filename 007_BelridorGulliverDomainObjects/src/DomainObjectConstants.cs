/*
 * Written for the build: TimeClock's writer names its revision columns through this table, which the first
 * commit declares nowhere. Each value is the name that the files beside it write and read for the same column or
 * parameter (as "DesignRevision" for DesignRevisionColumn), else the member's own name. Only the members that
 * the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class DomainObjectConstants
    {
        public const string DatabaseRevisionColumn = "DatabaseRevision";
        public const string DesignRevisionColumn = "DesignRevision";
    }
}
