using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    /// <summary>
    /// Keeps a control station device only when the base filter includes it and the model filter
    /// supports its model. Because &amp;&amp; short-circuits, the model filter is consulted only
    /// for devices the base filter accepts.
    /// </summary>
    public class MyProjectControlStationDeviceDataFilter : ControlStationDeviceDataFilter
    {
        private readonly IModelFilter modelFilter;

        public MyProjectControlStationDeviceDataFilter(IModelFilter modelFilter)
        {
            // Unlike the other filters here, a null model filter is rejected with
            // ArgumentNullException instead of meaning "all models supported".
            ArgumentNullException.ThrowIfNull(modelFilter, nameof(modelFilter));
            this.modelFilter = modelFilter;
        }

        public override bool IsIncluded(ControlStationDevice controlStationDevice)
        {
            return (base.IsIncluded(controlStationDevice) && 
                modelFilter.IsModelSupported(controlStationDevice.ModelInfo, controlStationDevice));
        }
    }
}
