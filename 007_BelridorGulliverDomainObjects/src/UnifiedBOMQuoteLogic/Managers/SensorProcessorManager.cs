/*
 * Turns one sensor domain object into bill-of-materials line items and hands them to an
 * IItemAdder. ProcessDomainObject skips anything that is not a sensor and any virtual model, then
 * adds the optional recessed bracket and lens masking parts. After that, unless the parent control
 * station device's type claims the sensor, it adds the sensor line and the sensor's infrared
 * associated items. Every quantity is the owning Area's MultiplierCount. A missing
 * ProcessingContext or category map includes every category, and the injected package calculator
 * decides whether a sensor under a colored control station device gets a line of its own.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers
{
    /// <summary>
    ///     Manager to calculate needed items for Sensors
    /// </summary>
    public class SensorProcessorManager : IDomainObjectProcessorManager
    {
        /// <summary>
        /// Asked only for sensors whose parent is a colored control station device, to decide
        /// whether that model and color get a separate line.
        /// </summary>
        private readonly IPackageCalculator packageCalculator;

        public SensorProcessorManager(IPackageCalculator packageCalculator)
        {
            this.packageCalculator = packageCalculator;
        }

        public void ProcessDomainObject(DomainObjectBase domainObject, IItemAdder itemAdder, ProcessingContext processingContext = null)
        {
            // Virtual models produce nothing at all, not even their optional parts.
            if (!(domainObject is SensorBase sensor) || sensor.ModelInfo.IsModelVirtual)
            {
                return;
            }

            // Options are added before the control station check, so bracket and masking kit parts
            // are listed even when the sensor line itself is left to the parent device.
            this.AddAvailableOptions(sensor, itemAdder, processingContext);

            // The cast gives null when the parent is not a control station device, and the helpers
            // below then treat the sensor as standalone.
            var sensorAsCsd = sensor.BelridorParent as ControlStationDevice;
            if (this.IsSensorPartOfControlStationDevice(sensorAsCsd))
            {
                //part of csd add outside of logic, if not csd sensor adds itself.
                return;
            }

            this.AddSensor(sensor, sensorAsCsd, itemAdder, processingContext);

            this.AddAssociatedLineItems(sensor, itemAdder, processingContext);
        }

        /// <summary>
        /// Comparing with true makes a null device count as not part of a control station device.
        /// </summary>
        private bool IsSensorPartOfControlStationDevice(ControlStationDevice sensorAsCsd) => sensorAsCsd?.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsSensorPartOfControlStationDevice() == true;

        private void AddAvailableOptions(SensorBase sensor, IItemAdder itemAdder, ProcessingContext processingContext = null)
        {
            // An option is added only when the optional list is non-empty and SensingParts is
            // included, and the category check passes when there is no context.
            if (sensor.ModelInfo.AvailableOptionalModelInfoList != null && sensor.ModelInfo.AvailableOptionalModelInfoList.Any() && this.CategoryIsIncluded(processingContext, ReportControlCategoryTypeOptions.SensingParts))
            {
                if (sensor.UseRecessedMountingBracket)
                {
                    this.AddAdditionalOption(sensor, itemAdder, AvailableOptionalModelType.RecessedMountingBracket);
                }

                if (sensor.UseLensMaskingKit)
                {
                    this.AddAdditionalOption(sensor, itemAdder, AvailableOptionalModelType.LensMaskingKit);
                }
            }
        }

        private void AddAdditionalOption(SensorBase sensor, IItemAdder itemAdder, AvailableOptionalModelType availableOptionalModelType)
        {
            // SingleOrDefault throws if the model lists the same optional type twice, and a
            // missing entry skips the option without error.
            var companionInfo = sensor.ModelInfo.AvailableOptionalModelInfoList.SingleOrDefault(p => p.AvailableOptionalModelType == availableOptionalModelType);

            if (companionInfo != null)
            {
                var model = ModelInfoController.GetController().GetModelInfo(companionInfo.AvailableOptionalModelInfoId);

                // One option per area copy is listed, so an Area with MultiplierCount 3 yields
                // three brackets for a single sensor.
                var dto = new SharedDto
                {
                    ModelNumber = model.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                    ModelInfo = model,
                    Quantity = ((Area)sensor.GetAncestorObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area)).MultiplierCount,
                    Category = ReportControlCategoryTypeOptions.SensingParts
                };
                itemAdder.CreateItemDto(sensor, dto);
            }
        }

        private void AddLineItem(SensorBase sensor, string modelNumber, ModelInfo modelInfo, ReportControlCategoryTypeOptions category, IItemAdder itemAdder, ColorInfo colorInfo = null)
        {
            var dto = new SharedDto
            {
                ModelNumber = modelNumber,
                ModelInfo = modelInfo,
                ColorInfo = colorInfo,
                Category = category,
                Quantity = ((Area)sensor.GetAncestorObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area)).MultiplierCount
            };
            itemAdder.CreateItemDto(sensor, dto);
        }

        private void AddAssociatedLineItems(SensorBase sensor, IItemAdder itemAdder, ProcessingContext processingContext = null)
        {
            if (this.CategoryIsIncluded(processingContext, ReportControlCategoryTypeOptions.InfraredTransceiver) && (sensor?.ModelInfo?.AssociatedLineItems?.Any() == true))
            {
                foreach (var modelNumber in sensor.ModelInfo.AssociatedLineItems)
                {
                    // Associated entries are model numbers, and any number that fetches no
                    // ModelInfo is skipped without error.
                    var modelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(modelNumber);
                    if (modelInfo != null)
                    {
                        this.AddLineItem(sensor, modelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), modelInfo, ReportControlCategoryTypeOptions.InfraredTransceiver, itemAdder);
                    }
                }
            }
        }

        private void AddSensor(SensorBase sensor, ControlStationDevice sensorAsCsd, IItemAdder itemAdder, ProcessingContext processingContext)
        {
            if (this.CanAddSensor(sensor, processingContext))
            {
                // Branch order decides numbering. A colored control station parent comes first,
                // then a sensor group, then the sensor's own color, and a sensor with none of
                // these falls back to the base model number in the report culture.
                if (sensorAsCsd?.ColorInfo != null)
                {
                    // The sensor gets its own line only when the package calculator returns false
                    // for the parent's model and color under the Basic license, and that line
                    // carries the parent's model number and color.
                    if (this.SensorIsNotAddedToPackage(sensorAsCsd.ModelInfo, sensorAsCsd.DeviceColor))
                    {
                        this.AddLineItem(sensor, sensorAsCsd.BelridorModelNumber, sensor.ModelInfo, ProcessorManagerHelper.GetControlCategory(sensor.ModelInfo, processingContext), itemAdder, sensorAsCsd.ColorInfo);
                    }
                }
                else if (sensor is SensorGroup sensorGroup)
                {
                    // A group's line uses the group's full model number, built from the group's
                    // color.
                    this.AddLineItem(sensor, sensorGroup.ModelInfo.GetFullBelridorModelNumber(sensorGroup.ColorInfo), sensor.ModelInfo, ProcessorManagerHelper.GetControlCategory(sensor.ModelInfo, processingContext), itemAdder, sensorGroup.ColorInfo);
                }
                else if (sensor.ColorInfo != null)
                {
                    this.AddLineItem(sensor, sensor.ModelInfo.GetFullBelridorModelNumber(sensor.ColorInfo), sensor.ModelInfo, ProcessorManagerHelper.GetControlCategory(sensor.ModelInfo, processingContext), itemAdder, sensor.ColorInfo);
                }
                else
                {
                    this.AddLineItem(sensor, sensor.ModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), sensor.ModelInfo, ProcessorManagerHelper.GetControlCategory(sensor.ModelInfo, processingContext), itemAdder);
                }
            }
        }

        private bool SensorIsNotAddedToPackage(ModelInfo modelInfo, ColorInfo color)
        {
            return !this.packageCalculator.AddToPackageCalculator(modelInfo, color, RentaTiawareLicenseType.Basic);
        }

        private bool CanAddSensor(SensorBase sensor, ProcessingContext processingContext)
        {
            // With no context every sensor passes the category filter, but supply air temperature
            // sensors are never listed, whatever the context.
            return (processingContext == null ||
                    ReportUtilities.CanAddDevice(sensor.ModelInfo, processingContext.SelectedReportControlCategoryTypeOption, processingContext?.ControlCategoryToFamilyType))
                   && !sensor.IsSupplyAirTemperatureSensor;
        }

        private bool CategoryIsIncluded(ProcessingContext processingContext, ReportControlCategoryTypeOptions category)
        {
            // The "!= false" test turns a null context or a null map into true, while a map
            // without the key gives false. For example, a map holding only SensingParts includes
            // bracket parts but excludes infrared items.
            return processingContext?.ControlCategoryToFamilyType?.ContainsKey(category) != false;
        }
    }
}
