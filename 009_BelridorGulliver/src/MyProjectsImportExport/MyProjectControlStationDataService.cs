/*
 * Turns an included control station into at most one export line item, using the model number the
 * report utilities derive for it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Quote.Common;

using System.Collections.Generic;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class MyProjectControlStationDataService : MyProjectLineItemInstanceDataServiceBase, IMyProjectLineItemInstanceDataService
    {
        /// <summary>
        /// Decides which control stations are exported at all.
        /// </summary>
        private readonly IBelridorCloudDataFilter<ControlStation> controlStationDataFilter;
        private MyProjectControlStationDataService(IBelridorCloudDataFilter<ControlStation> controlStationDataFilter)
        {
            this.controlStationDataFilter = controlStationDataFilter;
        }

        public IEnumerable<MyProjectExportLineItemDto> GetLineItemInstanceDto(IMyProjectSyncable myProjectSyncableObject)
        {
            List<MyProjectExportLineItemDto> lineItems = new List<MyProjectExportLineItemDto>();
            // Anything that is not a control station, is filtered out, or has an empty model
            // number yields an empty list rather than null.
            if (myProjectSyncableObject is ControlStation controlStation && controlStationDataFilter.IsIncluded(controlStation))
            {
                var modelDetails = ReportUtilities.FillModelNumberAndDescriptionForControlStation(controlStation, false);
                if (!string.IsNullOrEmpty(modelDetails.Item1))
                {
                    lineItems.Add(CreateLineItemDto(controlStation, modelDetails.Item1));
                }
            }

            return lineItems;
        }
    }
}
