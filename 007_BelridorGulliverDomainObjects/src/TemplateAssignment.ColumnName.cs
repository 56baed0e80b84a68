/*
 * Written for the build: TemplateAssignment names its database columns through its nested ColumnName, which the
 * first commit declares nowhere; it reads and writes each column by the member's name (ColumnName.X.ToString()),
 * so ColumnName is an enum whose members are the column names. Only the members that the class names are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public partial class TemplateAssignment
    {
        public enum ColumnName
        {
            AssignableObjectID,
            AssignableObjectType,
            DatabaseRevision,
            Id,
            Name,
            ParentButtonGroupTemplateID,
            SortOrder,
            TemplateAssignmentID,
            TemplateID,
            TemplateInstanceNumber,
            TemplateReferenceID,
            TemplateUsedID,
            WhereUsedId,
        }
    }
}
