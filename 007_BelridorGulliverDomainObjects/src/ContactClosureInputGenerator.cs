/*
 * Builds a two-level contact closure input tree. For any item that is not a
 * ConditionObjectWrapper, as at the top level where the ConditionType passes itself, it returns
 * the control station devices and enclosure devices that have at least one contact closure input
 * sensor connection. For a selected device wrapper it returns that device's contact closure input
 * sensor connections, each with the device wrapper as its parent. Any other selected object gets
 * an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Contact Closure condition generator - non zone type. This generator will return Control Station Devices or Enclosures
    /// that can be sent to a runtime.
    /// </summary>
    public class ContactClosureInputGenerator: ConditionGeneratorBase<ContactClosureInputGenerator>
    {
        private ContactClosureInputGenerator() : base (ConditionType.CCI)
        {
        }

        /// <summary>
        /// returns a list of control station devices or enclosures that support contact closure inputs
        /// </summary>
        /// <param name="item">The previous selection - null if nothing is selected</param>
        /// <returns>List of control station devices/Enclosures</returns>
        public override List<ConditionObjectWrapper> Generate(object item)
        {
            // Anything that is not a wrapper, including the ConditionType and null, gives a null
            // here and takes the top-level branch.
            ConditionObjectWrapper conditionObjectWrapper = item as ConditionObjectWrapper;

            if( conditionObjectWrapper == null)
            {
               // Control station devices need ControlStationDeviceInfo; if it is null, the &&
               // chain stops before the device type is read. Two listed keypad types are excluded,
               // and each device needs a sensor connection whose SensorTypes has the
               // ContactClosureInput flag bit set. Enclosure devices are skipped inside
               // WirelessStationKeypad enclosures, and must both pass
               // IsESNCCIInputsSupportProgramming and have the same flag. Union drops any
               // duplicate wrappers.
               return RootArea.GetAllTemplatesAndNonTemplatedAreas().SelectMany(i => i.ObservableControlStations).SelectMany(i => i.ObservableControlStationDevices).
                   Where(i => (i.ModelInfo.ControlStationDeviceInfo != null &&
                   i.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.Hybrid_RA3_Keypad_4) &&
                   i.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.SeeTouch_QS_4_Button_Tabletop_Screen_Room_Controller &&
                   i.ObservableSensorConnections.Count(j => ((j.SensorConnectionDetailInfo.SensorTypes & SensorTypes.ContactClosureInput) != 0)) > 0).
                   Select(i => new ConditionObjectWrapper(i, ConditionType)).
                   Union(RootArea.GetAllTemplatesAndNonTemplatedAreas().SelectMany(i => i.ObservableEnclosures).
                   Where(enclosure => !(enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.WirelessStationKeypad)).SelectMany(i => i.ObservableEnclosureDevices).
                   Where(enclosureDevice => enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNCCIInputsSupportProgramming()).
                   Where(i => i.ObservableSensorConnections.Count(j => ((j.SensorConnectionDetailInfo.SensorTypes & SensorTypes.ContactClosureInput) != 0)) > 0).
                   Select(i => new ConditionObjectWrapper(i, ConditionType))).ToList();
            }
            else
            {
                // Only device objects have a next level. A wrapper around a sensor connection or
                // any other object falls through to the empty base list.
                DomainDeviceBase device = conditionObjectWrapper.ConditionObject as DomainDeviceBase;
                if( device != null)
                {
                    // Each child records the device wrapper as its Parent, so the selection can be
                    // traced back from the input to its device.
                    return device.ChildSensorConnections.Where(sensorConnection => sensorConnection.SensorConnectionDetailInfo.IsContactClosureInputSensorConnection).Select(i => new ConditionObjectWrapper(i, conditionObjectWrapper, ConditionType)).ToList();
                }
                else
                {
                    return base.Generate(item);
                }
            }
        }
    }
}
