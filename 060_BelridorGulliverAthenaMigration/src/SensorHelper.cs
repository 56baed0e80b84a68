/*
 * Removes sensors from the design with a wizard log entry, and answers the assignment questions
 * used to decide whether a sensor can be dropped. Sensor and SensorGroup are handled alike, with a
 * group judged by its child sensors. Only Delete changes the design; the other methods just read
 * connected devices, assigned links and sensor link associations.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.AthenaMigration
{
    internal static class SensorHelper
    {
        internal static void Delete(SensorBase sensor, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, System.Threading.CancellationToken cancellationToken, ActionReasonType reasonType, ToolboxPlatformTypes toolboxPlatformTypes = 0)
        {
            if (cancellationToken.IsCancellationRequested == false)
            {
                try
                {
                    // The entry is built from the sensor's path before deletion and sent only
                    // after Delete returns. Unlike the other Delete methods there is no IsDeleted
                    // check, so the sensor must still be alive.
                    AthenaMigrationLogItem migrationLog = new AthenaMigrationLogItem(sensor.ObjectType, sensor.Path.FullPathWithoutRootArea, ActionType.Drop, reasonType, toolboxPlatformTypes, true);
                    sensor.Delete();
                    if (MessageLogger != null)
                    {
                        MessageLogger(migrationLog);
                    }
                }
                catch (Exception ex)
                {
                    if (ExceptionHandler != null)
                    {
                        ExceptionHandler(ex);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// True when any live connected device of the sensor, or of any child of a group, has a
        /// BelridorParent other than device, or when no live sensor link association is assigned. A
        /// sensor whose only live device sits under device and which has a live link association
        /// yields false. Other SensorBase kinds skip the device check.
        /// </summary>
        internal static bool HasMultipleAssigment(SensorBase sensorBase, ProjectDomainObjectBase device)
        {
            bool retValue = false;

            if (sensorBase is Sensor)
            {
                // If there are assignments to different device.
                retValue = (sensorBase as Sensor).GetConnectedDevices().Any(d => d.IsDeleted == false && d.BelridorParent != device);

            }
            else if (sensorBase is SensorGroup)
            {
                retValue = (sensorBase as SensorGroup).GetChildSensors().Any(s => s.GetConnectedDevices().Any(d => d.IsDeleted == false && (d.BelridorParent != device)));
            }

            return retValue || !IsSensorAssignedOnSensorLinkAssociation(sensorBase);
        }

        /// <summary>
        /// Unassigned means no assigned links and no live sensor link association; for a group,
        /// every child sensor is counted.
        /// </summary>
        internal static bool IsSensorUnassigned(SensorBase sensorBase)
        {
            bool retValue = !sensorBase.GetLinksAssignedTo().Any() && !IsSensorAssignedOnSensorLinkAssociation(sensorBase);

            return retValue;
        }

        private static bool IsSensorAssignedOnSensorLinkAssociation(SensorBase sensorBase)
        {
            bool retValue = false;

            if (sensorBase is Sensor)
            {
                // Deleted link associations are ignored, so one already removed does not count as
                // an assignment.
                retValue = (sensorBase as Sensor).GetAssignedSensorLinkAssociations().Any(la => la.IsDeleted == false);
            }
            else if (sensorBase is SensorGroup)
            {
                retValue = (sensorBase as SensorGroup).GetChildSensors().Any(s => s.GetAssignedSensorLinkAssociations().Any(la => la.IsDeleted == false));
            }

            return retValue;
        }
    }
}
