/*
 * Numbers port columns with no ObjectID block, from Login at 0 to
 * IntegrationPortControllerAssignedToID at 4.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum IntegrationPortTableColumns
    {
        Login,
        Password,
        AssignedDeviceSerialnumber,
        IntegrationPortInfoID,
        IntegrationPortControllerAssignedToID,
        // named by 011's writers
        ProcessorObjectId
    }
}
