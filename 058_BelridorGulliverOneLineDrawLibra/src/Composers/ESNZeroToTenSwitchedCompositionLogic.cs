/*
 * Draws an ESNZeroToTenSwitched device as its model appearance block, then adds link connectors
 * and one input power block placed for a modular or a domestic panel.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class ESNZeroToTenSwitchedCompositionLogic : DeviceCompositionLogic
    {
        public ESNZeroToTenSwitchedCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        { }

        protected override string GetBaseComponentName()
        {
            IOneLineESNZeroToTenSwitched device = this.oneLineItem.GetObjectOfType<IOneLineESNZeroToTenSwitched>();
            return device.ModelAppearanceValue;
        }

        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            IOneLineESNZeroToTenSwitched device = this.oneLineItem.GetObjectOfType<IOneLineESNZeroToTenSwitched>();
            List<ComponentLocation> list = new List<ComponentLocation>();

            AddQsLink(device, list, model);
            // There is no transformer option here, so only emergency mode changes the block from
            // InputPowerBlock to InputPowerBlocNormalEmergency.
            string inputVoltageComponent = "InputPowerBlock";
            if (device.IsEmergencyMode)
            {
                inputVoltageComponent = "InputPowerBlocNormalEmergency";
            }
            ComponentLocation component;
            // Modular panels use the modular-panel insertion point and all others use the domestic
            // one; there is no phase-adaptive case here.
            if ((device as OneLineESNZeroToTenSwicthed).IsModularPanel)
                component = this.AddComponent(model, inputVoltageComponent, OneLineDrawingConstants.InputVoltageInsertionPointForModularPanel);
            else
                component = this.AddComponent(model, inputVoltageComponent, OneLineDrawingConstants.InputVoltageInsertionPointForDomesticESN);
            list.Add(component);

            return list.AsReadOnly();
        }
    }
}
