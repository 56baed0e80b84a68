/*
 * Names of the columns of a tweaks report DataTable: the text and its tab index always, the colour
 * name and the bold flag when the report asks for the additional columns (TweaksReportBase).
 */
namespace Belridor.Gulliver.ProjectSyncManager
{
    public enum ReportTemplateFilterValues
    {
        ReportText,
        TabIndex,
        ReportTextColor,
        BoldText
    }
}
