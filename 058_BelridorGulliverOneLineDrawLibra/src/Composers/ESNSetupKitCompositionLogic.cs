/*
 * Draws an ESN setup kit by its model appearance block, and switches to a reference block once the
 * kit has already been placed.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class ESNSetupKitCompositionLogic : CompositionLogic
    {
        public ESNSetupKitCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        {
        }

        public override IDxfPageComponent GetBaseComponent(IDxfPageModel model)
        {
            IOnelineESNSetupKit device = this.oneLineItem.GetObjectOfType<IOnelineESNSetupKit>();
            string modelAppearanceValue = device.ModelAppearanceValue;
            // Only items wrapped in an ESNSetupKitDecorator can be marked as placed; for any other
            // item the as-cast gives null and the plain name is used. When the kit is placed,
            // "Reference" is appended to the appearance value.
            ESNSetupKitDecorator decoratedItem = this.oneLineItem as ESNSetupKitDecorator;
            if (decoratedItem != null && decoratedItem.IsAlreadyPlaced)
            {
                modelAppearanceValue += "Reference";
            }
            return base.GetBaseComponent(model, modelAppearanceValue);            
        }
    }
}
