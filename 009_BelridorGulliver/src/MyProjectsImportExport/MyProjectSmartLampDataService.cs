/*
 * Turns a smart lamp into at most one export row. Lamps that fail the cloud data filter, that have
 * no model info or whose model is virtual give an empty list. Otherwise the single row is built
 * from the assigned fixture's manufacturer model.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class MyProjectSmartLampDataService : MyProjectLineItemInstanceDataServiceBase, IMyProjectLineItemInstanceDataService
    {
        #region Private Fields
        /// <summary>
        /// Filter checked first; an excluded lamp gives no row whatever its model.
        /// </summary>
        private readonly IBelridorCloudDataFilter<SmartLamp> smartLampDataFilter;
        #endregion

        #region Constructor

        private MyProjectSmartLampDataService(IBelridorCloudDataFilter<SmartLamp> smartLampDataFilter)
        {
            this.smartLampDataFilter = smartLampDataFilter;

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets LineItemInstanceDtos for myProjectSyncableObject for Smart lamp
        /// </summary>
        /// <param name="myProjectSyncableObject"></param>
        /// <returns></returns>
        public IEnumerable<MyProjectExportLineItemDto> GetLineItemInstanceDto(IMyProjectSyncable myProjectSyncableObject)
        {
            List<MyProjectExportLineItemDto> lineItemDtoList = [];

            if (myProjectSyncableObject is SmartLamp smartLamp && (smartLampDataFilter.IsIncluded(smartLamp)))
            {
                ModelInfo modelInfo = smartLamp.SmartLampInfo.ModelInfo;
                // Virtual lamp models are not exported; a missing model is treated the same way.
                if (modelInfo != null && !modelInfo.IsModelVirtual)
                {
                    // The row's model number comes from the assigned fixture's manufacturer model,
                    // not from the lamp's own model info.
                    lineItemDtoList.Add(CreateLineItemDto(smartLamp, smartLamp.AssignedFixture.ManufacturerModel));
                }
            }
            return lineItemDtoList;
        }
        #endregion
    }
}
