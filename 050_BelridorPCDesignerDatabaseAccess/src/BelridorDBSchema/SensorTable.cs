/*
 * Parameter names of the procedure that selects the sensors of a parent device.
 */
namespace Belridor.PCDesigner.DatabaseAccessServices.BelridorDBSchema
{
    public static class SensorTable
    {
        public const string InpParentIDKey = "@InpParentID";
        public const string InpParentTypeKey = "@InpParentType";
    }
}
