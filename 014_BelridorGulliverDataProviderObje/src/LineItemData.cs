/*
 * Exposes a bill-of-materials line item for transfer: its quantity, properties type, model number,
 * color, description and unit cost. Model number and color depend on the kind of line item
 * properties. Belridor model properties send the IDs of their model and color info as strings,
 * while any other properties send their free-text values.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class LineItemData : DataObjectBase
    {
        private LineItem lineItem;
        public LineItemData(IDomainObject domainObject)
            : base(domainObject)
        {
            this.lineItem = domainObject as LineItem;
        }

        public long Quantity
        {
            get { return lineItem.Quantity; }
        }

        public long LineItemPropertiesType
        {
            // The properties type is sent as its numeric code, so the receiver can tell which form
            // ModelNumber and Color take.
            get { return (long)lineItem.LineItemPropertiesType; }
        }

        public string ModelNumber
        {
            get 
            {
                string modelNumber = String.Empty;
                // The cast picks the branch. A BelridorModelLineItemProperties object yields an ID
                // string, and anything else falls back to the text ModelNumber.
                BelridorModelLineItemProperties belridorModelLineItemProperties = lineItem.LineItemProperties as BelridorModelLineItemProperties;
                if (belridorModelLineItemProperties != null)
                {
                    // GetIdAsString turns the referenced model info into its ID in text form, so a
                    // model with ID 42 would be sent as "42" rather than as a model name.
                    modelNumber = lineItem.LineItemProperties.GetIdAsString(
                        belridorModelLineItemProperties.BelridorModelInfo);
                }
                else
                {
                    modelNumber = GetDefaultValue(lineItem.LineItemProperties.ModelNumber);
                }
                return modelNumber; 
            }
        }

        public string Color
        {
            get 
            {
                string color = String.Empty;
                BelridorModelLineItemProperties belridorModelLineItemProperties = lineItem.LineItemProperties as BelridorModelLineItemProperties;
                // Color follows the same split as ModelNumber. The color info's ID string is used
                // for Belridor models, and the text Color is used otherwise.
                if (belridorModelLineItemProperties != null)
                {
                    color = lineItem.LineItemProperties.GetIdAsString(
                        belridorModelLineItemProperties.BelridorColorInfo);
                }
                else
                {
                    color = GetDefaultValue(lineItem.LineItemProperties.Color);
                }
                return color; 
            }
        }

        public string Description
        {
            get 
            { 
                // The description is always taken as text, whatever kind of properties the line
                // item has.
                return GetDefaultValue(lineItem.LineItemProperties.Description); 
            }
        }

        public long UnitCost
        {
            get 
            { 
                // The unit cost is sent as a whole number through an explicit long cast.
                return (long)lineItem.UnitCost; 
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    this.lineItem = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
