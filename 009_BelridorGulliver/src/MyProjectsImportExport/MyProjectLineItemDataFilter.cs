using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    /// <summary>
    /// Keeps only switch leg line items, and only those whose model the model filter supports. A
    /// null model filter accepts every model.
    /// </summary>
    public class MyProjectLineItemDataFilter : IBelridorCloudDataFilter<LineItem>
    {
        private readonly IModelFilter modelFilter;
        public MyProjectLineItemDataFilter(IModelFilter modelFilter)
        {
            this.modelFilter = modelFilter;
        }
        public bool IsIncluded(LineItem lineItem)
        {
            // A null line item is excluded before its type or model is read.
            return (lineItem != null && 
                lineItem.LineItemPropertiesType == LineItemPropertiesType.SwitchLegLineItem && 
                    (modelFilter == null || modelFilter.IsModelSupported(lineItem.ModelInfo, lineItem)));
        }
    }
}
