/*
 * Written for the build: GraphicalArea names its database columns through this table, which the first commit
 * declares nowhere. Each value is the member's own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class NamesForStoredProcedureParameters
    {
        public static class InternalFieldName
        {
            public const string AssociatedDomainObjectId = "AssociatedDomainObjectId";
            public const string GraphicalObjectXID = "GraphicalObjectXID";
            public const string ParentID = "ParentID";
            public const string TemplateID = "TemplateID";
            public const string TemplateInstanceNumber = "TemplateInstanceNumber";
            public const string TemplateReferenceID = "TemplateReferenceID";
            public const string TemplateUsedID = "TemplateUsedID";
        }
    }
}
