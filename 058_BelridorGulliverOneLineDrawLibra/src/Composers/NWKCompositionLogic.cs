/*
 * Names the block for a network device after its model appearance value, with a "PowerSupply"
 * suffix when the device is assigned to its own power supply. No sub-components are defined in
 * this file.
 */
using System.Windows;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class NWKCompositionLogic : DeviceCompositionLogic
    {
        public NWKCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem) { }

        protected override string GetBaseComponentName()
        {
            IOneLineNWKDevice nwkDevice = oneLineItem.GetObjectOfType<IOneLineNWKDevice>();
            string baseComponentName = nwkDevice.ModelAppearanceValue;

            // The suffix is appended directly to the appearance value. A value V becomes
            // "VPowerSupply", so a block with that exact name must exist.
            if (nwkDevice.IsAssignedToDeviceSpecificPowerSupply)
                baseComponentName += "PowerSupply";

            return baseComponentName;
        }
    }
}
