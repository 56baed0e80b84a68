/*
 * Draws an ESN as its model appearance block, then adds link connectors and one input power block.
 * The block's name depends on how the ESN is powered, and its insertion point depends on the kind
 * of panel. The returned list always holds the connectors from AddQsLink first and the input power
 * block last.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class ESNCompositionLogic : DeviceCompositionLogic
    {
        public ESNCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        { }

        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            IOneLineESN device = this.oneLineItem.GetObjectOfType<IOneLineESN>();
            List<ComponentLocation> list = new List<ComponentLocation>();

            AddQsLink(device, list, model);
            string inputVoltageComponent = string.Empty;
            // Transformer power is checked before emergency mode, so a transformer-powered ESN
            // gets TP_Transformer even in emergency mode.
            if (device.IsPoweredByTransformer)
            {
                inputVoltageComponent = "TP_Transformer";
            }
            else if (device.IsEmergencyMode)
            {
                inputVoltageComponent = "InputPowerBlocNormalEmergency";
            }
            else
            {
                inputVoltageComponent = "InputPowerBlock";
            }
            ComponentLocation component;

            OneLineESN esn = device as OneLineESN;

            if (esn.IsModularPanel)
            {
                // The && short-circuit runs the DPMKits parse only for
                // ESNPowerAndSwitching_ForMyRoom enclosures, so only those need a
                // ModelAppearanceValue that Enum.Parse accepts. MyRoom modular panels with an
                // adaptive kit, and ESNPowerSwitching panels, use the phase-adaptive point. Other
                // modular panels use the modular point, and non-modular ESNs use the domestic
                // point.
                if ((esn.EnclosureDeviceType == EnclosureDeviceType.ESNPowerAndSwitching_ForMyRoom && IsMyRoomDPMAdaptiveESN((Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.DPMKits)Enum.Parse(typeof(Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.DPMKits), esn.ModelAppearanceValue))) || esn.EnclosureDeviceType == EnclosureDeviceType.ESNPowerSwitching)
                {
                    component = AddComponent(model, inputVoltageComponent, OneLineDrawingConstants.InputVoltageInsertionPointForPhaseAdaptiveAndSwitchedNonUSEsn);
                }                    
                else
                    component = AddComponent(model, inputVoltageComponent, OneLineDrawingConstants.InputVoltageInsertionPointForModularPanel);
            }
            else
            {
                component = AddComponent(model, inputVoltageComponent, OneLineDrawingConstants.InputVoltageInsertionPointForDomesticESN);
            }

            list.Add(component);


            return list.AsReadOnly();
        }

        /// <summary>
        /// True only for the three AdaptivePhaseSelectableMyRoom kits.
        /// </summary>
        private static bool IsMyRoomDPMAdaptiveESN(Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.DPMKits dPMKit)
        {
            return (dPMKit == Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.DPMKits.AdaptivePhaseSelectableMyRoomRELECO ||
                    dPMKit == Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.DPMKits.AdaptivePhaseSelectableMyRoomRELNXT ||
                    dPMKit == Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.DPMKits.AdaptivePhaseSelectableMyRoomRELTUNE);
        }

        /// <summary>
        /// The ESN's model appearance value is the block name, with no fallback.
        /// </summary>
        protected override string GetBaseComponentName()
        {
            IOneLineESN device = this.oneLineItem.GetObjectOfType<IOneLineESN>();
            return device.ModelAppearanceValue;
        }
    }
}
