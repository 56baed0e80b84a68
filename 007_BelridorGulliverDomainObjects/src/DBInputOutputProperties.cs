/*
 * Written for the build: ReusableRoutine names its database columns through this table, which the first commit
 * declares nowhere. Each value is the member's own name, except Color: the routine writes its colour under ColorId
 * and reads it back under Color, so both name the column that is written.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class DBInputOutputProperties
    {
        public const string Color = "ColorId";
        public const string ColorId = "ColorId";
        public const string DatabaseRevision = "DatabaseRevision";
        public const string DesignRevision = "DesignRevision";
        public const string Id = "Id";
        public const string Name = "Name";
        public const string NeedsTransfer = "NeedsTransfer";
        public const string ObjectType = "ObjectType";
        public const string ParentId = "ParentId";
        public const string ParentType = "ParentType";
        public const string SortOrder = "SortOrder";
        public const string WhereUsedId = "WhereUsedId";
    }
}
