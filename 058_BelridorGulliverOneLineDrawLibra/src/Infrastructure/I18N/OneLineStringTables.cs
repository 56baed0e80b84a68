/*
 * String tables that 058's drawing helpers, decorators and pages name (GulliverStrings, OneLineACBI18NResourceId,
 * VisualIdRes, ReportQibixTextConstants, OneLineTextIDs, VisualIdAssociations, I18N_TMG): the generated tables are absent
 * from the first commit, so they are written here in their plainest working form (as 007 and 029 wrote theirs): each
 * member is a string key equal to its own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// Each value is a const, so C# compiles the text into every caller; changing a value means
    /// rebuilding the assemblies that use it.
    /// </summary>
    public static class GulliverStrings
    {
        /// <summary>
        /// The value repeats the member name character for character. A rename must change both the
        /// name and the text, or the key no longer matches its name.
        /// </summary>
        public const string BACKBOXWIDTH_NO_DECIMAL = "BACKBOXWIDTH_NO_DECIMAL";
        public const string CLIMATE_CONTROL_1 = "CLIMATE_CONTROL_1";
        public const string CONTACT_CLOSURE_CONNECTION = "CONTACT_CLOSURE_CONNECTION";
        public const string ECO_LOOP_ADDRESS = "ECO_LOOP_ADDRESS";
        public const string HVAC_LINETO_HVAC = "HVAC_LINETO_HVAC";
        public const string INTERFACE_CONNECTIONTO_DMX = "INTERFACE_CONNECTIONTO_DMX";
        public const string NETWORK_ROOMVIEW_CONNECTION = "NETWORK_ROOMVIEW_CONNECTION";
        public const string OMITTED = "OMITTED";
        public const string REFERENCE_PROCESSOR_REPEATER = "REFERENCE_PROCESSOR_REPEATER";
    }

    /// <summary>
    /// The three keys here carry no table prefix, so the table a caller names does not change the
    /// text it gets.
    /// </summary>
    public static class OneLineACBI18NResourceId
    {
        public const string FromPageString = "FromPageString";
        public const string OneLineACB_WireLegend_Output = "OneLineACB_WireLegend_Output";
        public const string OneLineACB_WireLegend_QsDevices_Summary = "OneLineACB_WireLegend_QsDevices_Summary";
    }

    /// <summary>
    /// The underscores and letter case in these values are part of the key and must match exactly.
    /// </summary>
    public static class VisualIdRes
    {
        public const string LMF_Description_Text = "LMF_Description_Text";
        public const string To_Page_References = "To_Page_References";
        public const string To_Page_Section_Bullet_Reference = "To_Page_Section_Bullet_Reference";
    }

    public static class ReportQibixTextConstants
    {
        /// <summary>
        /// The trailing underscore belongs to both the member name and its value and must be kept
        /// in both.
        /// </summary>
        public const string Std_OneLineReport_Cell_FromPrevPage_ = "Std_OneLineReport_Cell_FromPrevPage_";
        public const string Std_OneLineReport_Info_ZoneIn10thPage_ = "Std_OneLineReport_Info_ZoneIn10thPage_";
        public const string Std_OneLineReport_Info_ZoneIn2ndLastSect_ = "Std_OneLineReport_Info_ZoneIn2ndLastSect_";
    }

    public static class OneLineTextIDs
    {
        /// <summary>
        /// The spelling "Pannel" appears the same way in the name and the value, and both must stay
        /// in step.
        /// </summary>
        public const string FromPannelString = "FromPannelString";
        public const string ToPannelString = "ToPannelString";
    }

    public static class VisualIdAssociations
    {
        /// <summary>
        /// There are eighteen keys in this table, each a bare name with no table prefix.
        /// </summary>
        public const string ADDRESS_COLUMN_PRINT_LIST_ITEM_REPORT = "ADDRESS_COLUMN_PRINT_LIST_ITEM_REPORT";
        public const string ALL_AREAS_MUST_MEET_ALL_LOCAL_CODES_AND_ORDINANCES = "ALL_AREAS_MUST_MEET_ALL_LOCAL_CODES_AND_ORDINANCES";
        public const string CALL_US_TO_ASSIST_ESTIMATOR = "CALL_US_TO_ASSIST_ESTIMATOR";
        public const string CONTROL_INTENT_SPECIFICATIONS_HEADER = "CONTROL_INTENT_SPECIFICATIONS_HEADER";
        public const string CREATED_BY = "CREATED_BY";
        public const string DATE_RELEASE_TEXT = "DATE_RELEASE_TEXT";
        public const string EQUIPMENT_LOADS_AVAILABLE = "EQUIPMENT_LOADS_AVAILABLE";
        public const string FILE_NAME_COLUMN_BXF_MENU = "FILE_NAME_COLUMN_BXF_MENU";
        public const string GENERAL_NOTES = "GENERAL_NOTES";
        public const string LOCATION = "LOCATION";
        public const string NOT_FOR_CONSTRUCTION = "NOT_FOR_CONSTRUCTION";
        public const string NO_OF_PAGES_COLUMN_FOR_SPECIFICATION = "NO_OF_PAGES_COLUMN_FOR_SPECIFICATION";
        public const string PAGE_COLUMN_FOR_SPECIFICATION = "PAGE_COLUMN_FOR_SPECIFICATION";
        public const string PAGE_DETAIL = "PAGE_DETAIL";
        public const string PAGE_PLAN = "PAGE_PLAN";
        public const string PROJECT_NAME = "PROJECT_NAME";
        public const string PROJECT_NUMBER = "PROJECT_NUMBER";
        public const string REV = "REV";
    }

    public static class I18N_TMG
    {
        /// <summary>
        /// The nested classes only shape the access path, such as
        /// I18N_TMG.ID.PM.OneLine.ESNSETUPKIT.FROM_PAGE; none of the levels enters the key text.
        /// </summary>
        public static class ID
        {
            public static class PM
            {
                public static class OneLine
                {
                    public static class ESNSETUPKIT
                    {
                        /// <summary>
                        /// This member gives just "FROM_PAGE", so it must not be confused with
                        /// OneLineACBI18NResourceId.FromPageString, whose text is different.
                        /// </summary>
                        public const string FROM_PAGE = "FROM_PAGE";
                        public const string TO_PAGE = "TO_PAGE";
                    }
                    public static class PROCESSOR
                    {
                        /// <summary>
                        /// PROCESSOR holds three keys, each again only its own name.
                        /// </summary>
                        public const string CONNECTED_INTERFACE_ZONE_REFERENCE = "CONNECTED_INTERFACE_ZONE_REFERENCE";
                        public const string INTERFACE_ZONE_REFERENCES_NAME = "INTERFACE_ZONE_REFERENCES_NAME";
                        public const string PROCESSOR_REFERENCE_SECOND_TEXT = "PROCESSOR_REFERENCE_SECOND_TEXT";
                    }
                }
            }
        }
    }
}
