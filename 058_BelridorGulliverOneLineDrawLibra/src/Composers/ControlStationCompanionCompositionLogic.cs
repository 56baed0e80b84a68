/*
 * Adds a voltage symbol as a sub-component of a control station companion when the companion asks
 * for one, and relies on the base class to resolve the block and to draw the base symbol.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    /// <summary>
    /// Concrete <see cref="CompositionLogic"/> that is specialized to compose a control station companion.
    /// </summary>
    internal class ControlStationCompanionCompositionLogic : CompositionLogic
    {
        #region Constructor and Intialization
       
        /// <summary>
        ///     C'tor that delegates the task to base class and just assigns member variables.
        /// </summary>
        /// <param name="oneLineItem"> oneline item that needs to be drawn </param>
        public ControlStationCompanionCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        {
        }

        #endregion Constructor and Intialization

        #region Overriden Methods

        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            var controlStationCompanion = oneLineItem.GetObjectOfType<IOneLineCompanion>();

            List<ComponentLocation> returnValue = new();
            // This flag on the companion decides the whole result: when it is false the collection
            // is empty and only the base block is drawn.
            if(controlStationCompanion.ShouldAddVoltageSubComponent)
            {
                // "VoltageSymbol" must match the Name of a ComponentRef in the composition
                // configuration; the symbol is placed at the fixed point
                // OneLineDrawingConstants.VoltageReferenceForDartAccessory.
                ComponentLocation compLocation = AddComponent(model, "VoltageSymbol", OneLineDrawingConstants.VoltageReferenceForDartAccessory);
                returnValue.Add(compLocation);
            }

            return returnValue.AsReadOnly();
        }

        #endregion Overriden Methods
    }
}
