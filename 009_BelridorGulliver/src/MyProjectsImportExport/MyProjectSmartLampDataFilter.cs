using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    /// <summary>
    /// Keeps a non-null smart lamp whose model is supported. A null model filter accepts every
    /// lamp.
    /// </summary>
    public class MyProjectSmartLampDataFilter : IBelridorCloudDataFilter<SmartLamp>
    {
        private readonly IModelFilter modelFilter;
        public MyProjectSmartLampDataFilter(IModelFilter modelFilter)
        {
            this.modelFilter = modelFilter;
        }
        public bool IsIncluded(SmartLamp smartLamp)
        {
            // The model is read through SmartLampInfo, so that must be non-null whenever a model
            // filter is set.
            return (smartLamp != null && 
                (modelFilter == null || modelFilter.IsModelSupported(smartLamp.SmartLampInfo.ModelInfo, smartLamp)));
        }
    }
}
