/*
 * Turns a project's areas into bill-of-materials line items for a report. GetEnclosures walks
 * every enclosure of one area and filters it by the selected control category and enclosure type.
 * It then picks a model number, a description from GetEnclosureDescription and a control category,
 * and adds the result to a ProjectReportItemGroup scaled by the area's MultiplierCount.
 * AddItemGroupInBOMReport sends some items to a project-wide group instead when the report is
 * grouped by area. Each enclosure that passes the filters also adds TVM interfaces, rails,
 * terminal kits, blanking plates, available options, an ELCD item and power supply modules, while
 * static helpers format single fixture descriptions and prices from catalog and localized strings.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Runtime.Versioning;
using Vlingo.Xoom.UUID;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Interfaces;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;


namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// Bill of material report that shows the Hardware, Lighting, Window Treatment, and cabling required to build a Belridor Integrated Lighting System.
    /// </summary>
    internal partial class BillOfMaterialReport : ProjectReportBase
    {
        #region Methods

        /// <summary>
        /// Gets the Description for an LSI Fixture to be shown in the BOM Report PDF.
        /// </summary>
        /// <param name="lSIFixture">LSI Fixture</param>
        /// <returns>The Description of the LSI fixture</returns>
        private static string GetDescriptionForLSIFixture(LSIFixture lSIFixture)
        {
            // The joiner is the report culture's list separator followed by a space, so with a ","
            // separator the parts come out as "A, B, C, D" and not "A,B,C,D".
            string combinedDescription = ReportUtilities.ReportCultureInfo.TextInfo.ListSeparator + " ";
            // The color temperature ID comes first, directly followed by the localized color
            // temperature suffix with no space between them.
            string colorTemperatureDescription = $"{lSIFixture.ColorTemperature.ID.ToString()}{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ColorTemperature)}";

            // Both branches assign this, so the method always returns a joined string of at least
            // four parts.
            string description;
            // The controller description is appended only when a real controller is set; with
            // FixtureDefaultControls.None the line would otherwise end in that option's
            // description.
            if(lSIFixture.FixtureController != FixtureDefaultControls.None)
            {
                // Five parts in order: family, size, wattage code, color temperature text and
                // controller description, each separated by the culture-based joiner.
                description = string.Join(combinedDescription,
                        lSIFixture.Family.Description,
                        lSIFixture.Size.Description,
                        lSIFixture.Wattage.Code,
                        colorTemperatureDescription,
                        lSIFixture.FixtureController.Description);
            }
            else
            {
                // Same order as above, minus the controller part, so an uncontrolled fixture
                // produces exactly four separated parts.
                description = string.Join(combinedDescription,
                        lSIFixture.Family.Description,
                        lSIFixture.Size.Description,
                        lSIFixture.Wattage.Code,
                        colorTemperatureDescription);
            }
            // The result is plain text; nothing here adds localization beyond the suffix and
            // separator chosen above.
            return description;
        }

        /// <summary>
        /// Get Price for Led Fixture
        /// </summary>
        /// <param name="ledFixture">The Led Fixture</param>
        /// <returns>Price</returns>
        private static double GetPriceForLedFixture(LedFixture ledFixture)
        {
            // List price is looked up by manufacturer model in the currency returned by
            // DomainUtilityFunctions.GetCurrencyType, using the fixture's own model info for the
            // catalog lookup.
            var price = CatalogInfo.GetListPrice(ledFixture.ManufacturerModel,
                DomainUtilityFunctions.GetCurrencyType(), ledFixture.LedFixtureInfo.ModelInfo);
            // The catalog price is returned unchanged; no area multiplier or quantity is applied
            // here.
            return price;
        }

        /// <summary>
        /// To Get Description For Ecosystem Embedded Fixture
        /// </summary>
        /// <param name="ecosystemEmbeddedFixture">Ecosystem Embedded Fixture</param>
        /// <returns>Returns Description</returns>
        private static string GetDescriptionForEcosystemEmbeddedFixture(EcosystemEmbeddedFixture ecosystemEmbeddedFixture)
        {
            // Starts empty, so a fixture type outside the CR14, CR22, CR24 and CRLE cases leaves
            // the description as this initial value.
            string description = string.Empty;
            // Each numeric ID is immediately followed by a localized unit suffix read in the
            // report culture, with no separator in between.
            string lumen = string.Format("{0}{1}", ecosystemEmbeddedFixture.Wattage.ID, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EcosystemEmbeddedFixtureWattageDescription, ReportUtilities.ReportCultureInfo));
            // Color temperature uses its Code as-is, unlike the other parts, which get localized
            // descriptions or suffixes.
            string colorTemperature = ecosystemEmbeddedFixture.ColorTemperature.Code;
            // Built the same way as the line two above: an ID followed by a localized suffix in
            // the report culture.
            string wattage = string.Format("{0}{1}", ecosystemEmbeddedFixture.LumenOutput.ID, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EcosystemEmbeddedFixtureLumenDescription, ReportUtilities.ReportCultureInfo));
            // Only these three fixture types use the first description template; CRLE uses the
            // second, and all other types fall through.
            if (ecosystemEmbeddedFixture.FixtureType == FixtureType.CR14 || ecosystemEmbeddedFixture.FixtureType == FixtureType.CR22 || ecosystemEmbeddedFixture.FixtureType == FixtureType.CR24)
            {
                // ReplaceTokens fills the localized template with nine values in a fixed order:
                // family, the two ID-and-suffix strings, color temperature, mounting type, fixture
                // type, size, default controls and notes. The template's tokens must match that
                // order.
                description = BelridorI18NReader.GetReader().ReplaceTokens(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EcosystemEmbeddedFixtureDescription1, ReportUtilities.ReportCultureInfo), ecosystemEmbeddedFixture.Family.GetDescription(ReportUtilities.ReportCultureInfo), lumen, wattage, colorTemperature, ecosystemEmbeddedFixture.MountingType.GetDescription(ReportUtilities.ReportCultureInfo), ecosystemEmbeddedFixture.FixtureType.GetDescription(ReportUtilities.ReportCultureInfo), ecosystemEmbeddedFixture.Size.GetDescription(ReportUtilities.ReportCultureInfo), ecosystemEmbeddedFixture.DefaultControls.GetDescription(ReportUtilities.ReportCultureInfo), ecosystemEmbeddedFixture.Notes);
            }
            else if (ecosystemEmbeddedFixture.FixtureType == FixtureType.CRLE)
            {
                // Passes the same nine values in the same order as the branch above; only the
                // template key differs.
                description = BelridorI18NReader.GetReader().ReplaceTokens(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EcosystemEmbeddedFixtureDescription2, ReportUtilities.ReportCultureInfo), ecosystemEmbeddedFixture.Family.GetDescription(ReportUtilities.ReportCultureInfo), lumen, wattage, colorTemperature, ecosystemEmbeddedFixture.MountingType.GetDescription(ReportUtilities.ReportCultureInfo), ecosystemEmbeddedFixture.FixtureType.GetDescription(ReportUtilities.ReportCultureInfo), ecosystemEmbeddedFixture.Size.GetDescription(ReportUtilities.ReportCultureInfo), ecosystemEmbeddedFixture.DefaultControls.GetDescription(ReportUtilities.ReportCultureInfo), ecosystemEmbeddedFixture.Notes);
            }
            // Returns whatever one of the two template branches produced, or the initial value for
            // any other fixture type.
            return description;
        }

        /// <summary>
        /// Get Description For Belridor Fixture
        /// </summary>
        /// <param name="belridorFixture">Belridor Fixture</param>
        /// <returns>Returns Description of Belridor Fixture</returns>
        private static string GetDescriptionForBelridorFixture(BelridorFixture belridorFixture)
        {
            // By default the description is the model info's own description in the report
            // culture.
            string description = belridorFixture.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);
            // Both conditions must hold: an indirect wash fixture in any other size keeps the
            // model description.
            if (belridorFixture.FixtureType == FixtureType.IndirectWash &&
                belridorFixture.Size ==  FixtureSize.TwoXTwoFeet)
            {
                // For a two-by-two-foot indirect wash fixture, the model description is fully
                // replaced by a fixed localized string and not appended to.
                description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Num4NarrowBezel, ReportUtilities.ReportCultureInfo); 
            }
            // Returns either the model description or the fixed override from the branch above.
            return description;
        }

        /// <summary>
        /// Determines the item group depending on the report grouping configuration.
        /// </summary>
        /// <param name="groupByOption">A flag to determine if we should group by Area.</param>
        /// <param name="projectReportItemGroup">The Project report item group for a given Area, city or project.</param>
        /// <param name="projectReportItemGroupAll">The Project report item group for a given IGT.</param>
        /// <param name="belridorModelNumberBaseOfEnclosure">The Enclosure's Belridor ModelNumberBase.</param>
        /// <param name="description">The Enclosure's description.</param>
        /// <param name="enclosure">The Enclosure.</param>
        /// <param name="reportControlCategoryTypeOption">The control category of the report item.</param>
        private static void AddItemGroupInBOMReport(ReportGroupBy groupByOption, ProjectReportItemGroup projectReportItemGroup,
            ProjectReportItemGroup projectReportItemGroupAll, string belridorModelNumberBaseOfEnclosure, string description,
            Enclosure enclosure, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            // When grouped by area, the item goes to the project-wide group so these items appear
            // once for the whole project; otherwise it goes to the group that was passed in for
            // the current scope.
            if (groupByOption.IsGroupByArea())
            {
                // The quantity multiplier comes from casting the enclosure's parent to Area, so
                // the enclosure must sit directly under an Area or the cast throws. Items added
                // here are never flagged as auto-added with an enclosure.
                projectReportItemGroupAll.AddReportItem(ReportItemType.All, belridorModelNumberBaseOfEnclosure,
                    description, enclosure.ModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, reportControlCategoryTypeOption, ((Area)enclosure.BelridorParent).MultiplierCount, false);
            }
            else
            {
                // Same arguments as the branch above; only the target group differs.
                projectReportItemGroup.AddReportItem(ReportItemType.All, belridorModelNumberBaseOfEnclosure,
                    description, enclosure.ModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, reportControlCategoryTypeOption, ((Area)enclosure.BelridorParent).MultiplierCount, false);
            }
        }

        /// <summary>
        /// Adds the hardware to the report group
        /// </summary>
        /// <param name="area">The area being added.</param>
        /// <param name="projectReportItemGroup">The Project report item group for a given Area, city or project.</param>
        /// <param name="packageCalculator">The model package type.</param>
        private void GetEnclosures(Area area, ProjectReportItemGroup projectReportItemGroup, ProjectReportItemGroup projectReportItemGroupAll, IPackageCalculator packageCalculator)
        {
            // Every enclosure in the area is visited; each one may add several report items, and
            // all of them are multiplied by area.MultiplierCount.
            foreach (var enclosure in area.GetEnclosures())
            {
                // Enclosures whose control category is not selected for this report are skipped
                // entirely, including the rails, kits, plates and power supplies added at the end
                // of the loop body.
                if (ReportUtilities.IsEnclosureValidForBOM(enclosure, selectedReportControlCategoryTypeOption, controlCategoryToFamilyType))
                {
                    // Reads the first family category entry, so the model info must have at least
                    // one. Load adapters pass only when the LoadAdapter category is part of the
                    // selected mapping.
                    if ((enclosure.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType != FamilyCategoryType.LoadAdapter || controlCategoryToFamilyType.ContainsKey(ReportControlCategoryTypeOptions.LoadAdapter)))
                    {
                        // Calculated ballast interfaces, enclosures with no type, shade groups,
                        // mounting plates and third-party devices skip the main item block;
                        // third-party devices are handled by the else-if below.
                        if (!enclosure.IsCalculatedBallastInterface && enclosure.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.None &&
                            !enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsShadeGroup() && enclosure.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.MountingPlate &&
                            enclosure.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.ThirdPartyDevice)
                        {
                            // Model base number for the enclosure
                            string enclosureModelBase = ReportUtilities.GetBOMModelNumberOfEnclosure(enclosure);

                            // Only when the package calculator does not take the enclosure is it
                            // listed as its own item. A true return skips all of the item branches
                            // inside, but the rail, terminal kit, blanking plate and power supply
                            // steps after the block still run.
                            if (!packageCalculator.AddToPackageCalculator(enclosure.ModelInfo, enclosure.ColorInfo, addedQuantumSelectPackageType))
                            {
                                // The description is built once and reused by every branch below
                                // that takes one.
                                string enclosurDescription = GetEnclosureDescription(enclosure);

                                // report control panel (QSPanel,QSPanelHybrid,QSWebXPanel,QSDinRailPanel,RadioHandsetOhne,MediaHub,OblaniaHarmony_H5,OblaniaMainDisplay,OblaniaHallwayDisplay,OblaniaVenueDisplay,OblaniaMeetingRDisplay etc.) along with other hardware using Physical Model Object and ModelCategory corresponding to Control(1)
                                if (enclosure.PowerPanelModelSolution != null)
                                {
                                    // This is a separate if and not part of the chain below, so
                                    // the chain still runs for the same enclosure; the chain's
                                    // last branch only applies when the solution is null.
                                    projectReportItemGroup.AddReportItem(ReportItemType.All, enclosureModelBase, enclosurDescription, enclosure.ModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, enclosure.PowerPanelModelSolution, GetControlCategory(enclosure.ModelInfo), area.MultiplierCount);
                                }
                                // Time clock is not connected to anything and it is calculated directly
                                if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.TimeClock)
                                {
                                    // Time clocks are always filed under Miscellaneous, whatever
                                    // their model's control category.
                                    projectReportItemGroup.AddReportItem(ReportItemType.All, enclosureModelBase, enclosurDescription, enclosure.ModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Miscellaneous, area.MultiplierCount, false);
                                }
                                // A single light engine is connected to only one driver and it is calculated directly.              
                                else if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.LightingDeviceInterface)
                                {
                                    // This overload also passes the enclosure's color info, and
                                    // the category is fixed to Interfaces.
                                    projectReportItemGroup.AddReportItem(ReportItemType.All, enclosureModelBase, enclosurDescription, enclosure.ModelInfo, enclosure.ColorInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Interfaces, area.MultiplierCount);
                                }
                                else if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.BulkLoadedInterface)
                                {
                                    // Bulk loaded interfaces use the Plug category and follow the
                                    // group-by-area routing, so with area grouping they land in
                                    // the project-wide group.
                                    AddItemGroupInBOMReport(groupByOption, projectReportItemGroup, projectReportItemGroupAll, enclosureModelBase,
                                                            enclosurDescription, enclosure, ReportControlCategoryTypeOptions.Plug);
                                }
                                // Control panels and Black Box Hardware using Physical Model Object
                                else if (enclosure.PowerPanelModelSolution == null)
                                {
                                    // Physical model families are added directly with their mapped
                                    // control category and no auto-added flag.
                                    if (enclosure.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.PhysicalModel)
                                    {
                                        // Reached only when there is no power panel solution and
                                        // the enclosure is not a time clock, lighting device
                                        // interface or bulk loaded interface.
                                        projectReportItemGroup.AddReportItem(ReportItemType.All, enclosureModelBase, enclosurDescription, enclosure.ModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, GetControlCategory(enclosure.ModelInfo), area.MultiplierCount, false);

                                    }
                                    else
                                    {
                                        // Devices which are not connected to anything in Base Model mode. Available Options report needs to be shown
                                        if (ReportUtilities.AvailableOptionsNeedToBeShown(enclosure.ModelInfo))
                                        {
                                            // The available options list is copied with ToList
                                            // before iteration, and each option becomes its own
                                            // report item in place of the enclosure.
                                            enclosure.ModelInfo.AllAvailableOptionalModelInfoList.ToList().ForEach(availableOption =>
                                            {
                                                // Each option id is resolved to its model info
                                                // through the controller before it is reported.
                                                var modelInfo = ModelInfoController.GetController().GetModelInfo(availableOption.AvailableOptionalModelInfoId);
                                                
                                                // The option's category comes from its own model
                                                // info, not from the enclosure.
                                                projectReportItemGroup.AddReportItem(ReportItemType.All, modelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), modelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID,
                                                    GetControlCategory(modelInfo), area.MultiplierCount);
                                            });
                                        }
                                        else if (enclosure.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.LoadAdapter)
                                        {
                                            // Load adapters reach here only after the category
                                            // check at the top of the loop has allowed them.
                                            projectReportItemGroup.AddReportItem(ReportItemType.All, enclosureModelBase, enclosurDescription, enclosure.ModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, GetControlCategory(enclosure.ModelInfo), area.MultiplierCount, false);
                                        }
                                        else if (enclosure.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.FlexConnectors)
                                        {
                                            // Flex connectors are always filed under Inventory.
                                            projectReportItemGroup.AddReportItem(ReportItemType.All, enclosureModelBase, enclosurDescription, enclosure.ModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Inventory, area.MultiplierCount, false);
                                        }
                                        // Add all the server ModelInfo to the report.
                                        else if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsServerOrPc())
                                        {
                                            // Servers and PCs use the group-by-area routing, so
                                            // with area grouping they are listed once for the
                                            // whole project.
                                            AddItemGroupInBOMReport(groupByOption, projectReportItemGroup, projectReportItemGroupAll, enclosureModelBase,
                                                        enclosurDescription, enclosure, GetControlCategory(enclosure.ModelInfo));
                                        }
                                        // DinRail Control QSDin, SL1, SCbus
                                        else if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
                                        {
                                            // DIN rail panels pass their panel solution and a flag
                                            // from DomainObjectUtilities.IsControlDinRailPanel to
                                            // this overload.
                                            projectReportItemGroup.AddReportItem(ReportItemType.All, enclosureModelBase, enclosurDescription, enclosure.ModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID,
                                                enclosure.QSPanelSolution, DomainObjectUtilities.IsControlDinRailPanel(enclosure), GetControlCategory(enclosure.ModelInfo), area.MultiplierCount);
                                        }
                                        else
                                        {
                                            // Assigned on every path below before use: from the
                                            // auto-added rules, None, or the model's own category.
                                            ReportControlCategoryTypeOptions control;
                                            // Becomes true only for auto-added devices whose
                                            // category resolves to Load; it feeds the auto-added
                                            // flag on the item.
                                            bool controlAutoAdded = false;

                                            // Devices added automatically with a load use separate
                                            // category rules from devices the user placed.
                                            if (enclosure.IsAutoAddedWithLoad)
                                            {
                                                // An auto-added device that is not visible in the
                                                // report gets None, which hides it unless the
                                                // product-type check below lets it through.
                                                if (ReportUtilities.IsFixtureControllerVisibleInReport(enclosure.ModelInfo))
                                                {
                                                    // Example: an auto-added device whose category
                                                    // resolves to Load sets controlAutoAdded to true;
                                                    // any other resolved category leaves it false.
                                                    control = ReportUtilities.GetControlCategoryForAutoAddedDevice(enclosure.ModelInfo);
                                                    // This compares the category just resolved; it does
                                                    // not reread the enclosure.
                                                    controlAutoAdded = control == ReportControlCategoryTypeOptions.Load;
                                                }
                                                else
                                                {
                                                    // None means the device is not listed unless the
                                                    // product type is Quantum Resi or RadioRa3.
                                                    control = ReportControlCategoryTypeOptions.None;
                                                }
                                            }
                                            else
                                            {
                                                // Devices that were not auto-added always use their
                                                // model's mapped category.
                                                control = GetControlCategory(enclosure.ModelInfo);
                                            }

                                            // For Quantum Resi or RadioRa3 products the item is
                                            // added even when the category is None; for other
                                            // products a None category drops it.
                                            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() || (control != ReportControlCategoryTypeOptions.None))
                                            {
                                                // The item is flagged as auto-added only when both
                                                // the enclosure is auto-added and its category
                                                // resolved to Load.
                                                projectReportItemGroup.AddReportItem(ReportItemType.All, enclosureModelBase, enclosurDescription, enclosure.ModelInfo, enclosure.ColorInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, control, area.MultiplierCount, enclosure.IsAutoAddedWithLoad && controlAutoAdded);
                                            }
                                        }
                                        // This runs after the whole if/else-if chain, so an
                                        // enclosure matching an earlier branch can still add its
                                        // available options here too.
                                        if (enclosure.HasJanusProcDisconnectedFromEthernet)
                                        {
                                            // Unlike the loop above, this iterates the list
                                            // directly without copying it first.
                                            enclosure.ModelInfo.AllAvailableOptionalModelInfoList.ForEach(availableOption =>
                                            {
                                                // Each option id is resolved through the controller,
                                                // the same way as in the available-options branch.
                                                var modelInfo = ModelInfoController.GetController().GetModelInfo(availableOption.AvailableOptionalModelInfoId);
                                                // The option's own model number base, model info and
                                                // category are used; the enclosure's description is
                                                // not.
                                                projectReportItemGroup.AddReportItem(ReportItemType.All, modelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), modelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, GetControlCategory(modelInfo), area.MultiplierCount);
                                            });
                                        }
                                        // get associated line items
                                        foreach (ulong lineItemModelInfoId in enclosure.ModelInfo.AssociatedLineItems)
                                        {
                                            // Associated line item ids are stored as ulong but
                                            // fetched as uint, so only the low 32 bits of each id
                                            // are used.
                                            ModelInfo modelInfo = ModelInfo.Fetch((uint)lineItemModelInfoId);
                                            // Every line item gets a category from one of the two
                                            // rules below.
                                            ReportControlCategoryTypeOptions controlCategory;
                                            // Line items of an auto-added enclosure are always
                                            // filed under Load, whatever their own model says.
                                            if (enclosure.IsAutoAddedWithLoad)
                                            {
                                                // The line item is also flagged as auto-added
                                                // through the last argument of the add call below.
                                                controlCategory = ReportControlCategoryTypeOptions.Load;
                                            }
                                            else
                                            {
                                                // A CCOSTransform line item takes its category from
                                                // the enclosure it belongs to; any other line item
                                                // uses its own model's category.
                                                controlCategory = (modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.CCOSTransform)
                                                ? GetControlCategory(enclosure.ModelInfo) : GetControlCategory(modelInfo);
                                            }
                                            // The line item's own model number base and
                                            // description are used, multiplied by the area count
                                            // and flagged as auto-added exactly when the enclosure
                                            // is.
                                            projectReportItemGroup.AddReportItem(ReportItemType.All, modelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), modelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), modelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, controlCategory, area.MultiplierCount, enclosure.IsAutoAddedWithLoad);
                                        }
                                    }
                                }
                            }
                        }
                        // Add Palladiom ModelInfo if it exists
                        else if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ThirdPartyDevice)
                        {
                            // Only the first device of the enclosure is examined; the as-cast
                            // yields null when that device is not a ThirdPartyDevice.
                            var thirdPartyDevice = enclosure.ObservableEnclosureDevices[0] as ThirdPartyDevice;
                            // A null id means there is no matching HVAC model, and nothing is
                            // added for this enclosure in this branch, including its accessories.
                            var palladiomModelInfoId = ReportUtilities.GetThirdPartyHVACDeviceModelInfoId(thirdPartyDevice);
                            // The nullable id is unwrapped with a uint cast only after this check.
                            if (palladiomModelInfoId != null)
                            {
                                // The id is resolved to model info through the controller for use
                                // in either branch below.
                                var palladiomModelInfo = ModelInfoController.GetController().GetModelInfo((uint)palladiomModelInfoId);
                                // Any one of three conditions selects the full model number and
                                // description path: a 230-volt thermostat model, an associated
                                // thermostat on the device, or the PalladiomAlpha manufacturer
                                // type.
                                if (enclosure.ModelInfo.IsTwoThirtyVoltsThermostat || thirdPartyDevice.AssociatedPalladiomThermostat != null || thirdPartyDevice.ManufacturerType == ThirdPartyHVACControllerManufacturerType.PalladiomAlpha)
                                {
                                    // add thirdparty hvac with full lutronmodelnumber, full description and thirdparty control category
                                    projectReportItemGroup.AddReportItem(ReportItemType.All, ReportUtilities.GetThirdPartyHVACFullModelNumber(thirdPartyDevice),
                                    ReportUtilities.GetThirdPartyHVACModelInfoDescription(thirdPartyDevice), palladiomModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.ThirdParty, area.MultiplierCount, false);
                                }
                                else
                                {
                                    // Otherwise the model's own full number and description are
                                    // used, and the item is filed as Interfaces instead of
                                    // ThirdParty.
                                    projectReportItemGroup.AddReportItem(ReportItemType.All, palladiomModelInfo.GetFullBelridorModelNumber(), palladiomModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), palladiomModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Interfaces, area.MultiplierCount, false);
                                }
                                // add accessories
                                foreach (ModelInfo modelInfo in ReportUtilities.GetAccessoriesOfThirdPartyDevice(thirdPartyDevice))
                                {
                                    // Accessories use the Area found two parents above the device
                                    // (device, then enclosure, then area) and are always filed
                                    // under Miscellaneous.
                                    projectReportItemGroup.AddReportItem(ReportItemType.All, modelInfo.BelridorModelNumberBase, modelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.Miscellaneous, ((Area)thirdPartyDevice.BelridorParent.BelridorParent).MultiplierCount);
                                }
                            }
                        }
                        // we need to add tvm kit devices as available options of the TVMKit enclosure
                        if (enclosure.GetEnclosureDevices().Any(device => device.IsTVMKit))
                        {
                            // Runs for any enclosure that passed the filters, even one handled by
                            // the package calculator or the third-party branch.
                            GetAllTVMInterfaces(projectReportItemGroup, enclosure);
                        }
                        // Checks for number of Rails, and adds it to report with a multiplier else quantity
                        AddRailMountingToReport(projectReportItemGroup, enclosure);
                        // Checks for a terminal kit in the enclosure and if present, adds an entry in the report
                        AddTerminalKitToReport(projectReportItemGroup, enclosure);
                        // Calculates the number of Blanking plates needed and adds it to the report
                        AddBlankingPlateToReport(projectReportItemGroup, enclosure, packageCalculator);

                        // Only SimpleSea enclosures add their available options at this stage.
                        if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.SimpleSea)
                        {
                            // These options are added in addition to any items the main branches
                            // produced for the same enclosure.
                            AddAvailableOptionsToReport(enclosure, projectReportItemGroup);
                        }

                        // Adds one extra TemplateCase item when the enclosure carries ELCD model
                        // info; when it is null, nothing is added.
                        if (enclosure.ELCDModelInfo != null)
                        {
                            // The item takes its model number base from the ELCD model info, not
                            // from the enclosure.
                            projectReportItemGroup.AddReportItem(ReportItemType.All, enclosure.ELCDModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo), enclosure.ELCDModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, ReportControlCategoryTypeOptions.TemplateCase, area.MultiplierCount);
                        }

                        // Checks for Power supply module and adds it to report
                        AddPowerSupplyModuleToReport(projectReportItemGroup, enclosure);
                    }
                }
            }
        }

        /// <summary>
        /// To Get Enclosure Description
        /// </summary>
        /// <param name="enclosure">Enclosure</param>
        /// <returns>Enclosure Description</returns>
        private string GetEnclosureDescription(Enclosure enclosure)
        {
            // Exactly one branch below assigns this, after which the switch-position-label prefix
            // may still be added.
            string enclosurDescription;
            // HardwareModelSolution to be used for Janus devices and Quantum Source units
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.JanusViewStation ||
                enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.JanusProcService ||
                enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QuantumSourceUnit)
            {
                // These three enclosure types take their text from the hardware solution and skip
                // all other rules.
                enclosurDescription = enclosure.HardwareModelSolution.GetReportDescription();
            }
            else if (enclosure.PowerPanelModelSolution != null)
            {
                // Panels with a power panel solution build their text from the enclosure type in
                // the report culture.
                enclosurDescription = enclosure.GetPowerPanelDescription(enclosure.ModelInfo.EnclosureInfo.EnclosureType, ReportUtilities.ReportCultureInfo);
                // Comments from the Power Panel Solution is added to the Power Panel description,
                // if Comments exists
                if (!string.IsNullOrEmpty(enclosure.PowerPanelModelSolution.Comments))
                {
                    // Comments are separated from the panel text by one blank line, so "Panel
                    // text" with comment "Note" gives "Panel text", an empty line, then "Note".
                    enclosurDescription = enclosurDescription + Environment.NewLine + Environment.NewLine + enclosure.PowerPanelModelSolution.Comments;
                }
                // The disclaimer is added after the comments, so it follows them in the final
                // text.
                if (enclosure.IsGenericPanel)
                {
                    // Adding the disclaimer on panels like -
                    // QS96v2Panel,QS48ViewStationPanel, GrafikEyeQSIL,GrafikEyeQSILWithBaronhaard,GrafikEyeQSL,GrafikRoomController,GrafikHallwayController,
                    // QSComplexPanel,QSPanel,QSPanelHybrid,QSWebXPanel,QSDinRailPanel
                    enclosurDescription = ReportUtilities.AddDisclaimerToDescription(enclosurDescription);
                }
            }
            else if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.UniqueDevice)
            {
                // Unique devices describe their associated template, not the enclosure's model
                // info.
                enclosurDescription = FullBelridorModelNumber.GetFullBelridorDescription(enclosure.AssociatedTemplate);
            }
            else
            {
                // EnclosureDeviceInfo is checked for null before its type is read; only the two
                // listed device types get the thermostat disclaimer.
                if (enclosure.ModelInfo.EnclosureDeviceInfo != null &&
                    (enclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PalladiomHVACReheat ||
                     enclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PalladiomBehttem23VThermostat))
                {
                    // The model description in the report culture is passed together with a
                    // localized disclaimer string to AddDisclaimerToDescription.
                    enclosurDescription = ReportUtilities.AddDisclaimerToDescription(enclosure.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo),
                        VisualIdManager.GetManager().GetString(I18NStringKey.PalladiomThermostatDisclaimerText, ReportUtilities.ReportCultureInfo));
                }
                // If the Disclaimer for Oblania X96 Controller is required, add it to the description
                else if (enclosure.ModelInfo.IsKitKatPowerSupply() && ShowDisclaimerForOblaniaX96Controller)
                {
                    // Applies only when the model is this power supply type and the
                    // ShowDisclaimerForOblaniaX96Controller property is true; otherwise a matching
                    // model falls through to the checks below.
                    enclosurDescription = ReportUtilities.AddDisclaimerToDescription(enclosure.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo),
                       VisualIdManager.GetManager().GetString(I18NStringKey.DisclaimerAtTheEndofTheOblaniaX96ModelDescription, ReportUtilities.ReportCultureInfo));
                }
                else if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
                {
                    // Get the description of QS core and adjust it within the width of DIN rail panel
                    enclosurDescription = FullBelridorModelNumber.GetFullBelridorDescription(enclosure);
                }
                // discreet BOM item
                else
                {
                    // Any enclosure not matched above gets its plain model description.
                    enclosurDescription = ReportUtilities.GetModelDescription(enclosure.ModelInfo);
                }
            }

            // Applies after every branch above: switch position labels with color info get the
            // color description in front, for example "White" and "Label" become "White Label".
            if (enclosure.ModelInfo.TemplateType == TemplateType.SwitchPositionLabel && enclosure.ColorInfo != null)
            {
                // A single space separates the color description from the rest of the text.
                enclosurDescription = enclosure.ColorInfo.Description + " " + enclosurDescription;
            }

            // The description is returned without any quantity or price information.
            return enclosurDescription;
        }

        /// <summary>
        /// To Add Power Supply Module To Report
        /// </summary>
        /// <param name="projectReportItemGroup">Project Report Item group</param>
        /// <param name="enclosure">Enclosure</param>
        private static void AddPowerSupplyModuleToReport(ProjectReportItemGroup projectReportItemGroup, Enclosure enclosure)
        {
            (ModelInfo psModuleModelInfo, uint psModuleCount) = ReportUtilities.GetPowerSupplyModuleCount(enclosure);
            // Nothing is added when no power supply module model is found, whatever count comes
            // back.
            if (psModuleModelInfo != null)
            {
                // A zero count is also skipped, so a report line always has a positive module
                // quantity.
                if (psModuleCount > 0)
                {
                    // The module count is passed as an explicit quantity, and the area multiplier
                    // comes from casting the enclosure's parent to Area, so the enclosure must sit
                    // directly under an Area.
                    projectReportItemGroup.AddReportItem(ReportItemType.All, psModuleModelInfo.GetModelInfoBelridorModelNumberBase(ReportUtilities.ReportCultureInfo),
                    psModuleModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo), psModuleModelInfo, (I18NStringKey)nullTotalStringID, (I18NStringKey)nullTotalCostStringID, psModuleCount, ReportControlCategoryTypeOptions.PowerElectricalSupply, ((Area)enclosure.BelridorParent).MultiplierCount);
                }
            }
        }
        #endregion
    }
}
