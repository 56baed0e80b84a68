/*
 * Names the blocks for emergency lighting interface items and their power supplies by adding fixed
 * suffixes to the model appearance value, and decides whether link connectors are drawn. Power
 * supplies and interfaces get no sub-components. Any other item falls through to the inherited
 * device logic for reference text and link connectors.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    [BelridorLogging]
    internal class EmergencyLightingInterfaceCompositionLogic : DeviceCompositionLogic
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private const string LUTELIonPanelLink = "onPanelLink";
        private const string TelneriaEliWithoutPowerSupply = "WithoutPowerSupply";
        private const string PowerPackBlockNormal = "PowerPackBlockNormal";
        private const string PowerPackBlock = "PowerPackBlock";
        private const string Normal = "Normal";
        private const string LUTELIP = "TELNERIA_ELI_P";

        public EmergencyLightingInterfaceCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        {
        }

        protected override string GetBaseComponentName()
        {
            string blockName = string.Empty;
            // A power supply uses PowerPackBlockNormal only when IsNonEmergency is true; a missing
            // supply object also gets PowerPackBlock.
            if (oneLineItem.OneLineItemType == OneLineItemType.LUTELIPowerSupply)
            {
                IOneLineLightingInterfacePowerSupply device = oneLineItem.GetObjectOfType<IOneLineLightingInterfacePowerSupply>();

                if (device is not null && device.IsNonEmergency)
                {
                    blockName = PowerPackBlockNormal;
                }
                else
                {
                    blockName = PowerPackBlock;
                }
            }
            else
            {
                IOneLineEmergencyLightingInterfaceDevice device = oneLineItem.GetObjectOfType<IOneLineEmergencyLightingInterfaceDevice>();
                var eliDevice = oneLineItem.GetObjectOfType<IOneLineEmergencyLightingInterface>();

                // Only the first connected device is checked. An interface whose first connection
                // is an LEIP panel returns TELNERIA_ELI_P before any suffix logic runs.
                if (eliDevice != null && eliDevice.DevicesConnectedTo?.Count > 0) 
                {
                    var isLEIPPanel = eliDevice.DevicesConnectedTo[0] is IOneLinePanel panel && panel.EnclosureDeviceType == EnclosureDeviceType.LEIP;

                    if (isLEIPPanel)
                    {
                        return LUTELIP;
                    }
                }

                // An interface device takes precedence over an interface and gets the onPanelLink
                // suffix on its appearance value.
                if (device != null)
                {
                    blockName = (device as IOneLineItem).ModelAppearanceValue + LUTELIonPanelLink;
                }
                else if (eliDevice != null)
                {
                    blockName = (eliDevice as IOneLineItem).ModelAppearanceValue;
                    // Suffixes stack in a fixed order. WithoutPowerSupply is added first when no
                    // power supply is set, then Normal when the interface is not connected to an
                    // emergency controller, so an interface with neither ends in
                    // WithoutPowerSupplyNormal.
                    if (eliDevice.PowerSupply == null)
                    {
                        blockName += TelneriaEliWithoutPowerSupply;
                    }
                    if (!eliDevice.IsConnectedToEmergencyController)
                    {
                        blockName += Normal;
                    }
                }
                else
                {
                    // With neither object present, the method logs a warning and returns an empty
                    // name.
                    Log.LogWarning("Base Component name is empty for OnelineItem having Id: {OneLineItemId} and Name: {OneLineItemName} and Type {OneLineItemType} due to EmergencyLightingInterface & EmergencyLightingInterfaceDevice being null",
                               this.oneLineItem.ID, this.oneLineItem.DisplayName, this.oneLineItem.OneLineItemType);
                }
            }
            return blockName;            
        }

        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            // Power supplies and items exposing an IOneLineEmergencyLightingInterface get an empty
            // list; every other item gets the inherited DeviceCompositionLogic sub-components.
            if (this.oneLineItem.OneLineItemType == OneLineItemType.LUTELIPowerSupply || 
                this.oneLineItem.GetObjectOfType<IOneLineEmergencyLightingInterface>() is not null)
            {
                return new List<ComponentLocation>().AsReadOnly();
            }

            return base.GetSubComponents(model);
        }
    }
}
