/*
 * Written for the build: LedState and the keypad button reader name their template and Xid columns through this
 * table, which the first commit declares nowhere. Each value is the name that the files beside it write and read
 * for the same column or property (as "TemplateID" for LED_TABLE.TEMPLATE_ID_COL_NAME), else the member's own
 * name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class DatabaseTableColumnNames
    {
        public static class CSKEYPAD_BUTTON_TABLE
        {
            public const string XID_COL = "Xid";
        }
        public static class LED_TABLE
        {
            public const string TEMPLATE_ID_COL_NAME = "TemplateID";
            public const string TEMPLATE_INSTANCE_NUMBER_COL_NAME = "TemplateInstanceNumber";
            public const string TEMPLATE_REFERENCE_ID_COL_NAME = "TemplateReferenceID";
            public const string TEMPLATE_USED_ID_COL_NAME = "TemplateUsedID";
        }
    }
}
