/*
 * Written for the build: TimeclockAssignableObjectAssociation names its database columns through this table,
 * which the first commit declares nowhere. Each value is the member's own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class SerializerPropertyNames
    {
        public const string AssignableObjectAssignedToIDForTimeClock = "AssignableObjectAssignedToIDForTimeClock";
        public const string AssignableObjectTypeForTimeClock = "AssignableObjectTypeForTimeClock";
        public const string AssignmentCommandGroup = "AssignmentCommandGroup";
        public const string ControlType = "ControlType";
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
