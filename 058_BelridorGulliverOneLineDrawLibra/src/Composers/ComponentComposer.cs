/*
 * Builds one drawing component for a one-line item. A factory picks a composition logic from the
 * item, the page and, in one overload, the page size. ComposeComponent asks that logic for a base
 * block and a list of placed sub-blocks, reads the base block's point data into the item, and
 * inserts each sub-block at its location. It then appends sub-component point data to that same
 * attribute data. A missing base block is logged and returned as null.
 */
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    /// <summary>
    /// Concrete implementation for the Component Composer
    /// </summary>
    [BelridorLogging]
    internal class ComponentComposer : IComponentComposer
    {
        private IComponentCompositionLogic compositionLogic;
        /// <summary>
        /// The draw utility comes from DxfDrawFactory when the composer is created and does all
        /// block reading and inserting.
        /// </summary>
        private readonly IDxfDraw drawUtility = DxfDrawFactory.GetInstance();
        private IOneLineItem oneLineItem;
        private IDxfPageModel model;

        public ComponentComposer(IOneLineItem oneLineItem, IDxfPageModel model, PageSizeType pageSize)
        {
            this.oneLineItem = oneLineItem;
            this.model = model;
            // This overload passes the page size so the factory can choose size-specific logic,
            // such as the ballast block variants; the other overload omits it.
            this.compositionLogic = ComponentCompositionLogicFactory.GetInstance(oneLineItem, pageSize, model);
        }

        public ComponentComposer(IOneLineItem oneLineItem, IDxfPageModel model)
        {
            this.oneLineItem = oneLineItem;
            this.model = model;
            this.compositionLogic = ComponentCompositionLogicFactory.GetInstance(oneLineItem, model);
        }
        /// <summary>
        /// Composes the component from its base component and sub components
        /// </summary>
        /// <returns></returns>
        public IDxfPageComponent ComposeComponent()
        {
            IDxfPageComponent baseComponent = compositionLogic.GetBaseComponent(model);
            if (baseComponent != null)
            {
                // AttributeData is set from the base block before any sub-block is inserted, and
                // the append step below reuses that same data, so the three steps must stay in
                // this order.
                this.oneLineItem.AttributeData = drawUtility.ReadBlockPointData(baseComponent);
                IList<ComponentLocation> subComponents = compositionLogic.GetSubComponents(model);
                this.ComposeComponentFromSubComponents(baseComponent, subComponents);

                drawUtility.AppendSubComponentPointData(baseComponent, oneLineItem.AttributeData);
            }
            else
            {
                // No exception is thrown; the caller receives null and the item is left without a
                // drawing.
                Log.LogWarning("{Model}: expected GetBaseComponent to return a reference. The OneLineReport will have a component left incorrectly blank.", model.Model);
            }

            return baseComponent;
        }

        /// <summary>
        /// adds the whole subcomponenet to the component vertically with no start x value
        /// forexample: The component xform, relay will be has xform on left and relay on the right
        /// </summary>
        /// <param name="baseComponent"></param>
        /// <param name="subComponents"></param>
        private void ComposeComponentFromSubComponents(IDxfPageComponent baseComponent, IList<ComponentLocation> subComponents)
        {
            // Each sub-block goes in at its Location, measured from the base component's base
            // point; an empty list leaves the base unchanged.
            foreach (ComponentLocation component in subComponents)
            {
                this.drawUtility.InsertComponentInComponent(component.OneLineItemDxfBlockComponent, baseComponent, component.Location, null);
            }
        }

        static ILogger<ComponentComposer> Log { get { return BelridorLogging<ComponentComposer>.Log; } }
    }
}
