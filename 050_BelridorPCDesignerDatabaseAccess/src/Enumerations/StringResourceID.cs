/*
 * String table StringResourceID: the generated table is absent from the first commit, so it is written here
 * in its plainest working form (as 033's StringID): each member is a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.PCDesigner.DatabaseAccessServices.Enumerations
{
    public static class StringResourceID
    {
        public const string Action__DiagnoseDevices__Description__QuantumResi = "Action__DiagnoseDevices__Description__QuantumResi";
        public const string DIAGNOSE_ACTIVITY_REPORTS = "DIAGNOSE_ACTIVITY_REPORTS";
        public const string DIAGNOSE_BALLASTS__DESCRIPTION = "DIAGNOSE_BALLASTS__DESCRIPTION";
        public const string DIAGNOSE_DEVICES = "DIAGNOSE_DEVICES";
        public const string DIAGNOSE_DMX_LOADS__DESCRIPTION = "DIAGNOSE_DMX_LOADS__DESCRIPTION";
        public const string DIAGNOSE_LOADS__DESCRIPTION = "DIAGNOSE_LOADS__DESCRIPTION";
        public const string DIAGNOSE_SENSORS = "DIAGNOSE_SENSORS";
        public const string DiagnosticsClearConnectDevices__Description = "DiagnosticsClearConnectDevices__Description";
        public const string DiagnosticsDmxDevices__Description = "DiagnosticsDmxDevices__Description";
        public const string SENSOR_READING__DESCRIPTION = "SENSOR_READING__DESCRIPTION";
    }
}
