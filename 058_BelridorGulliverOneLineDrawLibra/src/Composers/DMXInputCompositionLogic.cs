/*
 * Draws a DMX input as a single block named by its model appearance value, with no link connectors
 * and no other sub-components.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class DMXInputCompositionLogic : DeviceCompositionLogic
    {
        public DMXInputCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        {
        }

        public override IDxfPageComponent GetBaseComponent(IDxfPageModel model)
        {
            IOneLineDevice device = this.oneLineItem.GetObjectOfType<IOneLineDevice>();
            // Passes the appearance value straight to the base overload, bypassing
            // GetBaseComponentName.
            return base.GetBaseComponent(model,device.ModelAppearanceValue);
        }

        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            // An empty list replaces the inherited link-connector logic.
            return new List<ComponentLocation>().AsReadOnly();
        }
    }
}
