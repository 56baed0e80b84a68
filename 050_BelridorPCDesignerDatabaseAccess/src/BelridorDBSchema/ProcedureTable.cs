/*
 * Names of the project database's stored procedures that the sensor lists and sensor link
 * associations load through.
 */
namespace Belridor.PCDesigner.DatabaseAccessServices.BelridorDBSchema
{
    public static class ProcedureTable
    {
        public const string SelectSensorInDeviceProcedure = "sel_SensorInDevice";
        public const string SelectSensorLinkAssociationsInParentProcedure = "sel_SensorLinkAssociationsInParent";
        public const string SelectSensorLinkAssociationProcedure = "sel_SensorLinkAssociation";
    }
}
