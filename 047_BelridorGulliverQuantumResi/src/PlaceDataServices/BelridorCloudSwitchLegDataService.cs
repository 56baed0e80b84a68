/*
 * Converts one switch leg into the product entries it adds to the bill of materials and quote. The
 * override runs four steps in a fixed order: ELCD, power boosters, cables from the leg's graphical
 * data, then ballasts and the ballast interface. Each step appends to one shared list through the
 * base class helper CreatePhysicalProductInstanceDto(leg, model number, category, true). Model
 * numbers are formatted with ReportUtilities.ReportCultureInfo, and categories are value strings
 * of ReportControlCategoryTypeOptions. After the steps, the first entry in the list is marked as
 * not dependent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public class BelridorCloudSwitchLegDataService : PhysicalProductDataServiceBase
    {
        /// <summary>
        /// Passes the filter helper to the base class. The service keeps no fields of its own.
        /// </summary>
        public BelridorCloudSwitchLegDataService(Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces.IProductInstanceFilterHelper filterHelper) : base(filterHelper) {}

        /// <summary>
        /// Expects a SwitchLeg, because every step reads the leg. The call order is the entry order
        /// in the result, so an ELCD entry, when there is one, always comes first.
        /// </summary>
        protected override IEnumerable<PhysicalProductInstanceDto> CreatePhysicalProductInstanceDto(IBelridorCloudSyncable belridorCloudSyncable) {
            List<PhysicalProductInstanceDto> dtos = new List<PhysicalProductInstanceDto>();
            SwitchLeg switchLeg = belridorCloudSyncable as SwitchLeg;

            AddELCD(dtos, switchLeg);
            AddPowerModulesForSwitchLegController(dtos, switchLeg);
            AddOblaniaCables(dtos, switchLeg);
            AddBallastInfo(dtos, switchLeg);

            // Only the first entry has IsDependentProduct set to false here. With an ELCD that
            // entry is the ELCD; without one it is the first power booster entry, and so on down
            // the steps. An empty list is returned as it is.
            var productInstanceDto = dtos.FirstOrDefault();
            if (productInstanceDto != null)
                productInstanceDto.MetaData.IsDependentProduct = false;

            return dtos;
        }
        /// <summary>
        /// Adds at most one entry: the ELCD model's base number under category SXB. It is added
        /// only when DomainObjectUtilities reports the ELCD as visible for this leg.
        /// </summary>
        private void AddELCD(List<PhysicalProductInstanceDto> physicalProductInstanceDtos, SwitchLeg switchLeg) {
            if (DomainObjectUtilities.IsELCDVisibleFor(switchLeg)) {
                physicalProductInstanceDtos.Add(CreatePhysicalProductInstanceDto(switchLeg, switchLeg.ELCDModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                    BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.SXB), true));
            }
        }
        private void AddPowerModulesForSwitchLegController(List<PhysicalProductInstanceDto> physicalProductInstanceDtos, SwitchLeg switchLeg) {
            // Skips a leg that has no assigned controller, a controller with no booster model, or
            // a virtual booster model. The null-conditional operators let a missing controller
            // fall through to the skip instead of throwing.
            if (switchLeg.SwitchLegControllerAssignedTo?.PowerBoosterModelInfo != null && !switchLeg.SwitchLegControllerAssignedTo?.PowerBoosterModelInfo.IsModelVirtual == true) {
                SwitchLegController switchLegController = switchLeg.SwitchLegControllerAssignedTo;
                // A QS booster interface adds exactly one entry, under QProcessorExpansionModule,
                // whatever PowerBoosterChainCount is.
                if (switchLegController.PowerBoosterModelInfo.LoadInterfaceInfo.InterfaceType == InterfaceType.QS) {
                    physicalProductInstanceDtos.Add(CreatePhysicalProductInstanceDto(switchLeg, switchLegController.PowerBoosterModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                       BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.QProcessorExpansionModule), true));
                }
                //Don't need to add inPanels to the BOM.
                else if (!switchLegController.PowerBoosterModelInfo.LoadInterfaceInfo.InterfaceType.IsContainedInPanel()) {
                    String productCategory = BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.SXB);
                    // Each booster in the chain adds either every optional model, looked up by id
                    // through ModelInfoController, or the booster model itself when it has no
                    // options. For example, a chain count of 2 with three options gives 6 entries,
                    // and a count of 0 gives none.
                    for (int i = 0; i < switchLegController.PowerBoosterChainCount; i++) {
                        if (switchLegController.PowerBoosterModelInfo.AllAvailableOptionalModelInfoList.Count > 0) {
                            switchLegController.PowerBoosterModelInfo.AllAvailableOptionalModelInfoList.ToList().ForEach(availableOption => {
                                ModelInfo availableOptionModelInfo = ModelInfoController.GetController().GetModelInfo(availableOption.AvailableOptionalModelInfoId);
                                physicalProductInstanceDtos.Add(CreatePhysicalProductInstanceDto(switchLeg, availableOptionModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                                    productCategory, true));
                            });
                        }
                        else {
                            physicalProductInstanceDtos.Add(CreatePhysicalProductInstanceDto(switchLeg, switchLegController.PowerBoosterModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                                productCategory, true));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds one KCB entry per cable in the leg's graphical data. A leg without graphical data
        /// adds nothing.
        /// </summary>
        private void AddOblaniaCables(List<PhysicalProductInstanceDto> physicalProductInstanceDtos, SwitchLeg switchLeg) {
            if (switchLeg.GraphicalData != null) {
                var oblaniaCables = switchLeg.GraphicalData.GetGraphicalData<IList<OblaniaCableData>>();

                foreach (var oblaniaCable in oblaniaCables) {
                    // Skips cables with no cable info or with a length of 0 or less. The model
                    // number includes the cable colour's abbreviation.
                    if (oblaniaCable.OblaniaCableInfo != null && oblaniaCable.OblaniaCableInfo.CableLength > 0) {
                        physicalProductInstanceDtos.Add(CreatePhysicalProductInstanceDto(switchLeg,
                            oblaniaCable.OblaniaCableInfo.ModelInfo.GetBelridorModelNumberWithColor(oblaniaCable.OblaniaCableInfo.CableColor.Abbreviation),
                            BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.KCB), true));
                    }
                }
            }
        }
        /// <summary>
        /// Exhaust and ceiling-fan loads never get per-fixture ballast entries, even when their
        /// fixtures carry ballast info.
        /// </summary>
        private bool IsLoadValidForBallastInfo(LoadType loadType) {
            return loadType != LoadType.ResidentialExhaust && loadType != LoadType.CeilingFanLighting;
        }

        /// <summary>
        /// Produces two kinds of output: per-fixture ballast kits, and one ballast interface for
        /// the whole leg. Ballasts split across more than one switch-leg controller are totalled as
        /// fractions in the dictionary. The dictionary is keyed by ballast ModelInfo, so shares
        /// from different fixture assignments with the same ballast add up.
        /// </summary>
        private void AddBallastInfo(List<PhysicalProductInstanceDto> physicalProductInstanceDtos, SwitchLeg switchLeg) {
            Dictionary<ModelInfo, double> consolidatedModelInfoDictionary = new Dictionary<ModelInfo, double>();
            if (switchLeg.LoadType.IsBallastValidForBOM()) {

                // gather all our dtos
                foreach (FixtureAssignment fixtureAssignment in switchLeg.GetFixtureAssignments()) {
                    // Get Ballast dtos
                    if (fixtureAssignment.AssignedFixture.CurrentLoadTypePropertiesType.IsLighting() && fixtureAssignment.AssignedFixture.BallastInfo != null && !Belridor.Gulliver.DomainObjects.Reports.ReportUtilities.IsDefaultBallastForLoadType(fixtureAssignment)) {
                        // Runs once per fixture, so an assignment of 4 fixtures can give up to 4
                        // ballast entries or 4 fractional shares.
                        for (int i = 0; i < fixtureAssignment.NumberOfFixtures; i++) {
                            if (fixtureAssignment.AssignedFixture.BallastInfo != null && IsLoadValidForBallastInfo(switchLeg.LoadType) && !fixtureAssignment.AssignedFixture.BallastInfo.IsModelVirtual) {
                                // Sums the controllers over the ballast's controller info list;
                                // this total is the divisor for each fixture's share.
                                var switchLegControllerCount = fixtureAssignment.AssignedFixture.BallastInfo.SwitchLegControllerInfoList
                                    .Sum(swlc => swlc.NumberOfSwitchLegControllers);
                                // A total of 0 or 1 gives one BallastKit entry per fixture right
                                // away. Above 1, each fixture adds 1/total instead: with a total
                                // of 2 and 3 fixtures, the share reaches 1.5.
                                if (switchLegControllerCount > 1)
                                {
                                    if (consolidatedModelInfoDictionary.ContainsKey(fixtureAssignment.AssignedFixture.BallastInfo))
                                    {
                                        consolidatedModelInfoDictionary[fixtureAssignment.AssignedFixture.BallastInfo] += (1.0 / switchLegControllerCount);
                                    }
                                    else
                                    {
                                        consolidatedModelInfoDictionary.Add(fixtureAssignment.AssignedFixture.BallastInfo, (1.0 / switchLegControllerCount));
                                    }
                                }
                                else
                                {
                                    physicalProductInstanceDtos.Add(CreatePhysicalProductInstanceDto(switchLeg, fixtureAssignment.AssignedFixture.BallastInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                                        BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.BallastKit), true));
                                }
                            }
                        }
                    }
                }
                    
                // The interface comes from the leg's own BallastInterface first. Otherwise it
                // comes from the first fixture assignment, if that fixture is a lighting load.
                // Only one interface is considered per leg, however many fixtures there are.
                ModelInfo ballastModelInfo = null;
                var fixtureAssignmentFirst = switchLeg.GetFixtureAssignments().FirstOrDefault();
                if (switchLeg.BallastInterface != null) {
                    ballastModelInfo = switchLeg.BallastInterface;
                }
                else if (fixtureAssignmentFirst != null && fixtureAssignmentFirst.AssignedFixture.CurrentLoadTypePropertiesType.IsLighting() && fixtureAssignmentFirst.AssignedFixture.BallastInterface != null) {
                    ballastModelInfo = fixtureAssignmentFirst.AssignedFixture.BallastInterface;
                }
                if (ballastModelInfo != null && !ballastModelInfo.IsModelVirtual) {
                    // A non-QS enclosure interface adds each optional model as a BallastKit entry,
                    // or the interface model itself under SXB when it has no options. A QS
                    // interface adds the interface under QProcessorExpansionModule.
                    if (ballastModelInfo.EnclosureDeviceInfo.InterfaceTypeForEnclosure != InterfaceType.QS)
                    {
                        if (ballastModelInfo.AllAvailableOptionalModelInfoList.Count > 0)
                        {
                            ballastModelInfo.AllAvailableOptionalModelInfoList.ToList().ForEach(availableOption => {
                                ModelInfo availableOptionModelInfo = ModelInfoController.GetController().GetModelInfo(availableOption.AvailableOptionalModelInfoId);
                                physicalProductInstanceDtos.Add(CreatePhysicalProductInstanceDto(switchLeg, availableOptionModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                                    BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.BallastKit), true));
                            });
                        }
                        else
                        {
                            physicalProductInstanceDtos.Add(CreatePhysicalProductInstanceDto(switchLeg, ballastModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                                BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.SXB), true));
                        }
                    }
                    else
                    {
                        physicalProductInstanceDtos.Add(CreatePhysicalProductInstanceDto(switchLeg, ballastModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                            BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.QProcessorExpansionModule), true));
                    }
                }
            }

            // do not add to physicalProductInstanceDtos before iterating over dictionary
            foreach (var kvp in consolidatedModelInfoDictionary)
            {
                // Shares are rounded up, so 1.5 becomes 2 entries and any share above 0 gives at
                // least one entry. These entries come last, after the per-fixture and interface
                // entries. The loop also runs for loads that are not valid for ballasts, but then
                // the dictionary is empty.
                uint quantity = (uint)Math.Ceiling(kvp.Value);
                for (int i = 0; i < quantity; i++)
                {
                    physicalProductInstanceDtos.Add(CreatePhysicalProductInstanceDto(switchLeg, kvp.Key.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                        BelridorEnum.GetValueString(ReportControlCategoryTypeOptions.BallastKit), true));
                }
            }
        }
    }
}
