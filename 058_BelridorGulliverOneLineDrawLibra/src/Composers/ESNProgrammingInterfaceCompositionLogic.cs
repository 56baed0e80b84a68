/*
 * Draws an ESN programming interface as the block named by its model appearance value and adds
 * only the link connectors from AddQsLink.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class ESNProgrammingInterfaceCompositionLogic : DeviceCompositionLogic
    {
        public ESNProgrammingInterfaceCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        { 
         }

        public override IDxfPageComponent GetBaseComponent(IDxfPageModel model)
        {
            IOnelineESNProgrammingInterface device = this.oneLineItem.GetObjectOfType<IOnelineESNProgrammingInterface>();
            // Calls the base overload with the name directly, bypassing GetBaseComponentName.
            return base.GetBaseComponent(model, device.ModelAppearanceValue);
        }

        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            IOnelineESNProgrammingInterface device = this.oneLineItem.GetObjectOfType<IOnelineESNProgrammingInterface>();
            List<ComponentLocation> list = new List<ComponentLocation>();

            // Unlike the inherited GetSubComponents, there is no repeater reference text here; the
            // connectors make up the whole list.
            AddQsLink(device, list, model);

            return list.AsReadOnly();
        }
    }
}
