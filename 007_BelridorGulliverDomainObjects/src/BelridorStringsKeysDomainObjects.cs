/*
 * Written for the build: SwitchLegGroupSwitchLegAssociation names its database columns and properties (the Field,
 * PropertyName and Table prefixes and suffixes dropped) through this table, which the first commit declares
 * nowhere. Each value is the name that the files beside it write and read for the same column or property (as
 * "WhereUsedId" for TableWhereUsedIDField), else the member's own name. Only the members that the callers name
 * are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class BelridorStringsKeysDomainObjects
    {
        public const string FieldDatabaseRevision = "DatabaseRevision";
        public const string FieldDesignRevision = "DesignRevision";
        public const string FieldId = "Id";
        public const string FieldObjectType = "ObjectType";
        public const string FieldParentId = "ParentID";
        public const string FieldParentType = "ParentType";
        public const string FieldSwitchLegGroupAssociationId = "SwitchLegGroupAssociationId";
        public const string FieldTemplateId = "TemplateID";
        public const string FieldTemplateInstanceNumber = "TemplateInstanceNumber";
        public const string FieldTemplateReferenceId = "TemplateReferenceID";
        public const string FieldTemplateUsedId = "TemplateUsedID";
        public const string PropertyNameName = "Name";
        public const string PropertyNameSortOrder = "SortOrder";
        public const string SwitchlegGroupSwitchlegAssociation_AssociatedSwitchLeg = "AssociatedSwitchLeg";
        public const string SwitchlegGroupSwitchlegAssociation_AssociatedSwitchLeg_Id = "AssociatedSwitchLeg_Id";
        public const string TableWhereUsedIDField = "WhereUsedId";
    }
}
