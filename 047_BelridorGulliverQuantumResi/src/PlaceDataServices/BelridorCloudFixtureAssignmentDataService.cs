/*
 * Turns the valid custom fixture assignments of an area into quote rows. The override takes an
 * Area and asks ReportUtilities for the assignments that belong in the BOM. For each one it works
 * out a category from the fixture's type and adds one row per fixture when a manufacturer model is
 * known. It also adds a driver row for Silvus fixtures with pulse control. Objects other than
 * areas yield an empty list.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.TelsaTra;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class BelridorCloudFixtureAssignmentDataService : PhysicalProductDataServiceBase
    {
        public BelridorCloudFixtureAssignmentDataService(IProductInstanceFilterHelper filterHelper) : base(filterHelper)
        {
        }

        protected override IEnumerable<PhysicalProductInstanceDto> CreatePhysicalProductInstanceDto(IBelridorCloudSyncable belridorCloudSyncable)
        {
            bool pulseControlRequiredToBeQuoted = false;
            List<PhysicalProductInstanceDto> physicalProductInstanceDtos = new List<PhysicalProductInstanceDto>();

            if (belridorCloudSyncable is not Area area)
            {
                return physicalProductInstanceDtos;
            }

            // Only assignments that ReportUtilities treats as valid for the BOM are quoted; an
            // area with none yields an empty list.
            var fixtureAssignmentsInModel = ReportUtilities.GetValidCustomFixtureAssignmentsForBOM(area);

            foreach (var fixtureAssignment in fixtureAssignmentsInModel)
            {
                var fixture = fixtureAssignment.AssignedFixture;

                var productCategory = GetProductCategory(fixture);
                // A missing manufacturer model becomes an empty string, which makes
                // AddFixtureAssignmentDtos add nothing for this assignment.
                var modelNumber = fixture.ManufacturerModel != null ? fixture.ManufacturerModel : string.Empty;
                AddFixtureAssignmentDtos(physicalProductInstanceDtos, fixtureAssignment, modelNumber, productCategory);
                pulseControlRequiredToBeQuoted = AddSilvusWithPulseControlDtoIfRequired(physicalProductInstanceDtos, fixtureAssignment, productCategory) || pulseControlRequiredToBeQuoted;
            }

            return physicalProductInstanceDtos;
        }

        /// <summary>
        /// Maps the fixture's runtime type to a report category. The first matching case wins, so
        /// the order of the type cases matters if any of these types derive from one another. A
        /// null fixture matches no case and gets an empty string.
        /// </summary>
        private string GetProductCategory(Fixture fixture)
        {
            string productCategory = string.Empty;
            switch (fixture)
            {
                case LedFixture:
                case LedClassicFixture:
                    productCategory = BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.LED);
                    break;
                case BelridorFixture:
                    productCategory = BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.Fluorescent);
                    break;
                case EcosystemEmbeddedFixture:
                    productCategory = BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.OtherEquipment);
                    break;
                case LSIFixture:
                    productCategory = BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.Lighting);
                    break;
                // Any other non-null fixture falls back on its load type: legacy Oblania loads get
                // the Oblania category, and everything else gets UNVConnectWifi.
                case not null:
                    if (fixture.LoadType.IsLegacyOblania())
                    {
                        // Unlike the other cases, this uses the description in the report culture
                        // rather than the enum value string.
                        productCategory = ReportControlCategoryTypeOptions.Oblania.GetDescription(ReportUtilities.ReportCultureInfo);
                    }
                    else
                    {
                        productCategory = BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.UNVConnectWifi);
                    }
                    break;
            }
            return productCategory;
        }

        /// <summary>
        /// Adds nothing when the model number is empty. Otherwise one row, named after the assigned
        /// fixture, is built once and added NumberOfFixtures times. For example, 3 fixtures give
        /// three list entries that all refer to the same row object, and a count of zero adds
        /// nothing.
        /// </summary>
        private void AddFixtureAssignmentDtos(List<PhysicalProductInstanceDto> instanceDtos, FixtureAssignment fixtureAssignment, string modelNumber, string productCategory)
        {
            if (!string.IsNullOrEmpty(modelNumber))
            {
                PhysicalProductInstanceDto instanceDto = CreatePhysicalProductInstanceDto(fixtureAssignment,
                                                                                          modelNumber,
                                                                                          productCategory,
                                                                                          false,
                                                                                          fixtureAssignment.AssignedFixture.Name,
                                                                                          string.Empty,
                                                                                          false);
                for (int i = 0; i < fixtureAssignment.NumberOfFixtures; i++)
                {
                    instanceDtos.Add(instanceDto);
                }
            }
        }

        /// <summary>
        /// Only LED classic fixtures of the Silvus family with Pulse control need a driver, taken
        /// from the first optional model of type SilvusDriver. One driver row is added per
        /// assignment, not per fixture, in the fixture's category and with the fourth argument
        /// true. Returns true only when that row is added; a matching fixture without a driver
        /// option adds nothing and returns false.
        /// </summary>
        private bool AddSilvusWithPulseControlDtoIfRequired(List<PhysicalProductInstanceDto> instanceDtos, FixtureAssignment fixtureAssignment, string productCategory)
        {
            if (fixtureAssignment.AssignedFixture is LedClassicFixture ledClassicFixture &&
                ledClassicFixture.LedClassicFixtureInfo.Family == LedClassicFixtureFamilies.Silvus &&
                ledClassicFixture.LedClassicFixtureInfo.ControlOption == LedClassicFixtureControlOptions.Pulse)
            {
                AvailableOptionalModelInfo availableOptionWithDriver = ledClassicFixture.ModelInfo.AvailableOptionalModelInfoList
                                                                                    .FirstOrDefault(a => a.AvailableOptionalModelType == AvailableOptionalModelType.SilvusFixtureLEDLightingController);

                if (availableOptionWithDriver != null)
                {
                    // The option carries only an id, so the driver's model info is looked up to
                    // get its base model number.
                    ModelInfo driverOfSilvusWithPulse = ModelInfoController.GetController().GetModelInfo(availableOptionWithDriver.AvailableOptionalModelInfoId);
                    instanceDtos.Add(CreatePhysicalProductInstanceDto(fixtureAssignment,
                                                                      driverOfSilvusWithPulse.BelridorModelNumberBase,
                                                                      productCategory,
                                                                      true,
                                                                      string.Empty,
                                                                      string.Empty,
                                                                      false));
                    return true;
                }
            }
            return false;
        }
    }
}
