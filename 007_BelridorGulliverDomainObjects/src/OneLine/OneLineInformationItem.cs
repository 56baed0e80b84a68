/*
 * Note item placed on a one-line diagram, either on its own or attached to a parent item; both
 * constructors leave the power supply flags false.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.OneLine;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineInformationItem : OneLineItem
    {
        /// <summary>
        /// Initializes a new instance of the InformationItem class.
        /// </summary>
        /// <param name="oneLineItemType">Type of itemr</param>
        public OneLineInformationItem(OneLineItemType oneLineItemType)
            : base(oneLineItemType, false, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the InformationItem class.
        /// </summary>
        /// <param name="oneLineItemType">Type of itemr</param>
        public OneLineInformationItem(OneLineItemType oneLineItemType, IOneLineItem parent)
            : base(oneLineItemType, parent)
        {
        }

        /// <summary>
        /// Is this item need single column
        /// </summary>
        public override bool IsNeedSingleColumn
        {
            get
            {
                // An item with no parent needs a single column of its own; an item attached to a
                // parent returns false.
                return this.Parent == null;
            }
        }
    }
}
