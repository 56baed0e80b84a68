/*
 * One-line diagram item of type AvailableOptions that records which optional model type is offered
 * under its parent item.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    internal class OneLineAvailableOptions : OneLineItem, IOneLineAvailableOptions
    {
        #region Constructor


        /// <summary>
        /// The item type is fixed, so only the option type and the parent vary between instances.
        /// </summary>
        public OneLineAvailableOptions(AvailableOptionalModelType availableOptionType, IOneLineItem parent)
            : base(OneLineItemType.AvailableOptions, parent)
        {
            this.AvailableOptionType = availableOptionType;
        }

        #endregion

        #region Public Methods

        public AvailableOptionalModelType AvailableOptionType { get; private set; }

        #endregion

    }

}
