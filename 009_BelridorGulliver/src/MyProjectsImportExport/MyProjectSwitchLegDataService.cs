/*
 * Turns one switch leg into billable export line items: the power module or modules driving it,
 * its ballasts and its ballast interface. Power modules come from the controller the leg is
 * assigned to. Ballasts come from the leg's fixture assignments. A ballast shared by several
 * controllers counts as a fraction, and the fractions are rounded up once per leg. Every item is
 * built by the inherited CreateLineItemDto from the leg and a base model number formatted with the
 * report culture.
 */
using Autofac;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using static Belridor.Gulliver.InfoObjects.ModelInfo.InterfaceTypeExtensionMethods;
using static Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadTypePropertiesTypeExtension;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Linq;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class MyProjectSwitchLegDataService : MyProjectLineItemInstanceDataServiceBase, IMyProjectLineItemInstanceDataService
    {
        /// <summary>
        /// Any object that is not a SwitchLeg gives an empty list. Power module items always come
        /// before ballast items in the result.
        /// </summary>
        public IEnumerable<MyProjectExportLineItemDto> GetLineItemInstanceDto(IMyProjectSyncable myProjectSyncableObject)
        {
            var lineItemDtos = new List<MyProjectExportLineItemDto>();
            if (myProjectSyncableObject is SwitchLeg switchLeg)
            {
                lineItemDtos.AddRange(GetPowerModuleLineItem(switchLeg));
                lineItemDtos.AddRange(GetBallastLineItems(switchLeg));
            }
            return lineItemDtos;
        }

        /// <summary>
        /// Gives nothing when the leg has no controller, or the booster model is missing or
        /// virtual. An iPMPMIECC interface gives exactly one item for the booster model itself,
        /// regardless of chain count. Interface types contained in a panel give no item here.
        /// </summary>
        private List<MyProjectExportLineItemDto> GetPowerModuleLineItem(SwitchLeg switchLeg)
        {
            var lineItemDtos = new List<MyProjectExportLineItemDto>();
            var switchLegController = switchLeg.SwitchLegControllerAssignedTo;
            if(switchLegController != null)
            {
                if (switchLegController.PowerBoosterModelInfo != null && !switchLegController.PowerBoosterModelInfo.IsModelVirtual)
                {
                    if (switchLegController.PowerBoosterModelInfo.LoadInterfaceInfo.InterfaceType == InterfaceType.iPMPMIECC)
                    {
                        lineItemDtos.Add(CreateLineItemDto(switchLeg, switchLegController.PowerBoosterModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo)));
                    }
                    else if(!switchLegController.PowerBoosterModelInfo.LoadInterfaceInfo.InterfaceType.IsContainedInPanel())
                    {
                        lineItemDtos.AddRange(GetPowerBoosterChainLineItems(switchLeg));
                    }
                }
            }
            return lineItemDtos;
        }

        /// <summary>
        /// Adds one group of items per booster in the chain. A group is one item per optional
        /// model, or one item for the booster model when it has no options. For example, a chain
        /// count of 2 with 3 optional models gives 6 items, and a chain count of 0 gives none.
        /// </summary>
        private List<MyProjectExportLineItemDto> GetPowerBoosterChainLineItems(SwitchLeg switchLeg)
        {
            var lineItemDtos = new List<MyProjectExportLineItemDto>();
            var switchLegController = switchLeg.SwitchLegControllerAssignedTo;
            if (switchLegController?.PowerBoosterModelInfo != null)
            {
                for (int i = 0; i < switchLegController.PowerBoosterChainCount; i++)
                {
                    if (switchLegController.PowerBoosterModelInfo.AllAvailableOptionalModelInfoList.Any())
                    {
                        switchLegController.PowerBoosterModelInfo.AllAvailableOptionalModelInfoList.ToList().ForEach(availableOption =>
                        {
                            // Optional models are stored as ids and are resolved through the model
                            // info controller before their number can be read.
                            var optionalModelInfo = ModelInfoController.GetController().GetModelInfo(availableOption.AvailableOptionalModelInfoId);
                            lineItemDtos.Add(CreateLineItemDto(switchLeg, optionalModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo)));
                        });
                    }
                    else
                    {
                        lineItemDtos.Add(CreateLineItemDto(switchLeg, switchLegController.PowerBoosterModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo)));
                    }
                }
            }
            return lineItemDtos;
        }

        private List<MyProjectExportLineItemDto> GetBallastLineItems(SwitchLeg switchLeg)
        {
            var lineItemDtos = new List<MyProjectExportLineItemDto>();
            // Collects, per ballast model, the fractional count of ballasts that are shared across
            // several controllers. These are turned into whole items only after all fixtures are
            // seen.
            var divisorBallastCountMap = new Dictionary<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo, double>();

            // When the load type is not valid for the bill of materials, no ballast or interface
            // items are made. The map then stays empty, so the final loop adds nothing either.
            if (switchLeg.LoadType.IsBallastValidForBOM())
            {
                foreach (var fixtureAssignment in switchLeg.GetFixtureAssignments())
                {
                    var assignedFixture = fixtureAssignment.AssignedFixture;

                    // Skips non-lighting fixtures, fixtures without a ballast, and fixtures whose
                    // ballast is the load type's default.
                    if (assignedFixture.CurrentLoadTypePropertiesType.IsLighting() &&
                        assignedFixture.BallastInfo != null && !ReportUtilities.IsDefaultBallastForLoadType(fixtureAssignment))
                    {
                        // Each physical fixture counts separately, so a fixture assignment with
                        // NumberOfFixtures 4 contributes four ballasts.
                        for (int i = 0; i < fixtureAssignment.NumberOfFixtures; i++)
                        {
                            // Heater loads and virtual ballast models never produce ballast items.
                            if (assignedFixture.BallastInfo != null && switchLeg.LoadType != LoadType.Heater && !assignedFixture.BallastInfo.IsModelVirtual)
                            {
                                // The divisor is the total number of controllers listed across the
                                // ballast's controller info entries. A divisor of 0 or 1 falls to
                                // the whole-item branch.
                                var divisor = assignedFixture.BallastInfo.SwitchLegControllerInfoList.Sum(swlc => swlc.NumberOfSwitchLegControllers);
                                if (divisor > 1)
                                {
                                    if (divisorBallastCountMap.ContainsKey(assignedFixture.BallastInfo))
                                    {
                                        divisorBallastCountMap[assignedFixture.BallastInfo] += 1d / divisor;
                                    }
                                    else
                                    {
                                        divisorBallastCountMap.Add(assignedFixture.BallastInfo, 1d / divisor);
                                    }
                                }
                                else
                                {
                                    lineItemDtos.Add(CreateLineItemDto(switchLeg, assignedFixture.BallastInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo)));
                                }
                            }
                        }
                    }
                }
                // Interface items land after the unshared ballast items but before the rounded
                // shared ballasts.
                lineItemDtos.AddRange(GetBallastInterfaceLineItems(switchLeg));
            }

            foreach (var entry in divisorBallastCountMap)
            {
                // Rounds up the summed fractions. For example, 5 fixtures with a divisor of 2 sum
                // to 2.5 and give 3 items.
                var roundedUpCount = (uint)Math.Ceiling(entry.Value);
                for (int i = 0; i < roundedUpCount; i++)
                {
                    lineItemDtos.Add(CreateLineItemDto(switchLeg, entry.Key.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo)));
                }
            }

            return lineItemDtos;
        }
        /// <summary>
        /// A leg with no fixture assignments consults only the interface set on the leg
        /// itself.
        /// </summary>
        private List<MyProjectExportLineItemDto> GetBallastInterfaceLineItems(SwitchLeg switchLeg)
        {
            var lineItemDtos = new List<MyProjectExportLineItemDto>();
            Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ballastInterface = null;
            var fixtureAssignment = switchLeg.GetFixtureAssignments().FirstOrDefault();

            // An interface set on the leg itself wins over the one on the first fixture. The other
            // fixtures are never consulted.
            if (switchLeg.BallastInterface != null)
            {
                ballastInterface = switchLeg.BallastInterface; 
            }
            else if (fixtureAssignment != null && fixtureAssignment.AssignedFixture.CurrentLoadTypePropertiesType.IsLighting() &&
                fixtureAssignment.AssignedFixture.BallastInterface != null)
            {
                ballastInterface = fixtureAssignment.AssignedFixture.BallastInterface; 
            }

            if (ballastInterface != null && !ballastInterface.IsModelVirtual)
            {
                // The interface type is read from the enclosure device info, not from the load
                // interface info used for power boosters.
                var interfaceType = ballastInterface.EnclosureDeviceInfo.InterfaceTypeForEnclosure;
                var hasOptionalModels = ballastInterface.AllAvailableOptionalModelInfoList.Count > 0;

                // A non-iPMPMIECC interface with optional models is billed as those options, one
                // item each, and the interface model itself is not billed. Otherwise a single item
                // is made for the interface.
                if (interfaceType != InterfaceType.iPMPMIECC && hasOptionalModels)
                {
                    ballastInterface.AllAvailableOptionalModelInfoList.ToList().ForEach(availableOption =>
                    {
                        var optionalModelInfo = ModelInfoController.GetController().GetModelInfo(availableOption.AvailableOptionalModelInfoId);
                        lineItemDtos.Add(CreateLineItemDto(switchLeg, optionalModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo)));
                    });
                }
                else
                {
                    lineItemDtos.Add(CreateLineItemDto(switchLeg, ballastInterface.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo)));
                }
            }

            return lineItemDtos;
        }
    }
}
