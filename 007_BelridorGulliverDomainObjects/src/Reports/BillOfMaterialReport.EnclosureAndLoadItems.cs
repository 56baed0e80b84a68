/*
 * Appends bill-of-materials lines for one area or enclosure to a ProjectReportItemGroup by calling
 * AddReportItem. Each line carries a report category, and most are scaled by the owning Area's
 * MultiplierCount. Most helpers first check controlCategoryToFamilyType for a category and add
 * nothing when it is absent, so the user's category selection decides what appears. Enclosure
 * helpers reach the area by casting the enclosure's BelridorParent to Area, so they require that
 * parent to be an Area. Enclosure devices and sensors go to processor managers from
 * bomLogicContainer, bound to the shared package calculator; the other helpers build lines
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// Bill of Materials Report
    /// </summary>
    internal partial class BillOfMaterialReport : ProjectReportBase
    {
        /// <summary>
        /// Adds one power-module line per TVM in use on the enclosure. All lines use the power
        /// booster model of the first enclosure device whose
        /// LastSwitchLegControllerHavingTVMInterface is set.
        /// </summary>
        private static void GetAllTVMInterfaces(ProjectReportItemGroup projectReportItemGroup, Enclosure enclosure)
        {
            // FirstOrDefault takes the first matching device in GetEnclosureDevices order. When no
            // device matches, nothing is added, even if UsedTVMOnPanel is above zero.
            EnclosureDevice mostRightEnclosureDevice = enclosure.GetEnclosureDevices().FirstOrDefault(device => device.LastSwitchLegControllerHavingTVMInterface != null);
            if (mostRightEnclosureDevice != null)
            {
                ModelInfo tvmInterfaceModelInfo = mostRightEnclosureDevice.LastSwitchLegControllerHavingTVMInterface.PowerBoosterModelInfo;
                // Range(0, n) only drives the repeat count. For example, UsedTVMOnPanel = 3 gives
                // three identical AddReportItem calls, each with the area multiplier, and 0 gives
                // none.
                Enumerable.Range(0, (int)enclosure.UsedTVMOnPanel).ToList().ForEach(tvm => projectReportItemGroup.AddReportItem(ReportItemType.All,
                    tvmInterfaceModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                    tvmInterfaceModelInfo,
                    nullTotalStringID,
                    nullTotalCostStringID,
                    ReportControlCategoryTypeOptions.PowerModules,
                    ((Area)enclosure.BelridorParent).MultiplierCount));
            }
        }

        /// <summary>
        /// Adds at most one rail-mounting height adapter per enclosure, and only for enclosures
        /// whose appearance is PNLKits.Parametric.
        /// </summary>
        private static void AddRailMountingToReport(ProjectReportItemGroup projectReportItemGroup, Enclosure enclosure)
        {
            // The null check comes first so that Equals is never called on a missing appearance.
            if (enclosure.ModelInfo.ModelAppearance != null && enclosure.ModelInfo.ModelAppearance.Equals(ModelAppearanceType.PNLKits.Parametric))
            {
                foreach (EnclosureDevice enclosureDevice in enclosure.GetEnclosureDevices())
                {
                    // Only the device's first family category is tested, so FamilyCategoryInfoList
                    // must hold at least one entry. The Count check keeps the [0] lookup on the
                    // optional list below in range.
                    if ((int)enclosureDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == (long)FamilyCategoryType.RailMounting &&
                    enclosureDevice.ModelInfo.AvailableOptionalModelInfoList.Count > 0)
                    {

                        // The adapter is taken to be the first optional model listed for the
                        // device and is resolved to a full ModelInfo through the model controller.
                        ModelInfo railMountingHeightAdapter = ModelInfoController.GetController().GetModelInfo(enclosureDevice.ModelInfo.AvailableOptionalModelInfoList[0].AvailableOptionalModelInfoId);

                        projectReportItemGroup.AddReportItem(ReportItemType.All,
                           railMountingHeightAdapter.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                           railMountingHeightAdapter,
                           nullTotalStringID,
                           nullTotalCostStringID,
                           ReportControlCategoryTypeOptions.Accessories,
                           ((Area)enclosure.BelridorParent).MultiplierCount);
                        // Returning after the first match means that two rail-mount devices in one
                        // enclosure still yield a single adapter line.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// For DPM enclosures, adds one terminal/interconnect kit per DPMKits device that is
        /// neither adaptive nor switch type. Unlike the rail adapter, this can add several lines
        /// per enclosure.
        /// </summary>
        private static void AddTerminalKitToReport(ProjectReportItemGroup projectReportItemGroup, Enclosure enclosure)
        {
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.DPM)
            {
                foreach (EnclosureDevice enclosureDevice in enclosure.GetEnclosureDevices())
                {
                    // The pattern match both filters out devices whose appearance is not DPMKits
                    // and gives a typed variable for the adaptive and switch checks.
                    if (enclosureDevice.ModelInfo.ModelAppearance is ModelAppearanceType.DPMKits enclosureDeviceModelApperance)
                    {
                        if (!enclosureDeviceModelApperance.IsDPMAdaptive() && !enclosureDeviceModelApperance.IsDPMSwitch())
                        {
                            // Only an optional model of type AccessoriesEnclosure counts as the
                            // kit. Devices without one are skipped silently.
                            AvailableOptionalModelInfo availableOptionalModelInfo = enclosureDevice.ModelInfo.AvailableOptionalModelInfoList.FirstOrDefault(availableModelInfo => availableModelInfo.AvailableOptionalModelType == AvailableOptionalModelType.AccessoriesEnclosure);

                            if (availableOptionalModelInfo != null)
                            {
                                ModelInfo dpmKitTerminalInterconnectInfo = ModelInfoController.GetController().GetModelInfo(availableOptionalModelInfo.AvailableOptionalModelInfoId);
                                // The kit is listed only when the project's IsModelFiltered check
                                // returns true for it.
                                if (Project.Fetch().IsModelFiltered(dpmKitTerminalInterconnectInfo))
                                {
                                    projectReportItemGroup.AddReportItem(ReportItemType.All,
                                    dpmKitTerminalInterconnectInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                                    dpmKitTerminalInterconnectInfo,
                                    nullTotalStringID,
                                    nullTotalCostStringID,
                                    ReportControlCategoryTypeOptions.Accessories,
                                    ((Area)enclosure.BelridorParent).MultiplierCount);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For DPM enclosures, walks every position defined in the enclosure model and adds a
        /// blanking plate for each empty position that has a plate model.
        /// </summary>
        private void AddBlankingPlateToReport(ProjectReportItemGroup projectReportItemGroup, Enclosure enclosure, Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces.IPackageCalculator packageCalculator)
        {
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.DPM)
            {
                foreach (EnclosureDevicePositionInfo enclosureDevicePositionInfo in enclosure.ModelInfo.EnclosureInfo.EnclosureDevicePositionInfos)
                {
                    // A position is empty when no enclosure device is found at that number.
                    // Occupied positions never get a plate.
                    if (enclosure.GetEnclosureDeviceAtPosition((uint)enclosureDevicePositionInfo.EnclosureDevicePositionNumber) == null)
                    {
                        // The pattern match skips positions whose BlankingPlateModelInfoId is
                        // null, so empty positions without a plate model add nothing.
                        if (enclosureDevicePositionInfo.BlankingPlateModelInfoId is uint blankingPlateModelInfoId)
                        {
                            ModelInfo blankingPlateModelInfo = ModelInfoController.GetController().GetModelInfo(blankingPlateModelInfoId);

                            // The plate goes to the package calculator first. A separate
                            // Accessories line is added only when AddToPackageCalculator returns
                            // false, so a plate is never both packaged and listed by this method.
                            if (!packageCalculator.AddToPackageCalculator(blankingPlateModelInfo, null, addedQuantumSelectPackageType))
                            {
                                projectReportItemGroup.AddReportItem(ReportItemType.All,
                                    blankingPlateModelInfo.BelridorModelNumberBase,
                                    blankingPlateModelInfo,
                                    nullTotalStringID,
                                    nullTotalCostStringID,
                                    ReportControlCategoryTypeOptions.Accessories,
                                    ((Area)enclosure.BelridorParent).MultiplierCount
                                );
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends every enclosure device in the area through the enclosure-device processor manager,
        /// which decides what each device contributes through the enclosure-device BOM adder.
        /// </summary>
        private void GetEnclosureDevices(Area area, ProjectReportItemGroup projectReportItemGroup, Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces.IPackageCalculator packageCalculator)
        {
            var manager = bomLogicContainer.GetDomainObjectProcessorManager<Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers.EnclosureDeviceProcessorManager>(packageCalculator);
            // One context is built per call and shared by all devices in the area. It carries the
            // category map, the selected category option and the added package type.
            var processingContext = new Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common.ProcessingContext
            {
                ControlCategoryToFamilyType = controlCategoryToFamilyType,
                SelectedReportControlCategoryTypeOption = selectedReportControlCategoryTypeOption,
                AddedQuantumSelectPackageType = addedQuantumSelectPackageType
            };
            // The adder is bound to this item group, so everything the manager emits for these
            // devices lands in the same group.
            var itemAdder = bomLogicContainer.GetBomAdder<Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.ItemAdders.EnclosureDeviceBomAdder>(projectReportItemGroup);

            foreach (EnclosureDevice enclosureDevice in area.GetEnclosureDevices())
            {
                manager.ProcessDomainObject(enclosureDevice, itemAdder, processingContext);
            }
        }

        /// <summary>
        /// Lists each available option of the enclosure as an Accessories line, but only when the
        /// Accessories category is selected.
        /// </summary>
        private void AddAvailableOptionsToReport(Enclosure enclosure, ProjectReportItemGroup projectReportItemGroup)
        {
            if (enclosure.GetAvailableOptions().Count > 0 &&
            controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.Accessories))
            {
                foreach (AvailableOption availableOption in enclosure.GetAvailableOptions())
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All,
                        availableOption.AvailableOptionalModelInfo.BelridorModelNumberBase,
                        availableOption.AvailableOptionalModelInfo,
                        nullTotalStringID,
                        nullTotalCostStringID,
                        ReportControlCategoryTypeOptions.Accessories,
                        ((Area)enclosure.BelridorParent).MultiplierCount
                    );
                }
            }
        }

        /// <summary>
        /// Sends every sensor base of the area through the sensor processor manager. Unlike the
        /// enclosure-device path, its context sets no added package type and it uses the common BOM
        /// adder.
        /// </summary>
        private void GetSensors(Area area, ProjectReportItemGroup projectReportItemGroup, Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces.IPackageCalculator packageCalculator)
        {
            var manager = bomLogicContainer.GetDomainObjectProcessorManager<Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers.SensorProcessorManager>(packageCalculator);
            var processingContext = new Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common.ProcessingContext
            {
                ControlCategoryToFamilyType = controlCategoryToFamilyType,
                SelectedReportControlCategoryTypeOption = selectedReportControlCategoryTypeOption
            };
            var itemAdder = bomLogicContainer.GetBomAdder<Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.ItemAdders.CommonBomAdder>(projectReportItemGroup);
            foreach (SensorBase sensorBase in area.GetAllSensorBases(true))
            {
                manager.ProcessDomainObject(sensorBase, itemAdder, processingContext);
            }
        }

        /// <summary>
        /// Adds, per switch leg of the area, any ELCD, the controller's power modules, cables,
        /// ballasts and the ballast interface. It then adds the zone emitters of the area and,
        /// last, the shared ballasts whose quantities were summed across all legs.
        /// </summary>
        private void GetBOMItemsAssociatedWithLoads(Area area, ProjectReportItemGroup projectReportItemGroup)
        {
            // Keyed by ballast model, holds the fraction of each shared ballast built up over all
            // switch legs and fixtures. It is emitted only once, after the loop.
            IDictionary<ModelInfo, double> fractionalLampSharedBallasts = new Dictionary<ModelInfo, double>();

            foreach (SwitchLeg switchLeg in area.GetSwitchLegs())
            {
                // The ELCD model is listed as a power module only when DomainObjectUtilities
                // reports it as visible for this leg.
                if (DomainObjectUtilities.IsELCDVisibleFor(switchLeg))
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All,
                            switchLeg.ELCDModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                            switchLeg.ELCDModelInfo,
                            nullTotalStringID,
                            nullTotalCostStringID,
                            ReportControlCategoryTypeOptions.PowerModules,
                            area.MultiplierCount);
                }

                if (switchLeg.SwitchLegControllerAssignedTo != null)
                {
                    // Runs once for each switch leg that has a controller assigned.
                    GetPowerModulesForSwitchLegController(area, switchLeg.SwitchLegControllerAssignedTo, projectReportItemGroup);
                }

                // Get the oblania cables in the design area.
                if (switchLeg.GraphicalData != null)
                {
                    // Each cable entry stored in the leg's graphical data becomes its own line,
                    // with the cable colour abbreviation built into the model number.
                    foreach (OblaniaCableData oblaniaCableData in switchLeg.GraphicalData.GetGraphicalData<IList<OblaniaCableData>>())
                    {
                        // Entries with no cable info or a length of zero or less are skipped.
                        if (oblaniaCableData.OblaniaCableInfo != null && oblaniaCableData.OblaniaCableInfo.CableLength > 0)
                        {
                            projectReportItemGroup.AddReportItem(ReportItemType.All,
                                oblaniaCableData.OblaniaCableInfo.ModelInfo.GetBelridorModelNumberWithColor(oblaniaCableData.OblaniaCableInfo.CableColor.Abbreviation),
                                oblaniaCableData.OblaniaCableInfo.ModelInfo.Description,
                                oblaniaCableData.OblaniaCableInfo.ModelInfo,
                                oblaniaCableData.OblaniaCableInfo.CableColor,
                                nullTotalCostStringID,
                                nullTotalStringID,
                                ReportControlCategoryTypeOptions.OblaniaCables,
                                area.MultiplierCount
                            );
                        }
                    }
                }

                // Ballast lines and the ballast interface are only considered for load types that
                // IsBallastValidForBOM accepts.
                if (switchLeg.LoadType.IsBallastValidForBOM())
                {
                    foreach (FixtureAssignment fa in switchLeg.GetFixtureAssignments())
                    {
                        // If the ballast is of same type of device/ESU/panel /controlboard of model info, do not add it to BOM
                        if (fa.AssignedFixture.CurrentLoadTypePropertiesType.IsLighting() &&
                        fa.AssignedFixture.BallastInfo != null && !ReportUtilities.IsDefaultBallastForLoadType(fa))
                        {
                            // The ballast is counted once per fixture. For example,
                            // NumberOfFixtures = 3 adds three lines, or three fractions, for that
                            // ballast.
                            for (int i = 0; i < fa.NumberOfFixtures; i++)
                            {
                                // Fixtures are skipped for SM load type, for virtual ballast
                                // models, or when the ECOsystemDetails category is not selected.
                                if (fa.AssignedFixture.BallastInfo != null && switchLeg.LoadType != LoadType.SM && !fa.AssignedFixture.BallastInfo.IsModelVirtual && controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.ECOsystemDetails))
                                {
                                    // Sums the ports (switch-leg controllers) the ballast may use across all its
                                    // switch-leg controller infos. A sum above 1 marks the ballast as shared.
                                    long ballastInfoSwitchLegControllerCount = fa.AssignedFixture.BallastInfo.SwitchLegControllerInfoList.Sum(sLC => sLC.NumberOfSwitchLegControllers);

                                    // This check is to avoid situations where the Ballast Info is shared with a device that
                                    // is unsupported to be used on BOM. Even if the ballast is shared between more than one
                                    // Devices, they must all be supported to show up on the BOM
                                    if (ballastInfoSwitchLegControllerCount > 1)
                                    {
                                        // Example: a port total of 4 adds 0.25 per fixture, so six
                                        // such fixtures across the area's legs sum to 1.5 for that
                                        // ballast model.
                                        if (fractionalLampSharedBallasts.ContainsKey(fa.AssignedFixture.BallastInfo))
                                        {
                                            fractionalLampSharedBallasts[fa.AssignedFixture.BallastInfo] += 1.0 / ballastInfoSwitchLegControllerCount;
                                        }
                                        else
                                        {
                                            fractionalLampSharedBallasts.Add(fa.AssignedFixture.BallastInfo, 1.0 / ballastInfoSwitchLegControllerCount);
                                        }
                                    }
                                    else
                                    {
                                        // A ballast with a port total of 0 or 1 is listed whole,
                                        // once per fixture.
                                        projectReportItemGroup.AddReportItem(ReportItemType.All,
                                        fa.AssignedFixture.BallastInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                                        fa.AssignedFixture.BallastInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo),
                                        fa.AssignedFixture.BallastInfo,
                                        nullTotalStringID,
                                        nullTotalCostStringID,
                                        ReportControlCategoryTypeOptions.ECOsystemDetails,
                                        area.MultiplierCount,
                                        false);
                                    }
                                }
                            }
                        }
                    }

                    // Stays null unless one of the two sources below supplies an interface, in
                    // which case no interface line is added.
                    ModelInfo ballastInterfaceForLoadType = null;
                    // First() throws when the leg has no child fixture assignments, so this branch
                    // requires at least one.
                    FixtureAssignment fArepresentingLoadTypeConfig = switchLeg.ChildFixtureAssignments.First();

                    // BallastInterface set at load type
                    if (switchLeg.BallastInterface != null)
                    {
                        // An interface set on the switch leg takes priority over the one on the
                        // representing fixture.
                        ballastInterfaceForLoadType = switchLeg.BallastInterface;
                    }
                    // Get ballast interface from representing FixtureAssignment when switchleg is for lighting.
                    else if (fArepresentingLoadTypeConfig.AssignedFixture.CurrentLoadTypePropertiesType.IsLighting() && fArepresentingLoadTypeConfig.AssignedFixture.BallastInterface != null)
                    {
                        // The fixture's interface is used only when that fixture is a lighting
                        // load.
                        ballastInterfaceForLoadType = fArepresentingLoadTypeConfig.AssignedFixture.BallastInterface;
                    }

                    if (ballastInterfaceForLoadType != null && !ballastInterfaceForLoadType.IsModelVirtual)
                    {
                        // A BallastCTptStd100 interface is listed under ControlBoards. Every other
                        // interface type goes to PowerModules, each only when its category is
                        // selected.
                        if (ballastInterfaceForLoadType.EnclosureDeviceInfo.InterfaceTypeForEnclosure == InterfaceType.BallastCTptStd100)
                        {
                            if (controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.ControlBoards))
                            {
                                projectReportItemGroup.AddReportItem(ReportItemType.All,
                                    ballastInterfaceForLoadType.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                                    ballastInterfaceForLoadType,
                                    nullTotalStringID,
                                    nullTotalCostStringID,
                                    ReportControlCategoryTypeOptions.ControlBoards,
                                    area.MultiplierCount);
                            }
                        }
                        else if (controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.PowerModules))
                        {
                            // When the interface has optional models, each of them is listed in
                            // place of the interface. Otherwise the interface itself is listed.
                            if (ballastInterfaceForLoadType.AllAvailableOptionalModelInfoList.Count > 0)
                            {
                                ballastInterfaceForLoadType.AllAvailableOptionalModelInfoList.ToList().ForEach(availableOption =>
                                {
                                    // Each optional entry holds only an id, so it is resolved
                                    // through the model controller before its model number can be
                                    // read.
                                    ModelInfo availableOptionModelInfo = ModelInfoController.GetController().GetModelInfo(availableOption.AvailableOptionalModelInfoId);
                                    projectReportItemGroup.AddReportItem(ReportItemType.All,
                                        availableOptionModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                                        availableOptionModelInfo,
                                        nullTotalStringID,
                                        nullTotalCostStringID,
                                        ReportControlCategoryTypeOptions.PowerModules,
                                        area.MultiplierCount);
                                });
                            }
                            else
                            {
                                projectReportItemGroup.AddReportItem(ReportItemType.All,
                                    ballastInterfaceForLoadType.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                                    ballastInterfaceForLoadType,
                                    nullTotalStringID,
                                    nullTotalCostStringID,
                                    ReportControlCategoryTypeOptions.PowerModules,
                                    area.MultiplierCount);
                            }
                        }
                    }
                }
            }

            // Each emitter flagged IsRGBZone adds its RGBModelInfo under the OblaniaCables category,
            // with the area multiplier.
            area.GetEmitters().Where(emitter => emitter.IsRGBZone).ForEach(availableBlade =>
            {
                projectReportItemGroup.AddReportItem(ReportItemType.All,
                    availableBlade.RGBModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                    availableBlade.RGBModelInfo,
                    nullTotalStringID,
                    nullTotalCostStringID,
                    ReportControlCategoryTypeOptions.OblaniaCables,
                    area.MultiplierCount);
            });

            // Fractional Lamp Shared Ballasts might contain some Parent Cable -Models which are not supported to be on BOM.
            fractionalLampSharedBallasts.ForEach(fractionalLampSharedBallastKeyValuePair => projectReportItemGroup.AddReportItem(ReportItemType.All,
                    fractionalLampSharedBallastKeyValuePair.Key.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                    fractionalLampSharedBallastKeyValuePair.Key.GetModelInfoDescription(ReportUtilities.ReportCultureInfo),
                    fractionalLampSharedBallastKeyValuePair.Key,
                    nullTotalStringID,
                    nullTotalCostStringID,
                    ReportControlCategoryTypeOptions.ECOsystemDetails,
                    (int)Math.Ceiling(fractionalLampSharedBallastKeyValuePair.Value)));
        }

        /// <summary>
        /// Adds the power booster of one switch-leg controller. BallastCTptStd100 boosters go to
        /// ControlBoards, other boosters go to PowerModules once per chain entry, and virtual or
        /// missing boosters add nothing.
        /// </summary>
        private void GetPowerModulesForSwitchLegController(Area area, SwitchLegController switchLegController, ProjectReportItemGroup projectReportItemGroup)
        {
            if (switchLegController.PowerBoosterModelInfo != null && !switchLegController.PowerBoosterModelInfo.IsModelVirtual)
            {
                // This branch always returns, so a BallastCTptStd100 booster is never also listed
                // as a power module, even when ControlBoards is not selected.
                if (switchLegController.PowerBoosterModelInfo.LoadInterfaceInfo.InterfaceType == InterfaceType.BallastCTptStd100)
                {
                    if (controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.ControlBoards))
                    {
                        projectReportItemGroup.AddReportItem(ReportItemType.All,
                            switchLegController.PowerBoosterModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                            switchLegController.PowerBoosterModelInfo,
                            nullTotalStringID,
                            nullTotalCostStringID,
                            ReportControlCategoryTypeOptions.ControlBoards,
                            area.MultiplierCount);
                    }

                    return;
                }

                if (controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.PowerModules))
                {
                    // Boosters whose interface type IsContainedInPanel add no power-module line
                    // here.
                    if (switchLegController.PowerBoosterModelInfo.LoadInterfaceInfo.InterfaceType.IsContainedInPanel())
                    {
                        return;
                    }

                    // Repeats for each booster in the chain. For example, a chain count of 2 with
                    // two optional models gives four lines, and a chain count of 0 gives none.
                    for (int j = 0; j < switchLegController.PowerBoosterChainCount; j++)
                    {
                        // As with ballast interfaces, optional models replace the booster itself
                        // when any are listed.
                        if (switchLegController.PowerBoosterModelInfo.AllAvailableOptionalModelInfoList.Count > 0)
                        {
                            switchLegController.PowerBoosterModelInfo.AllAvailableOptionalModelInfoList.ToList().ForEach(availableOption =>
                            {
                                ModelInfo availableOptionModelInfo = ModelInfoController.GetController().GetModelInfo(availableOption.AvailableOptionalModelInfoId);
                                projectReportItemGroup.AddReportItem(ReportItemType.All,
                                    availableOptionModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                                    availableOptionModelInfo,
                                    nullTotalStringID,
                                    nullTotalCostStringID,
                                    ReportControlCategoryTypeOptions.PowerModules,
                                    area.MultiplierCount);
                            });
                        }
                        else
                        {
                            projectReportItemGroup.AddReportItem(ReportItemType.All,
                                switchLegController.PowerBoosterModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                                switchLegController.PowerBoosterModelInfo,
                                nullTotalStringID,
                                nullTotalCostStringID,
                                ReportControlCategoryTypeOptions.PowerModules,
                                area.MultiplierCount);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the project's selected add-on services, limited to those offered for the project's
        /// country, under AdditionalServices. A commissioning service also triggers a check for a
        /// pre-wire visit.
        /// </summary>
        private static void GetServiceType(ProjectReportItemGroup projectReportItemGroup)
        {
            Project project = Project.Fetch();

            // Sorting by parent type and then SortOrder fixes the order in which service lines are
            // added.
            IOrderedEnumerable<AddOnServiceInfo> filteredServiceInfos = AddOnServiceInfo.GetFilteredServiceInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo)
                .OrderBy(serviceInfo => serviceInfo.AddOnServiceParentType)
                .ThenBy(serviceInfo => serviceInfo.SortOrder);

            foreach (AddOnServiceInfo addOnServiceInfo in filteredServiceInfos)
            {
                // AddOnServiceType is read as a bit mask of selected service ids.
                uint projectServiceType = (uint)project.AddOnServiceType;

                // All bits of the id must be set. Example: id 4 with mask 6 gives 4 & 6 = 4, so it
                // matches. Id 3 with mask 2 gives 2, so it does not. An id of 0 always matches.
                bool isBitPresent = (addOnServiceInfo.Id & projectServiceType) == addOnServiceInfo.Id;

                if (isBitPresent)
                {
                    // Services use the overload that takes an explicit quantity from
                    // GetAddOnServiceQuantity rather than an area multiplier.
                    projectReportItemGroup.AddReportItem(ReportItemType.All,
                    addOnServiceInfo.ModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                    addOnServiceInfo.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo),
                    ReportUtilities.GetAddOnServiceQuantity(addOnServiceInfo),
                    nullTotalStringID,
                    nullTotalCostStringID,
                    true,
                    ReportControlCategoryTypeOptions.AdditionalServices);

                    if (addOnServiceInfo.AddOnServiceType == AddOnServiceType.CommissioningServices)
                    {
                        // Looks up the pre-wire visit in a new call to GetFilteredServiceInfos for
                        // the same country. It does not need the project mask to include the
                        // pre-wire visit.
                        AddOnServiceInfo professionalPrewireVisitServiceInfo = AddOnServiceInfo.GetFilteredServiceInfos(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo).FirstOrDefault(service => service.AddOnServiceType == AddOnServiceType.ProfessionalPreWireVisitServices);
                        // The visit is listed only when it is offered for the country and
                        // ReportUtilities.IsPreWireVisitServiceRequired accepts its model.
                        if (professionalPrewireVisitServiceInfo != null && ReportUtilities.IsPreWireVisitServiceRequired(professionalPrewireVisitServiceInfo.ModelInfo))
                        {
                            projectReportItemGroup.AddReportItem(ReportItemType.All,
                                professionalPrewireVisitServiceInfo.ModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                                professionalPrewireVisitServiceInfo.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo),
                                nullTotalStringID,
                                nullTotalCostStringID,
                                ReportControlCategoryTypeOptions.AdditionalServices,
                                false);
                        }
                    }
                }
            }
        }
    }
}
