/*
 * Builds the list of LED-state condition choices in up to three levels. Called with anything that
 * is not a ConditionObjectWrapper, it lists devices that carry LEDs. Called with a device wrapper,
 * it lists that device's keypad buttons. Called with a button wrapper, it returns the button's
 * single LED. Each deeper wrapper keeps the wrapper it came from as its parent.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class LedStateConditionGenerator : ConditionGeneratorBase<LedStateConditionGenerator>
    {
        public override List<ConditionObjectWrapper> Generate(object item)
        {
            ConditionObjectWrapper conditionObjectWrapper = item as ConditionObjectWrapper;

            // Top level covers every templated and non-templated area. It offers control station
            // devices flagged IsAvailableForLedStateCondition and enclosure devices with at least
            // one child LED. Union drops wrappers that compare equal.
            if (conditionObjectWrapper == null)
            {
                return (
                    RootArea.GetAllTemplatesAndNonTemplatedAreas().SelectMany(controlStation => controlStation.ObservableControlStations).SelectMany(controlStationDevice => controlStationDevice.ObservableControlStationDevices).Where(controlStationDevice => controlStationDevice.IsAvailableForLedStateCondition).Select(controlStation => new ConditionObjectWrapper(controlStation, ConditionType))).Union
                        (RootArea.GetAllTemplatesAndNonTemplatedAreas().SelectMany(enclosure => enclosure.ObservableEnclosures).SelectMany(enclosure => enclosure.ObservableEnclosureDevices)
                            .Where(enclosureDevice => enclosureDevice.ChildLeds.Count > 0)
                            .Select(enclosureDevice => new ConditionObjectWrapper(enclosureDevice, ConditionType))).ToList();
            }

            // Only buttons in valid button groups are offered, and only when their LED passes
            // IsCorrespondingLedValidForProgramming.
            if (conditionObjectWrapper.ConditionObject is DomainDeviceBase)
            {
                return (((DomainDeviceBase)conditionObjectWrapper.ConditionObject).ChildButtonGroups.Where(buttonGroup => buttonGroup.IsValid).SelectMany(buttonGroup => buttonGroup.ObservableAssignedButtons).Where(keypadButton => keypadButton.IsCorrespondingLedValidForProgramming()).Select(keypadButton => new ConditionObjectWrapper(keypadButton, conditionObjectWrapper, ConditionType))).ToList();
            }

            // A chosen button always yields exactly one wrapper, around the LED from
            // GetCorrespondingLed.
            if (conditionObjectWrapper.ConditionObject is KeypadButton)
            {
                return new List<ConditionObjectWrapper>
                {
                    new ConditionObjectWrapper(((KeypadButton)conditionObjectWrapper.ConditionObject).GetCorrespondingLed(), conditionObjectWrapper, ConditionType)
                };
            }
            return base.Generate(item);
        }

        private LedStateConditionGenerator() : base(ConditionType.LedState)
        {
        }
    }
}
