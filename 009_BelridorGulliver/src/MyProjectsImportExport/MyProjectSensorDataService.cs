/*
 * Turns one sensor into its export rows. Sensors that fail the cloud data filter give an empty
 * list. Otherwise the rows come in this order: at most one user-selected accessory (recessed
 * mounting bracket or lens masking kit), then the sensor itself unless it is a supply air
 * temperature sensor, then one row for each model id associated with the sensor's model. Every row
 * is built by the base class from the sensor and a model number string.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class MyProjectSensorDataService : MyProjectLineItemInstanceDataServiceBase, IMyProjectLineItemInstanceDataService
    {
		#region Private Fields
		/// <summary>
		/// Filter applied before any rows are built; a sensor it excludes gives no rows at all.
		/// </summary>
		private readonly IBelridorCloudDataFilter<SensorBase> sensorDataFilter;
		#endregion


        #region Constructor

        private MyProjectSensorDataService(IBelridorCloudDataFilter<SensorBase> sensorDataFilter)
        {
            this.sensorDataFilter = sensorDataFilter;
        }

        #endregion

        #region Public Methods
      
        /// <summary>
        /// Gets LineItemInstanceDtos for myProjectSyncableObject
        /// All catelog devices of the myProjectSyncableObject(sensor) needs to be added as line items including available options selected by user (recessed mounting bracket and lens masking kit)
        /// There can be only two available options for a sensor (max)
        /// </summary>
        /// <param name="myProjectSyncableObject"></param>
        /// <returns></returns>
        public IEnumerable<MyProjectExportLineItemDto> GetLineItemInstanceDto(IMyProjectSyncable myProjectSyncableObject)
        {
            List<MyProjectExportLineItemDto> lineItemDtoList = [];

            if (myProjectSyncableObject is SensorBase sensor && (sensorDataFilter.IsIncluded(sensor)))
            {
                lineItemDtoList.AddRange(GetSensorLineItems(sensor));
                // Associated models are looked up by id and added by their base model number in
                // the report culture, after the sensor's own rows.
                foreach (uint modelInfoId in sensor.ModelInfo.AssociatedLineItems)
                {
                    lineItemDtoList.Add(CreateLineItemDto(sensor, ModelInfo.Fetch(modelInfoId).GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo)));
                }
            }
            return lineItemDtoList;
        }
        #endregion

        #region Private Methods

        private IEnumerable<MyProjectExportLineItemDto> GetSensorLineItems(SensorBase sensor)
        {
            List<MyProjectExportLineItemDto> lineItemDtoList = [];                  
            // The optional model list is checked for null or empty first, because the option
            // lookup below queries that list directly.
            if (sensor.ModelInfo.AvailableOptionalModelInfoList != null && sensor.ModelInfo.AvailableOptionalModelInfoList.Any())
            {
                MyProjectExportLineItemDto optionModelInfoLineItem = GetAvailableOptionalModelInfoLineItem(sensor);
                if (optionModelInfoLineItem != null)
                {
                    lineItemDtoList.Add(optionModelInfoLineItem);
                }
            }

            //Ignores line item add/update for supply air temperature sensors
            if (!sensor.IsSupplyAirTemperatureSensor)
            {
                // Supply air temperature sensors still get their accessory row, if one was
                // selected, but not a row for the sensor itself.
                lineItemDtoList.Add(CreateLineItemDto(sensor, sensor.GetSensorModelNumber()));
            }

            return lineItemDtoList;
        }

        #region Available optional model creation

        /// <summary>
        /// Adds either the recessed mounting bracket or the lens masking kit as line item
        /// </summary>
        private MyProjectExportLineItemDto GetAvailableOptionalModelInfoLineItem(SensorBase sensor)
        {
            MyProjectExportLineItemDto lineItemDto=null;
            AvailableOptionalModelInfo optionalModelInfo = GetAvailableOptionalModelInfo(sensor);
            if (optionalModelInfo != null)
            {
                // The selected option's model id is resolved through the model info controller,
                // and the row uses that model's base number in the report culture.
                ModelInfo optionalModel = ModelInfoController.GetController().GetModelInfo(optionalModelInfo.AvailableOptionalModelInfoId);
                lineItemDto = CreateLineItemDto(sensor, optionalModel.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo));
            }

            // Returns null when no option is selected or the list has no entry of the selected
            // type; the caller then adds no row.
            return lineItemDto;
        }


        /// <summary>
        /// Based on the option enabled only one line item would be created, either for recessed mounting bracket or lens masking kit
        /// </summary>
        private AvailableOptionalModelInfo GetAvailableOptionalModelInfo(SensorBase sensor)
        {
            AvailableOptionalModelInfo optionalModelInfo = null;
            // The recessed mounting bracket wins when both flags are set; the lens masking kit is
            // only checked when the bracket is not selected.
            if (sensor.UseRecessedMountingBracket)
            {
                // SingleOrDefault gives null when the list has no entry of this type and throws
                // when it has more than one.
                optionalModelInfo = sensor.ModelInfo.AvailableOptionalModelInfoList.SingleOrDefault(p => p.AvailableOptionalModelType == AvailableOptionalModelType.RecessedMountingBracket);
            }
            else if (sensor.UseLensMaskingKit)
            { 
                optionalModelInfo = sensor.ModelInfo.AvailableOptionalModelInfoList.SingleOrDefault(p => p.AvailableOptionalModelType == AvailableOptionalModelType.LensMaskingKit);
            }
            return optionalModelInfo;
        }
        #endregion

        #endregion
    }
}
