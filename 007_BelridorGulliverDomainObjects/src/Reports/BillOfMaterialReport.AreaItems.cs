/*
 * Collects bill-of-materials lines for one report into a ProjectReportItemGroup, one area at a
 * time. Lighting counts come from a single per-area summary, and each non-zero count becomes one
 * line whose model is looked up through BOMDataProvider or a fixed model id. Line items and custom
 * fixtures are sorted by inline type and category branches. Control stations, their devices, smart
 * lamps and tape reels are passed to processor managers from bomLogicContainer, each with a
 * ProcessingContext built from the report's shared settings and an adder bound to the group. Every
 * path checks the shared controlCategoryToFamilyType map, so a category missing from it yields no
 * lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Container;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.DeviceAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.ItemAdders;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Managers;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// This report class goes through the devices present in the project, areas and groups them as required to give the BOM report.
    /// </summary>
    internal partial class BillOfMaterialReport : ProjectReportBase
    {
        #region Lighting Report
        /// <summary>
        /// Fetch the ballast and load count and the shade counts for the given area
        /// </summary>
        /// <param name="area">current area</param>
        /// <param name="projectReportItemGroup">current item group</param>
        private void GetLSCBallastAndLSCShadeReportItem(Area area, ProjectReportItemGroup projectReportItemGroup)
        {
            // The configured product type is checked first, so for the types this check matches,
            // the area adds no ballast, fixture or shade lines at all.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()) return;
            // Every line below belongs to lighting, so if the lighting category is not selected
            // for the report, there is nothing to add.
            if (!controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.Lighting)) return;

            // All the counts used below come from this one summary of the area, and each block
            // adds a line only when its count is above zero.
            LSCLoadAndShadeCount lscLoadShadeCounts = ReportUtilities.GetLSCLoadAndBallastCounts(area);
            // Ballasts get one line per fixture rather than one total, so that each line can carry
            // that fixture's manufacturer name.
            if (lscLoadShadeCounts.LSC_Fixture_BallastCount_Mapping.Count > 0)
            {
                // Every fixture shares the single ballast model found here; only the manufacturer
                // prefix and the quantity change from line to line.
                BOMData bomData = BOMDataProvider.GetBallastCountInfoFor(ObjectType.Fixture);
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ballastModelInfo = ModelInfoController.GetController().GetModelInfo(bomData.ModelInfoId);
                foreach (KeyValuePair<Fixture, double> fixtureBallast in lscLoadShadeCounts.LSC_Fixture_BallastCount_Mapping)
                {
                    // A manufacturer name, when present, is put in front with a dash separator, so
                    // "Brand" gives "Brand - " followed by the model description; an empty or null
                    // name adds nothing.
                    string ballastModelDescription = ((string.IsNullOrEmpty(fixtureBallast.Key.ManufacturerName) ? string.Empty : fixtureBallast.Key.ManufacturerName + " - ") + ballastModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo));
                    // The ballast count is a double and is rounded up, so 2.3 ballasts are
                    // reported as 3; this overload takes the quantity and no ModelInfo, and adds it to an earlier row of the same model.
                    projectReportItemGroup.AddReportItem(ReportItemType.All, ballastModelInfo.BelridorModelNumberBase, ballastModelDescription, (uint)Math.Ceiling(fixtureBallast.Value), (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, true, bomData.ReportControlCategoryTypeOptions);
                }
            }

            // The DALI count is cast straight to uint without rounding, unlike the T-series and
            // integrated fixture counts.
            if (lscLoadShadeCounts.LSC_Fixture_DaliCount > 0)
            {
                BOMData bomData = BOMDataProvider.GetFixtureDaliCountInfo();
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ballastModelInfo = ModelInfoController.GetController().GetModelInfo(bomData.ModelInfoId);
                projectReportItemGroup.AddReportItem(ReportItemType.All, ballastModelInfo.BelridorModelNumberBase, ballastModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), ballastModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, (uint)lscLoadShadeCounts.LSC_Fixture_DaliCount, bomData.ReportControlCategoryTypeOptions);
            }

            // The T-series count is fractional, so it is rounded up before the cast: 1.5 gives 2.
            if (lscLoadShadeCounts.LSC_T_SeriesCount > 0)
            {
                BOMData bomData = BOMDataProvider.GetTSeriesCountInfo();
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo tSeriesModelInfo = ModelInfoController.GetController().GetModelInfo(bomData.ModelInfoId);
                projectReportItemGroup.AddReportItem(ReportItemType.All, tSeriesModelInfo.BelridorModelNumberBase, tSeriesModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), tSeriesModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, (uint)Math.Ceiling(lscLoadShadeCounts.LSC_T_SeriesCount), bomData.ReportControlCategoryTypeOptions);
            }

            // The LL count is cast to uint with no rounding, like the DALI count.
            if (lscLoadShadeCounts.LSC_LL_Count > 0)
            {
                BOMData bomData = BOMDataProvider.GetLSC_LL_Count();
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo lscllCountModelInfo = ModelInfoController.GetController().GetModelInfo(bomData.ModelInfoId);
                projectReportItemGroup.AddReportItem(ReportItemType.All, lscllCountModelInfo.BelridorModelNumberBase, lscllCountModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), lscllCountModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, (uint)lscLoadShadeCounts.LSC_LL_Count, bomData.ReportControlCategoryTypeOptions);
            }

            // The two integrated-fixture counts each use a fixed model info id rather than a
            // BOMDataProvider lookup, and both go through the shared helper below.
            if (lscLoadShadeCounts.LSC_IntegratedFixtureCount > 0.0)
            {
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo integratedFixtureCountInfo = ModelInfoController.GetController().GetModelInfo(4837u);
                AddReportItemsForIntegratedFixtureCount(projectReportItemGroup, integratedFixtureCountInfo, lscLoadShadeCounts.LSC_IntegratedFixtureCount);
            }
            if (lscLoadShadeCounts.LSC_AWNIntegratedFixtureCount > 0.0)
            {
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo integratedFixtureCountInfo = ModelInfoController.GetController().GetModelInfo(5203u);
                AddReportItemsForIntegratedFixtureCount(projectReportItemGroup, integratedFixtureCountInfo, lscLoadShadeCounts.LSC_AWNIntegratedFixtureCount);
            }

            //Finally the Shade count!
            if (lscLoadShadeCounts.LSC_ShadeCount > 0)
            {
                // The shade line reuses the ballast-count lookup, keyed by ObjectType.ShadeZone
                // instead of Fixture.
                BOMData bomData = BOMDataProvider.GetBallastCountInfoFor(ObjectType.ShadeZone);
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo shadeModelInfo = ModelInfoController.GetController().GetModelInfo(bomData.ModelInfoId);
                IBelridorI18NReaderInstance i18nReader = BelridorI18NReader.GetReader().GetInstance();
                // Unlike the other lines, the description here is a localized string formatted
                // with the current system name, not the model's own description; the shade count
                // is passed through as it is.
                projectReportItemGroup.AddReportItem(ReportItemType.All, shadeModelInfo.BelridorModelNumberBase, i18nReader.GetString((I18NStringKey)33653, ReportUtilities.ReportCultureInfo, new object[] { DomainObjectUtilities.CurrentSystemName }), shadeModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, lscLoadShadeCounts.LSC_ShadeCount, bomData.ReportControlCategoryTypeOptions);
            }
        }

        /// <summary>
        /// This is a helper method for <see cref="GetLSCBallastAndLSCShadeReportItem"/>, which avoids code duplication.
        /// </summary>
        private static void AddReportItemsForIntegratedFixtureCount(ProjectReportItemGroup projectReportItemGroup, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo integratedFixtureCountInfo, double integratedFixtureCount)
        {
            // The count is rounded up, so 4.2 becomes 5. The category is always Lighting here,
            // rather than coming from BOMData as it does in the other lighting lines.
            projectReportItemGroup.AddReportItem(ReportItemType.All, integratedFixtureCountInfo.BelridorModelNumberBase, integratedFixtureCountInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), integratedFixtureCountInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, (uint)Math.Ceiling(integratedFixtureCount), ReportControlCategoryTypeOptions.Lighting);
        }
        #endregion

        #region Line Items Report
        /// <summary>
        /// Helper method to fetch the line item details for a given area and group the details as specified by the usage type.
        /// </summary>
        /// <param name="area">Current area</param>
        /// <param name="projectReportItemGroup">group of report items</param>
        /// <param name="packageCalculator">Calculates the packages used in this project for QuantumSelect. Required to avoid code duplication.</param>
        private void GetLineItemDetailsForArea(Area area, ProjectReportItemGroup projectReportItemGroup, IPackageCalculator packageCalculator)
        {
            // Each line item either is skipped, goes through exactly one of the special branches
            // below, or falls to the generic add at the end; nothing is added unless the Dsbu
            // category is selected.
            foreach (LineItem lineItem in area.ObservableLineItems)
            {
                // DE544866 - Skip legacy devices from list of available options
                if (lineItem.LineItemPropertiesType == LineItemPropertiesType.BelridorModel && !ReportUtilities.CanAddLegacyDevice(lineItem.ModelInfo)) continue;
                // The legacy check above runs first, so a skipped legacy model is never counted,
                // even when the category is selected.
                if (controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.Dsbu))
                {
                    // ModelAppearance is checked for null before Equals is called, because only
                    // some models have one.
                    if (lineItem.LineItemPropertiesType == LineItemPropertiesType.BelridorModel && lineItem.ModelInfo.ModelAppearance != null && lineItem.ModelInfo.ModelAppearance.Equals(ModelAppearanceType.AvailableOptionModelAppearance.QuantumSelectPackage))
                    {
                        // Each unit is offered to the package calculator one at a time. For every
                        // unit the calculator declines, a report line for the line item is added.
                        // This branch has no continue, so the line item also reaches the generic
                        // add at the end of the loop.
                        for (int i = 0; i < lineItem.Quantity; i++)
                        {
                            if (!packageCalculator.AddToPackageCalculator(lineItem.ModelInfo, null, addedQuantumSelectPackageType))
                            {
                                projectReportItemGroup.AddReportItem(ReportItemType.All, lineItem, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Dsbu, area.MultiplierCount);
                            }
                        }
                    }
                    else if (lineItem.LineItemPropertiesType == LineItemPropertiesType.BelridorModel && lineItem.ModelInfo.EnclosureDeviceInfo != null && lineItem.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.License)
                    {
                        //we want to show the package name and overall quantity for package.
                        //DE1270 no need to add our item for DSBU regions
                        projectReportItemGroup.AddReportItem(ReportItemType.All, lineItem, (I18NStringKey)packageOnlyStringID, (I18NStringKey)packageOnlyStringID, ReportControlCategoryTypeOptions.Dsbu, area.MultiplierCount);
                        // License items are reported with the package-only string keys in place of
                        // the total columns, and the loop skips the generic add.
                        continue;
                    }
                    else if (lineItem.LineItemPropertiesType == LineItemPropertiesType.BelridorModel && lineItem.ModelInfo.EnclosureInfo != null && lineItem.ModelInfo.EnclosureInfo.EnclosureType.IsPowerPakFixtureController())
                    {
                        //We need to display the controller + the kit parts for DSBU.
                        string modelNumber = lineItem.ModelInfo.BelridorModelNumberBase.Split('/')[0];
                        string modelDescription = lineItem.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);

                        // The controller line uses the shortened model number together with the
                        // full description.
                        projectReportItemGroup.AddReportItem(ReportItemType.All, modelNumber, modelDescription, lineItem.ModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, (uint)lineItem.Quantity, ReportControlCategoryTypeOptions.Dsbu, area.MultiplierCount);
                        // Each associated kit model gets its own line with the same quantity and
                        // multiplier as the controller line, so a quantity of 3 gives 3 of every
                        // kit part.
                        foreach (uint associatedModelInfoID in lineItem.ModelInfo.AssociatedLineItems)
                        {
                            // Kit parts are fetched through ModelInfo.Fetch by id, while the other
                            // branches go through ModelInfoController.
                            Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo smartKitModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(associatedModelInfoID);
                            projectReportItemGroup.AddReportItem(ReportItemType.All, smartKitModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), smartKitModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), smartKitModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, (uint)lineItem.Quantity, ReportControlCategoryTypeOptions.Dsbu, area.MultiplierCount);
                        }
                        continue;
                    }
                    else if (lineItem.LineItemPropertiesType == LineItemPropertiesType.BelridorModel && ReportUtilities.AvailableOptionsNeedToBeShown(lineItem.ModelInfo))
                    {
                        // Every available optional model becomes its own line at the parent's
                        // quantity. The parent line item itself is not added, because the branch
                        // ends in continue.
                        lineItem.ModelInfo.AllAvailableOptionalModelInfoList.ToList().ForEach(delegate (AvailableOptionalModelInfo availableOption)
                        {
                            Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo = ModelInfoController.GetController().GetModelInfo(availableOption.AvailableOptionalModelInfoId);
                            projectReportItemGroup.AddReportItem(ReportItemType.All, modelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), modelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), modelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, (uint)lineItem.Quantity, ReportControlCategoryTypeOptions.Dsbu, area.MultiplierCount);
                        });
                        continue;
                    }
                    else if (lineItem.LineItemPropertiesType == LineItemPropertiesType.BelridorModel && ReportUtilities.IsSoftwareLicenseOrService(lineItem.ModelInfo))
                    {
                        //We need to display the Quantity in place of price group columns for Software
                        //Packages and upgrades.
                        projectReportItemGroup.AddReportItem(ReportItemType.All, lineItem.ModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), lineItem.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo),
                                                            lineItem.Quantity, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Dsbu, area.MultiplierCount, false);
                        continue;
                    }
                    // Any model-backed item that matched none of the branches above, and any line
                    // item that is not model-backed, is added here as a whole with the area
                    // multiplier.
                    projectReportItemGroup.AddReportItem(ReportItemType.All, lineItem, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Dsbu, area.MultiplierCount);
                    continue;
                }
            }
        }

        #endregion

        #region Control Stations Report

        /// <summary>
        /// Fetch the faceplate info for the control stations in this area
        /// </summary>
        /// <param name="area">Current area</param>
        /// <param name="projectReportItemGroup">group of report items</param>
        private void GetFacePlates(Area area, ProjectReportItemGroup projectReportItemGroup)
        {
            // Every control station in the area goes through the same manager, context and adder,
            // and the manager writes its lines into the group through that adder.
            var bomProcessorManger = bomLogicContainer.GetDomainObjectProcessorManager<ControlStationProcessorManager>();
            // The context carries only the category map and the legacy-device display flag; other
            // settings are left at their defaults for this manager.
            var contextInfo = new ProcessingContext
            {
                ControlCategoryToFamilyType = controlCategoryToFamilyType,
                DisplayHWILegacyDevices = displayHWILegacyDevices
            };
            var itemAdder = bomLogicContainer.GetBomAdder<ControlStationBomAdder>(projectReportItemGroup);
            foreach (ControlStation controlStation in area.GetControlStations())
            {
                bomProcessorManger.ProcessDomainObject(controlStation, itemAdder, contextInfo);
            }
        }

        /// <summary>
        /// Fetch the info for the control station devices in this area
        /// </summary>
        /// <param name="area">Current area</param>
        /// <param name="projectReportItemGroup">group of report items</param>
        /// <param name="packageCalculator">Calculates the packages used in this project for QuantumSelect. Required to avoid code duplication.</param>
        private void GetControlStationDevices(Area area, ProjectReportItemGroup projectReportItemGroup, IPackageCalculator packageCalculator)
        {
            // The package calculator is handed to the manager, so device processing can check
            // units against packages in the same way the line-item path does.
            var bomProcessorManger = bomLogicContainer.GetDomainObjectProcessorManager<ControlStationDeviceProcessorManager>(packageCalculator);
            // Device processing also needs the selected category, the grouping option and the
            // package type, which the faceplate context leaves out.
            var contextInfo = new ProcessingContext
            {
                ControlCategoryToFamilyType = controlCategoryToFamilyType,
                SelectedReportControlCategoryTypeOption = selectedReportControlCategoryTypeOption,
                ReportGroupByOption = groupByOption,
                AddedQuantumSelectPackageType = addedQuantumSelectPackageType
            };
            var itemAdder = bomLogicContainer.GetBomAdder<CommonBomAdder>(projectReportItemGroup);
            foreach (ControlStationDevice controlStationDevice in area.GetAllControlStationDevices())
            {
                bomProcessorManger.ProcessDomainObject(controlStationDevice, itemAdder, contextInfo);
                // After normal processing, hospitality keypads are also gathered for separate
                // totals, but only when the report is grouped by area.
                if (controlStationDevice.ModelAppearance is ModelAppearanceType.PicoKits picoKit && picoKit.IsHospitalityPico()
                    && contextInfo.ReportGroupByOption == ReportGroupBy.Area)
                {
                    this.AddHospitalityPICO(controlStationDevice, area);
                }
            }
        }

        /// <summary>
        /// Keeps running totals of hospitality devices across all areas, keyed by model number, in
        /// the shared hospitalityPicoModels map.
        /// </summary>
        private void AddHospitalityPICO(ControlStationDevice csd, Area area)
        {
            // Only the model number from the returned tuple is used, as the dictionary key.
            var (modelNumber, _) = ReportUtilities.FillModelNumberAndDescriptionForControlStationDevice(csd, true);
            // The first device seen for a model is stored as the representative csd, and later
            // devices only add to its count.
            if (!hospitalityPicoModels.TryGetValue(modelNumber, out var bomReportItemInfo))
            {
                hospitalityPicoModels[modelNumber] = new BOMReportItemInfo()
                {
                    csd = csd,
                    count = area.MultiplierCount
                };
            }
            else
            {
                // Each device adds the area multiplier once, not a device quantity: the same model
                // in areas with multipliers 2 and 3 gives a count of 5.
                bomReportItemInfo.count += area.MultiplierCount;
                // Writing the updated value back keeps the dictionary entry current even if
                // BOMReportItemInfo is a value type.
                hospitalityPicoModels[modelNumber] = bomReportItemInfo;
            }
        }

        #endregion

        #region SmartLamp and OblaniaFixtureInfo Report

        /// <summary>
        /// Helper method to fetch the details of the oblania fixtures associated to load of any light
        /// </summary>
        /// <param name="area">Current area</param>
        /// <param name="projectReportItemGroup">group of report items</param>
        private void GetOblaniaFixturesAssociatedToLoads(Area area, ProjectReportItemGroup projectReportItemGroup)
        {
            // Each smart lamp in the area goes through this manager with a context holding only
            // the category map.
            var bomProcessorManager = bomLogicContainer.GetDomainObjectProcessorManager<SmartLampProcessorManager>();
            var contextInfo = new ProcessingContext
            {
                ControlCategoryToFamilyType = controlCategoryToFamilyType,
            };
            var itemAdder = bomLogicContainer.GetBomAdder<SmartLampBomAdder>(projectReportItemGroup);
            foreach(SmartLampBase smartLamp in area.ObservableSmartLamps)
            {
                bomProcessorManager.ProcessDomainObject(smartLamp, itemAdder, contextInfo);
            }
        }
        #endregion

        #region Tape Reel Report

        /// <summary>
        /// Helper method that adds all the tape reels in this project to the project report item group
        /// </summary>        
        /// <param name="projectReportItemGroup">group of report items</param>
        private void AddTapeReelsToProject(ProjectReportItemGroup projectReportItemGroup)
        {
            // Unlike the per-area methods, this works on the whole project, so calling it once per
            // area would count reels again.
            var bomProcessorManager = bomLogicContainer.GetDomainObjectProcessorManager<TapeReelProcessorManager>();

            var contextInfo = new ProcessingContext
            {
                ControlCategoryToFamilyType = controlCategoryToFamilyType,
            };
            // Tape reels reuse the smart lamp adder rather than having one of their own.
            var itemAdder = bomLogicContainer.GetBomAdder<SmartLampBomAdder>(projectReportItemGroup);
            // Processing starts at the project's root area, so the manager gets one object for the
            // entire project.
            bomProcessorManager.ProcessDomainObject(Project.Fetch().GetRootArea(), itemAdder, contextInfo);
        }

        #endregion

        #region Custom Fixture Report

        /// <summary>
        /// Helper method to fetch the details of the lighting fixtures associated to loads in the given area
        /// </summary>
        /// <param name="area">Current area</param>
        /// <param name="projectReportItemGroup">group of report items</param>
        private void GetCustomFixturesAssociatedToLoads(Area area, ProjectReportItemGroup projectReportItemGroup)
        {
            // These two values carry over from one assignment to the next. Only the three
            // model-backed branches use them at the final check, and each of those branches sets
            // them first.
            ReportControlCategoryTypeOptions controlCategory = default(ReportControlCategoryTypeOptions);
            string BOMDescription = string.Empty;
            //assume that a kit will occur at most only once in a project
            bool lsiKitAdded = false;
            // Only the assignments that ReportUtilities treats as valid for the BOM are walked,
            // and each may stand for several fixtures.
            foreach (FixtureAssignment fixtureAssignment in ReportUtilities.GetValidCustomFixtureAssignmentsForBOM(area))
            {
                uint numFixtures = fixtureAssignment.NumberOfFixtures;
                Fixture assignedFixture = fixtureAssignment.AssignedFixture;
                // modelInfo is reset for each assignment, so the add after the branches fires only
                // for branches that set it.
                Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo = null;
                // The type checks run in order, and the first match decides how the fixture is
                // reported.
                if (assignedFixture is LedFixture ledFixture)
                {
                    BOMDescription = LedClassicFixtureBOMCalculator.Instance.GetBOMDescription(ledFixture);
                    controlCategory = ReportControlCategoryTypeOptions.RadioPowr;
                    // The price is worked out before the category check, and this line passes it
                    // in place of a quantity, with a null price group.
                    var price = GetPriceForLedFixture(ledFixture);
                    if (controlCategoryToFamilyType.ContainsKey(controlCategory))
                    {
                        projectReportItemGroup.AddReportItem(ReportItemType.All, assignedFixture.ManufacturerModel, BOMDescription, price, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, PriceGroupType.Null, controlCategory, area.MultiplierCount);
                    }
                }
                else if (assignedFixture is LedClassicFixture ledClassicFixture)
                {
                    Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ledModelInfo = ledClassicFixture.ModelInfo;
                    BOMDescription = LedClassicFixtureBOMCalculator.Instance.GetDescription(ledClassicFixture);
                    controlCategory = ReportControlCategoryTypeOptions.RadioPowr;
                    if (controlCategoryToFamilyType.ContainsKey(controlCategory))
                    {
                        // The line is built from the fixture's ModelInfo, but with the
                        // manufacturer model as its model number and the calculated description.
                        projectReportItemGroup.AddReportItem(ReportItemType.All, ledModelInfo, assignedFixture.ManufacturerModel, BOMDescription, -1, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, controlCategory, area.MultiplierCount);
                        // The extra option line is added at most once per call, for the first
                        // fixture of the checked family and control option whose model offers that
                        // option.
                        if (!lsiKitAdded && ledClassicFixture.LedClassicFixtureInfo.Family == LedClassicFixtureFamilies.Silvus &&
                           ledClassicFixture.LedClassicFixtureInfo.ControlOption == LedClassicFixtureControlOptions.Pulse)
                        {
                            // The option is searched for in the model's available optional models;
                            // if none has the required type, nothing is added and the flag stays
                            // false, so later fixtures try again.
                            var pulsingControlOption = ledModelInfo.AvailableOptionalModelInfoList.FirstOrDefault(a => a.AvailableOptionalModelType == AvailableOptionalModelType.SilvusPulsingControl);
                            if (pulsingControlOption != null)
                            {
                                // The option line is added without an area multiplier, unlike the
                                // fixture lines.
                                projectReportItemGroup.AddReportItem(ReportItemType.All, ModelInfoController.GetController().GetModelInfo(pulsingControlOption.AvailableOptionalModelInfoId), (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, controlCategory);
                                lsiKitAdded = true;
                            }
                        }
                    }
                }
                else if (assignedFixture is BelridorFixture belridorFixture)
                {
                    // These fixtures have model information, so we add both the fixture and the model itself to the report;
                    // As a result, we don't need to do anything here
                    modelInfo = belridorFixture.FixtureInfo.ModelInfo;
                    // Only the description and category are set here; the line itself is added by
                    // the shared check after the branches.
                    BOMDescription = GetDescriptionForBelridorFixture(belridorFixture);
                    controlCategory = ReportControlCategoryTypeOptions.RadioRA2;
                }
                else if (assignedFixture is EcosystemEmbeddedFixture ecosystemEmbeddedFixture)
                {
                    // These "fixtures" have model information (they're actually digital load controllers),
                    // so that's what we add to the report; as a result, we don't need to do anything here
                    modelInfo = ecosystemEmbeddedFixture.FixtureInfo.ModelInfo;
                    // As with the branch above, this only prepares modelInfo, the description and
                    // the category for the shared add below.
                    BOMDescription = GetDescriptionForEcosystemEmbeddedFixture(ecosystemEmbeddedFixture);
                    controlCategory = ReportControlCategoryTypeOptions.EcosystemEmbeddedFixture;
                }
                else if (assignedFixture is LSIFixture lsiFixture)
                {
                    // These fixtures have model information, so we add both the fixture and the model itself to the reports
                    // As a result, we don't need to do anything here
                    modelInfo = lsiFixture.FixtureInfo.ModelInfo;
                    // This branch also only prepares values for the shared add, using its own
                    // category.
                    BOMDescription = GetDescriptionForLSIFixture(lsiFixture);
                    controlCategory = ReportControlCategoryTypeOptions.HomeWorksQS;
                }
                else
                {
                    // currently, that means it only applies to third-party fixtures modeled via "Manufacturer / Model"
                    // (only ones flagged as relevant for the project's configured first-party brand)
                    if (assignedFixture != null && !string.IsNullOrEmpty(assignedFixture.ManufacturerModel))
                    {
                        // Fixtures that are only described by manufacturer and model are added
                        // with the fixture count as an int quantity; their category depends on the
                        // load type, and no category map check is made here.
                        projectReportItemGroup.AddReportItem(ReportItemType.All, assignedFixture.ManufacturerModel, FullBelridorModelNumber.GetFixtureDescription(assignedFixture), (int)numFixtures, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, GetControlCategoryForManufacturerModel(assignedFixture.LoadType), area.MultiplierCount, true);
                    }
                }

                // The shared add skips virtual models and categories not selected for the report,
                // and it passes numFixtures as the quantity.
                if (modelInfo != null && !modelInfo.IsModelVirtual && controlCategoryToFamilyType.ContainsKey(controlCategory))
                {
                    projectReportItemGroup.AddReportItem(ReportItemType.All, assignedFixture.ManufacturerModel, BOMDescription, modelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, numFixtures, controlCategory, area.MultiplierCount);
                }
            }
        }

        /// <summary>
        /// Load types that match either of the two checks go to the third-party manufacturer/model
        /// category, and every other load type goes to the legacy one.
        /// </summary>
        private static ReportControlCategoryTypeOptions GetControlCategoryForManufacturerModel(LoadType loadType)
        {
            return loadType.IsLegacyOblania() || loadType.IsOrlunaFloorWashFixture()
                ? ReportControlCategoryTypeOptions.ThirdPartyFixtureManufacturerModel
                : ReportControlCategoryTypeOptions.LegacyFixtureManufacturerModel;
        }
        #endregion

    }
}
