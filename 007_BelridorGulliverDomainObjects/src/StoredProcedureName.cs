/*
 * Written for the build: the template-assignment, telnet-port and touchscreen lists name their stored procedures
 * through this table, which the first commit declares nowhere. Each value is the member's own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class StoredProcedureName
    {
        public const string sel_TelnetPortsInDevice = "sel_TelnetPortsInDevice";
        public const string sel_TelPortAreaAssnsInTelPort = "sel_TelPortAreaAssnsInTelPort";
        public const string sel_TemplateAsnmtsInBtnGrpTmpl = "sel_TemplateAsnmtsInBtnGrpTmpl";
        public const string sel_TemplateAssignment = "sel_TemplateAssignment";
        public const string sel_TmplAssignmentsForObject = "sel_TmplAssignmentsForObject";
        public const string sel_TouchscreenFunctionGroups = "sel_TouchscreenFunctionGroups";
        public const string sel_TouchscreenKeypadUi = "sel_TouchscreenKeypadUi";
    }
}
