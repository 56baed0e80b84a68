/*
 * Extension predicates sort a model view into sensor kinds by casting it to SensorModelView and
 * testing bits of its SensorTypes flags. The infrared checks also look at the parent model view: a
 * control station device, an occupancy group with or without a secondary sensor, or an area.
 * Anything that is not a SensorModelView yields false, so callers can pass any domain model view.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    public static class AssignmentHelper
    {
        /// <summary>
        /// The mask combines both flags, so a sensor with only the occupancy bit or only the
        /// vacancy bit still returns true.
        /// </summary>
        public static bool IsWiredOccupancyVacancySensor(this DomainObjectModelViewBase domainObjectModelViewBase)
        {
            SensorModelView sensorModelView = domainObjectModelViewBase as SensorModelView;
            return sensorModelView != null && ((sensorModelView.SensorInfo.SensorTypes & (ModelInfo.SensorTypes.Occupancy | ModelInfo.SensorTypes.Vacancy)) > 0);
        }
        public static bool IsWiredDaylightSensor(this DomainObjectModelViewBase domainObjectModelViewBase)
        {
            SensorModelView sensorModelView = domainObjectModelViewBase as SensorModelView;
            return sensorModelView != null && ((sensorModelView.SensorInfo.SensorTypes & (ModelInfo.SensorTypes.LightLevel)) > 0);
        }
        /// <summary>
        /// Once the cast succeeds, the answer comes entirely from
        /// CheckIfDeviceContainsInfraredSensor and its parent checks.
        /// </summary>
        public static bool IsInfraredSensorOrPicoOrEcoKeypads(this DomainObjectModelViewBase domainObjectModelViewBase)
        {
            SensorModelView sensorModelView = domainObjectModelViewBase as SensorModelView;
            return sensorModelView != null && CheckIfDeviceContainsInfraredSensor(sensorModelView);
        }
        /// <summary>
        /// Three conditions must all hold: the parent is a SensorGroupModelView, that group's
        /// HasSecondarySensor equals true, and the sensor carries the Infrared bit. A group
        /// whose HasSecondarySensor is not true gives false.
        /// </summary>
        public static bool IsInfraredSensorOfCeilingDevice(this DomainObjectModelViewBase domainObjectModelViewBase)
        {
            SensorModelView sensorModelView = domainObjectModelViewBase as SensorModelView;
            return sensorModelView != null && (sensorModelView.ParentModelView as SensorGroupModelView)!=null && ((sensorModelView.ParentModelView as SensorGroupModelView).HasSecondarySensor).Equals(true) 
                && ((sensorModelView.SensorInfo.SensorTypes & (ModelInfo.SensorTypes.Infrared)) > 0);
        }
        /// <summary>
        /// checks if the sensor device contains an infrared.
        /// i.e either ECO, PICO, OR Ceiling Interaction device.
        /// </summary>
        /// <param name="sensorModelView"></param>
        /// <returns>true if infrared sensor is contained</returns>
        internal static bool CheckIfDeviceContainsInfraredSensor(SensorBaseModelView sensorModelView)
        {
            // The Infrared bit is enough here. A sensor with
            // no such bit returns false without the parent being examined.
            bool containsInfrared = false;
            if ((sensorModelView.SensorTypes & (Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.Infrared | Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.Infrared)) > 0)
            {
                // A control station parent qualifies when IsPICOKeypad() holds and the model's
                // SystemTypes include Lighting. It also qualifies when the device type is
                // AvienaPico, whatever its system type.
                if (sensorModelView.ParentModelView.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.ControlStationDevice)
                {
                    if ((((sensorModelView.ParentModelView as ControlStationDeviceModelView).DeviceClassType).IsPICOKeypad()
                        && ((sensorModelView.ParentModelView as ControlStationDeviceModelView).ModelInfo.SystemTypes & ModelInfo.SystemTypes.Lighting) > 0)
                        || (sensorModelView.ParentModelView as ControlStationDeviceModelView).DeviceType.Equals(ModelInfo.ControlStationDeviceType.AvienaPico))
                    {
                        containsInfrared = true;
                        return containsInfrared;
                    }
                }
                // This is the counterpart of IsInfraredSensorOfCeilingDevice: groups with a
                // secondary sensor are excluded here. The group's system types must also include
                // Lighting.
                if (sensorModelView.ParentModelView.ObjectType == ObjectType.OccupancyGroup
                    && sensorModelView.ParentModelView as SensorGroupModelView is SensorGroupModelView view
                    && (!view.HasSecondarySensor.Equals(true)
                    && (view.ModelInfo.SystemTypes & ModelInfo.SystemTypes.Lighting) > 0))
                {
                    containsInfrared = true;
                }
                else if (sensorModelView.ParentModelView.ObjectType == ObjectType.Area)
                {
                    // A sensor whose parent is an area counts as infrared-bearing with no further
                    // check.
                    containsInfrared = true;
                }
            }
            return containsInfrared;
        }
    }
}
