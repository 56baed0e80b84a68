/*
 * A piece of CanSensorGroupBeAssignedToDevice, written here: the key table the rule names as
 * I18N.InsufficientSensorsMessage (absent from the first commit; the key equals its name, as 007's other tables).
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    partial class CanSensorGroupBeAssignedToDevice
    {
        private static class I18N
        {
            public const string InsufficientSensorsMessage = "InsufficientSensorsMessage";
        }
    }
}
