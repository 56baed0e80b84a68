/*
 * Draws a QSM with its model appearance value as the block name, plus a receive-only block when
 * the QSM can receive. GetSubComponents adds the receive-only block first, then passes the same
 * list to the inherited AddQsLink, so any link blocks follow it in the result.
 */
#region ReferenceFile
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
#endregion

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{   
    /// <summary>
    /// The Q S M Composition Logic
    /// </summary>
    class QSMCompositionLogic : DeviceCompositionLogic
    {
        #region Private Fields
        /// <summary>
        /// The Q S M  receive only Block Name
        /// </summary>
        private const string QSMReceiveOnly = "QSMReceiveOnly";

        /// <summary>
        /// The rf Subcomponent Location
        /// </summary>
        private Point rfSubcomponentLocation = new Point(0.8, 0.6);
        #endregion

        #region Consturctors
        /// <summary>
        /// Initializes a new instance of the <see cref="QSMCompositionLogic"/> class.
        /// </summary>
        /// <param name="oneLineItem">The One Line Item Instance</param>
        public QSMCompositionLogic(IOneLineItem oneLineItem)
            : base(oneLineItem)
        {
        }
        #endregion

        /// <summary>
        /// Gets the sub components.
        /// </summary>
        /// <param name="model">The model.</param>
        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            // qsm is used without a null check, so the wrapped item must carry an IOneLineQSM.
            IOneLineQSM qsm = oneLineItem.GetObjectOfType<IOneLineQSM>();
            List<ComponentLocation> componentLocations = new List<ComponentLocation>();

            //For devices with Receive only subcomponent, add the componentlocation corresponding to that subcomponent
            if ((qsm.QSMType & SystemTypes.RECEIVE).Equals(SystemTypes.RECEIVE))
            {
                // QSMType is treated as flags: masking with RECEIVE and comparing to RECEIVE holds
                // whenever all RECEIVE bits are set, whatever other flags are present. The block
                // is placed at (0.8, 0.6).
                componentLocations.Add(
                    this.AddComponent(model, QSMReceiveOnly, rfSubcomponentLocation)
                    );
            }

            AddQsLink(qsm, componentLocations, model);
            return componentLocations.AsReadOnly();
        }

        /// <summary>
        /// Gets the name of the base component.
        /// </summary>
        /// <returns>The base component name.</returns>
        protected override string GetBaseComponentName()
        {
            // Reads the name straight from the wrapped item, not from the QSM object used in
            // GetSubComponents.
            return oneLineItem.ModelAppearanceValue;
        }
    }
}
