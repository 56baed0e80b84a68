using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    /// <summary>
    /// An enclosure filter that only stores the model filter in the inherited field. All inclusion
    /// rules come from the base class.
    /// </summary>
    public class MyProjectEnclosureDataFilter : BelridorCloudEnclosureDataFilter
    {
        public MyProjectEnclosureDataFilter(IModelFilter modelFilter) : base()
        {
            this.modelFilter = modelFilter;
        }
    }
}
