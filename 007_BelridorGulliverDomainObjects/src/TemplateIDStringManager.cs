/*
 * Written for the build: ToggleProgrammingModel's writer names its template columns through this table, which the
 * first commit declares nowhere. Each value is the name that the files beside it write and read for the same
 * column or property (as "TemplateID" for TEMPLATE_ID), else the member's own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class TemplateIDStringManager
    {
        public const string TEMPLATE_ID = "TemplateID";
        public const string TEMPLATE_INSTANCE_NUMBER = "TemplateInstanceNumber";
        public const string TEMPLATE_REFERENCE_ID = "TemplateReferenceID";
        public const string TEMPLATE_USED_ID = "TemplateUsedID";
    }
}
