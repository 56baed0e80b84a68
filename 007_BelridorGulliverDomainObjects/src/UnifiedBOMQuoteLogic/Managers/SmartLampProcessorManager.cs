/*
 * Turns one smart lamp domain object into bill-of-materials line items. ProcessDomainObject skips
 * non-lamps, lamps with no model or a virtual model, and contexts that exclude the SmartLamp
 * category. The ordering preference for the assigned fixture's load and product type then chooses
 * between listing the separately ordered parts and listing one line for the whole fixture. In both
 * cases an ELCD driver line follows when the lamp has one. Quantities come from the parent Area's
 * MultiplierCount, and the lamp and part lines share the fixture name as their line item
 * identifier.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers
{
    public class SmartLampProcessorManager : IDomainObjectProcessorManager
    {
        /// <summary>
        /// Read on every call to pick the ordering style for the lamp's fixture.
        /// </summary>
        private IPreferenceManager dme;

        public SmartLampProcessorManager(IPreferenceManager preferenceManager)
        {
            this.dme = preferenceManager;
        }

        public void ProcessDomainObject(DomainObjectBase domainObject, IItemAdder itemAdder, ProcessingContext processingContext = null)
        {
            // Returns if it is not a SmartLampBase domain object
            if (!(domainObject is SmartLampBase smartLamp))
            {
                return;
            }

            // The cast gives null when SmartLampInfo carries no model, and the next check treats
            // that like a missing model.
            var modelInfo = (smartLamp.SmartLampInfo as ModelInfoComponentObjectBase)?.ModelInfo;

            // If there is no model info attached to the smart lamp or Model Virtual is true, return early.
            if (modelInfo == null || modelInfo.IsModelVirtual)
            {
                return;
            }

            // If there is a processing context and the category is not included return early.
            if (processingContext != null && !processingContext.IsCategoryIncluded(ReportControlCategoryTypeOptions.SmartLamp))
            {
                return;
            }

            // Add the dependent line items if that preference is enabled
            if (PreferenceHelper.GetOrderingPreference(smartLamp.AssignedFixture.LoadType, smartLamp.AssignedFixture.FixtureProductType, this.dme) == PreferenceEnumerations.DeviceOrderingPreference.Carte &&
                modelInfo.AvailableOptionalModelInfoList.Any())
            {
                // Each call adds at most one line and skips any type the model lacks.
                this.CreateAndAddALaCarteDTO(modelInfo, AvailableOptionalModelType.RemoteDriver, ReportControlCategoryTypeOptions.SleeveandRemoteDriver, itemAdder, smartLamp);
                this.CreateAndAddALaCarteDTO(modelInfo, AvailableOptionalModelType.OpalescentSynthetic, ReportControlCategoryTypeOptions.OpalescentSynthetic, itemAdder, smartLamp);
                this.CreateAndAddALaCarteDTO(modelInfo, AvailableOptionalModelType.Wireguard, ReportControlCategoryTypeOptions.Wireguard, itemAdder, smartLamp);
                // Coldshield parts are reported under the Wireguard category.
                this.CreateAndAddALaCarteDTO(modelInfo, AvailableOptionalModelType.Coldshield, ReportControlCategoryTypeOptions.Wireguard, itemAdder, smartLamp);
            }
            else
            {
                // Create a DTO of the main Smart Lamp part
                var smartLampDTO = new SharedDto
                {
                    ModelNumber = smartLamp.AssignedFixture?.ManufacturerModel ?? string.Empty,

                    // Need to use the assigned fixture description here instead
                    Description = string.IsNullOrEmpty(smartLamp.AssignedFixture?.FixtureDescription)
                        ? modelInfo.Description
                        : smartLamp.AssignedFixture.FixtureDescription,
                    ModelInfo = modelInfo,
                    Quantity = ((Area)smartLamp.BelridorParent).MultiplierCount,
                    Category = ReportControlCategoryTypeOptions.SmartLampFixture,
                    LineItemIdentifier = GetLineItemIdentifier(smartLamp)
                };

                // Create the DTO
                itemAdder.CreateItemDto(smartLamp, smartLampDTO);
            }

            // Add ELCD now after the lamp
            var elcdModelInfo = smartLamp.ELCDModelInfo;
            // This check runs after either branch, so the driver always follows the lamp line or
            // its parts.
            if (elcdModelInfo != null)
            {
                // The driver is marked as a dependent, non-QTT-specific product and carries no
                // line item identifier.
                var elcdDTO = new SharedDto
                {
                    ModelNumber = elcdModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                    ModelInfo = elcdModelInfo,
                    Quantity = ((Area)smartLamp.BelridorParent).MultiplierCount,
                    Category = ReportControlCategoryTypeOptions.ElcDriver,
                    Qtt = new QttDto { IsDependentProduct = true, IsQttSpecific = false }
                };

                itemAdder.CreateItemDto(smartLamp, elcdDTO);
            }
        }

        private void CreateAndAddALaCarteDTO(
            ModelInfo fixtureModelInfo,
            AvailableOptionalModelType optionalModelType,
            ReportControlCategoryTypeOptions categoryOptions,
            IItemAdder itemAdder,
            SmartLampBase smartLamp)
        {
            // If the model lists several entries of the requested type, FirstOrDefault takes the
            // first.
            var OptionalModelInfo = fixtureModelInfo.AvailableOptionalModelInfoList.FirstOrDefault(modelInfo => modelInfo.AvailableOptionalModelType == optionalModelType);

            if (OptionalModelInfo == null)
            {
                return;
            }

            // The optional entry holds only an id, so the full model is looked up to get its base
            // model number in the report culture.
            var model = ModelInfoController.GetController().GetModelInfo(OptionalModelInfo.AvailableOptionalModelInfoId);

            // Each part shares the identifier of the fixture line, is marked dependent and not
            // QTT-specific, and takes its quantity from the parent Area multiplier.
            var dto = new SharedDto
            {
                ModelNumber = model.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                ModelInfo = model,
                Quantity = ((Area)smartLamp.BelridorParent).MultiplierCount,
                Category = categoryOptions,
                Qtt = new QttDto { IsDependentProduct = true, IsQttSpecific = false },
                LineItemIdentifier = GetLineItemIdentifier(smartLamp)
            };

            itemAdder.CreateItemDto(smartLamp, dto);
        }

        private static string GetLineItemIdentifier(SmartLampBase smartLamp)
        {
            // A lamp with no fixture, or with an unnamed fixture, gets an empty identifier.
            return smartLamp.AssignedFixture?.Name ?? "";
        }
    }
}
