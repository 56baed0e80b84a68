/*
 * Builds the rows of the panel schedule report. Execute creates an empty table, and FillData walks
 * the areas in path order to collect report panels and non-smart ESN modules. Each panel type has
 * its own fill method that writes one row per output or digital link. The fill methods share a set
 * of helpers that add the load, header, feed, link address, phase, voltage and max-load text to
 * each row. Phases are assigned by carrying the previous row's phase (or a running counter) from
 * one output to the next, so the order in which rows are built decides which phase each output
 * gets.
 */
namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports {
    using Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports;
    using static Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports.ReportDataSet;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Provides output to panel schedule report
    /// </summary>
    class PanelScheduleReport : DomainObjectReportBase {

        #region Private Members

        /// <summary>
        /// Backslash that LinkAddress places between the processor enclosure path, the link label
        /// and the address on the link.
        /// </summary>
        private static string RegularPathSeperator = @"\";
        /// <summary>
        /// The three amp figures below are the fixed MaxLoad values that GetMaxLoadForCCPPanel
        /// prints for motor, XP and fan modules. They are kept as strings so they can be joined
        /// directly with the localized space and amp text.
        /// </summary>
        private static string MotorModuleMaxLoadValue = "16";
        private static string XPModuleMaxLoadValue = "64";
        private static string FanModuleMaxLoadValue = "8";
        /// <summary>
        /// Placeholder written into columns that have nothing to show, such as the fields of an
        /// unassigned output or a CCO load's voltage. FillDataForESNs and FillDataForDinRailPanels
        /// also treat an Interface equal to it as having no interface.
        /// </summary>
        private static string EmptyColumnValue = "-";
        /// <summary>
        /// Separator that GetVoltageStringWithAlternateWiringVoltage uses to join the voltage parts
        /// of a panel and to find where the alternate wiring voltage is inserted.
        /// </summary>
        private static string VoltageSeperator = "/";

        #endregion

        #region Protected Members

        /// <summary>
        /// Data table to hold panel schedule report data
        /// </summary>
        private ReportDataSet.PanelScheduleReportDataTable PanelScheduleReportTable;

        #endregion

        #region Private Methods

        /// <summary>
        /// All data for the report is filled here.
        /// </summary>

        private void FillData() {
            // Areas are sorted by their ReportName path, so panels appear in area path order and,
            // within an area, in the name order given by AlphaNumericStringComparer.
            List<Area> allAreas = RootArea.GetAllTemplatesAndNonTemplatedAreas();
            IList<Enclosure> panelList = new List<Enclosure>();
            List<EnclosureDevice> nonSmartESNList = new List<EnclosureDevice>();
            allAreas.Sort((areaX, areaY) => AreaFullPathComparer.ComparePath(areaX.ReportName, areaY.ReportName));

            foreach (Area area in allAreas) {
                foreach (Enclosure enclosure in area.GetEnclosures().OrderBy(enclosure => enclosure.Name, new AlphaNumericStringComparer(true))) {
                    // An enclosure that passes IsValidPanelForReport is reported as a whole panel.
                    // Otherwise only its non-smart ESN devices are kept, and each is reported as
                    // its own module. An enclosure that is neither adds no rows.
                    if (ReportUtilities.IsValidPanelForReport(enclosure) == true) {
                        panelList.Add(enclosure);
                    }
                    else if (enclosure.HasNonSmartESN == true) {
                        nonSmartESNList.AddRange(enclosure.GetEnclosureDevices().Where(ed => ed.EnclosureDeviceType.IsNonSmartESN()).OrderBy(ed => ed.Name, new AlphaNumericStringComparer(true)));
                    }
                }
            }

            // Every panel is written before any ESN module, so ESN rows always follow all panel
            // rows, even panel rows from later areas. The enclosure type picks the fill method:
            // DIN-rail panels, QSPanelLegacy panels, and everything else.
            foreach (Enclosure enclosure in panelList) {
                if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel()) {
                    FillDataForDinRailPanels(enclosure);
                }
                else if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QSPanelLegacy) {
                    FillDataForObsoletePanels(enclosure);
                }
                else {
                    FillDataForPanels(enclosure);
                }
            }

            foreach (EnclosureDevice nonSmartESN in nonSmartESNList) {
                FillDataForESNs(nonSmartESN);
            }
        }

        /// <summary>
        /// Writes one row per output of a legacy panel, walking its modules by ascending Position.
        /// Unlike FillDataForPanels, it leaves the phase, panel voltage, breaker size and AIC
        /// columns unset.
        /// </summary>
        private void FillDataForObsoletePanels(Enclosure enclosure) {
            ReadOnlyCollection<EnclosureDevice> enclosureDeviceList = enclosure.GetEnclosureDevices().OrderBy(device => device.Position).ToList().AsReadOnly();
            // The emergency flag is computed once for the whole panel and copied onto every row.
            string emergencyType = GetEmergencyType(enclosureDeviceList);

            foreach (SwitchLegController switchLegController in enclosureDeviceList.SelectMany(device => device.ChildSwitchLegControllers)) {
                // A controller's parent is its module, and the module's parent is the enclosure.
                // That enclosure is what FillDataForAssignedSwitchLeg and the header receive.
                EnclosureDevice enclosureDevice = switchLegController.BelridorParent as EnclosureDevice;
                uint modulePosition = enclosureDevice.Position;
                PanelScheduleReportRow currentRow = PanelScheduleReportTable.NewPanelScheduleReportRow();
                SetOutputAndBreakerNumber(currentRow, switchLegController);
                currentRow.ModuleNumber = modulePosition.ToString();
                currentRow.Emergency = emergencyType;
                FillDataForAssignedSwitchLeg(currentRow, switchLegController, (Enclosure)enclosureDevice.BelridorParent);
                // SetupFeedCircuit has to run after FillDataForAssignedSwitchLeg, which writes the
                // load's own feed. Otherwise the shared feed it sets would be overwritten.
                SetupFeedCircuit(currentRow, enclosureDevice, switchLegController);
                FillDataForHeader(currentRow, enclosureDevice);
                currentRow.Feeder = enclosure.Feeder.ToString();
                currentRow.EnclosureType = Convert.ToInt32(enclosure.ModelInfo.EnclosureInfo.EnclosureType).ToString();
                PanelScheduleReportTable.AddPanelScheduleReportRow(currentRow);
            }
        }

        /// <summary>
        /// Writes one row per output of a standalone non-smart ESN module. Every row gets the same
        /// max-load text, emergency flag and total device wattage.
        /// </summary>
        private void FillDataForESNs(EnclosureDevice enclosureDevice) {
            string maxLoadCircuit = Get_MaxLoadCircuitForEnclosureDevice(enclosureDevice);
            List<PanelScheduleReportRow> esnRows = new List<PanelScheduleReportRow>();
            IEnumerable<SwitchLegController> switchLegControllers = enclosureDevice.ChildSwitchLegControllers;
            // Only assigned loads count toward the total. For example, outputs with loads of 300 W
            // and 450 W plus one empty output give 750.
            uint totalWattageOfDevice = (uint)switchLegControllers.Where(swlc => swlc.AssignedSwitchLeg != null).Sum(swlc => swlc.AssignedSwitchLeg.TotalWattage);
            Enclosure enclosure = enclosureDevice.BelridorParent as Enclosure;
            // The emergency flag is derived from all devices of the parent enclosure, not only
            // from this module.
            string emergencyType = GetEmergencyType(enclosure.GetEnclosureDevices().OrderBy(device => device.Position).ToList().AsReadOnly());
            // This is the feed shared by the most loads on the module. Rows whose feed differs
            // from it are candidates for the interface flag set further down.
            string feedCircuit = GetFeedCircuitWithMaxCount(enclosureDevice);

            foreach (SwitchLegController switchLegController in switchLegControllers) {
                PanelScheduleReportRow currentRow = PanelScheduleReportTable.NewPanelScheduleReportRow();
                SetOutputAndBreakerNumber(currentRow, switchLegController);
                FillDataForAssignedSwitchLeg(currentRow, switchLegController, enclosure);
                FillDataForHeader(currentRow, enclosureDevice);
                // This line must follow FillDataForAssignedSwitchLeg, which resets
                // SameFeedRequired to False for every row.
                currentRow.SameFeedRequired = this.IsSameFeedRequired(enclosureDevice).ToString();
                SetupFeedCircuit(currentRow, enclosureDevice, switchLegController);
                currentRow._MaxLoad_Circuit = maxLoadCircuit;
                currentRow.EnclosureType = Convert.ToInt32(enclosure.ModelInfo.EnclosureInfo.EnclosureType).ToString();
                currentRow.Emergency = emergencyType;
                // The flag is True only when the module supports loads of the same voltage, the
                // row's feed differs from the majority feed, and the row has a real interface (not
                // blank and not the placeholder). For example, with feeds 1, 1, 2 and a booster on
                // the feed-2 output, only that row is True.
                currentRow.IsFeedCircuitWiredToInterface = (enclosureDevice.SupportsLoadsOfSameVoltage() && feedCircuit != currentRow.FeedCircuit && !string.IsNullOrWhiteSpace(currentRow.Interface) && currentRow.Interface != EmptyColumnValue).ToString();
                esnRows.Add(currentRow);
                PanelScheduleReportTable.AddPanelScheduleReportRow(currentRow);
            }

            // The same wattage text is stamped on every collected row. A total of zero shows the
            // localized NONE text; any other total is passed as a number into the localized
            // format.
            esnRows.ForEach(row => row.DeviceTotalWattage = totalWattageOfDevice == 0 ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NONE, ReportUtilities.ReportCultureInfo) :
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.XDotCultureIn_e_compressor_dispaly_format, ReportUtilities.ReportCultureInfo, totalWattageOfDevice.ToString()));
        }

        /// <summary>
        /// Groups the module's assigned loads by Feed and returns the key of the largest group.
        /// Loads with a null Feed form their own group and can win. Because OrderByDescending is
        /// stable, a tie goes to the feed that appears first. With no assigned loads, the result is
        /// null.
        /// </summary>
        private string GetFeedCircuitWithMaxCount(EnclosureDevice enclosureDevice) {
            string feedCircuitWithMaxCount = enclosureDevice.ObservableSwitchLegControllers
                .Where(swlc => swlc.AssignedSwitchLeg != null)
                .GroupBy(swlc => swlc.AssignedSwitchLeg.Feed)
                .OrderByDescending(group => group.Count()).FirstOrDefault()?.Key;
            return feedCircuitWithMaxCount;
        }

        /// <summary>
        /// The shared-feed rule applies only when the device demands one feed and does not support
        /// loads of the same voltage. A device with SupportsLoadsOfSameVoltage never has its row
        /// feeds overwritten by SetupFeedCircuit.
        /// </summary>
        private bool IsSameFeedRequired(EnclosureDevice enclosureDevice) {
            return enclosureDevice.SameFeedRequired && !enclosureDevice.SupportsLoadsOfSameVoltage();
        }

        /// <summary>
        /// When the shared-feed rule applies, every non-CCO row of the device shows the feed of the
        /// first controller whose load has feed rules applicable and a non-empty feed. For example,
        /// loads with feeds "", "2" and "4" all show "2". If no load qualifies, the row keeps the
        /// feed it already had.
        /// </summary>
        private void SetupFeedCircuit(PanelScheduleReportRow panelScheduleReportRow, EnclosureDevice enclosureDevice, SwitchLegController switchLegController) {
            if (this.IsSameFeedRequired(enclosureDevice) && !switchLegController.IsCCOSwitchLegController) {
                SwitchLegController firstSwitchLegWithValidFeedCircuit = enclosureDevice.ChildSwitchLegControllers.FirstOrDefault(swlc => swlc.AssignedSwitchLeg != null && swlc.AssignedSwitchLeg.AreFeedCircuitRulesApplicable && !String.IsNullOrEmpty(swlc.AssignedSwitchLeg.Feed));
                if (firstSwitchLegWithValidFeedCircuit != null) {
                    panelScheduleReportRow.FeedCircuit = firstSwitchLegWithValidFeedCircuit.AssignedSwitchLeg.Feed;
                }
            }
        }

        /// <summary>
        /// Writes one row per output of a regular power panel (GP, XP, LP dimming or generic). It
        /// computes the panel-wide values once, then walks the controllers of the modules in
        /// ascending Position, carrying the last used phase from row to row.
        /// </summary>
        private void FillDataForPanels(Enclosure enclosure) {
            ReadOnlyCollection<EnclosureDevice> enclosureDeviceList = enclosure.GetEnclosureDevices().OrderBy(device => device.Position).ToList().AsReadOnly();
            // The seed is chosen so that the first step of the phase cycle lands on the first
            // phase. One-phase three-wire starts at PhaseB so the first toggle gives PhaseA;
            // three-phase four-wire starts at L1 so the first step gives A. Other feed types start
            // empty.
            string lastUsedPhase = GetLastUsedPhaseForFirstTime(enclosure.PowerPanelModelSolution.PowerPanelFeedType);
            // XP modules are counted only on LP dimming panels. Any nonzero count switches the
            // phase rule to GetPhaseColumnForCCPWithCircuitBreaker.
            uint numberOfXPSwitchings = GetNumberOfXPSwitchings(enclosure.IsLPDimmingPanel, enclosureDeviceList);
            bool isXPSwitching = numberOfXPSwitchings != 0;
            string emergencyType = GetEmergencyType(enclosureDeviceList);

            // These are the panel's voltages, kept only if they are the project's most common or
            // alternate voltage. Both the voltage string and the minimum AIC value are built from
            // this list.
            List<int> supportedVoltages = GetListOfSupportedVoltages(enclosure);
            string voltageString = GetVoltageString(supportedVoltages, enclosure);
            string maxLoadCircuit = string.Empty;

            // Generic panels leave the _MaxLoad_Circuit column empty.
            if (!enclosure.IsGenericPanel) {
                maxLoadCircuit = Get_MaxLoadCircuitForPanels(enclosure);
            }

            string minAICValue = GetMinAICValue(enclosure.IsLPDimmingPanel, supportedVoltages);

            IEnumerable<SwitchLegController> switchLegControllers = enclosureDeviceList.SelectMany(device => device.ChildSwitchLegControllers);

            // An XP panel whose model supports exactly 42 loads reports at most its first 42
            // outputs, in module order.
            if (enclosure.IsXPPanel && enclosure.PowerPanelModelSolution.MaximumLoadsSupported == 42) {
                switchLegControllers = switchLegControllers.Take(42);
            }

            // A generic panel with more controllers than its MaximumLoadsSupported is cut down to
            // that many rows.
            if (enclosure.IsGenericPanel && switchLegControllers.Count() > enclosure.PowerPanelModelSolution.MaximumLoadsSupported) {
                switchLegControllers = switchLegControllers.Take(enclosure.PowerPanelModelSolution.MaximumLoadsSupported);
            }

            foreach (SwitchLegController switchLegController in switchLegControllers) {
                EnclosureDevice enclosureDevice = switchLegController.BelridorParent as EnclosureDevice;
                uint modulePosition = enclosureDevice.Position;
                PanelScheduleReportRow currentRow = PanelScheduleReportTable.NewPanelScheduleReportRow();
                SetOutputAndBreakerNumber(currentRow, switchLegController);
                currentRow.ModuleNumber = modulePosition.ToString();
                currentRow.Emergency = emergencyType;
                currentRow.HasCircuitBreaker = enclosure.PowerPanelModelSolution.HasCircuitBreaker.ToString();
                FillDataForAssignedSwitchLeg(currentRow, switchLegController, (Enclosure)enclosureDevice.BelridorParent);
                SetupFeedCircuit(currentRow, enclosureDevice, switchLegController);

                // Without XP modules, the enclosure type picks the phase rule. With XP modules,
                // the rule depends on the module type and its position relative to the XP count.
                if (!isXPSwitching) {
                    currentRow.Phase = GetPhaseColumnValueForEnclousre(enclosure, switchLegController, lastUsedPhase);
                }
                else {
                    currentRow.Phase = this.GetPhaseColumnForCCPWithCircuitBreaker(enclosure, switchLegController, enclosureDevice, numberOfXPSwitchings, lastUsedPhase);
                }

                // Each row's phase becomes the input for the next row across module boundaries.
                // Reordering the controllers therefore changes the phases of every later row.
                lastUsedPhase = currentRow.Phase;

                if (enclosure.ModelInfo.EnclosureDeviceInfo != null && enclosure.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSPanelLegacyRTCModule && enclosure.PowerPanelModelSolution.HasCircuitBreaker) {
                    currentRow.HasCircuitBreaker = bool.TrueString;
                }

                // RPMType stays blank except on LP dimming panels, where it holds the module's
                // secondary type as an integer.
                currentRow.RPMType = string.Empty;
                if (enclosure.IsLPDimmingPanel) {
                    currentRow.RPMType = Convert.ToInt32(enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType).ToString();
                }

                currentRow.ModularPanelType = Convert.ToInt32(enclosure.PowerPanelModelSolution.PanelType).ToString();
                FillDataForHeader(currentRow, enclosureDevice);
                currentRow.PanelVoltage = voltageString;

                // A generic panel fed to a breaker shows its custom breaker size; other generic
                // panels show the project location's most common breaker size. Both get the
                // localized A suffix.
                if (enclosure.IsGenericPanel) {
                    string breakerSize = enclosure.PowerPanelModelSolution.PowerPanelFeed == PowerPanelFeed.ToBreaker ? enclosure.PowerPanelModelSolution.CustomBreakerSize.ToString()
                       : Project.Fetch().SelectedLocationMostCommonBreakerSize.GetValue().ToString();
                    currentRow.BreakerSize = breakerSize + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.A, null);
                }
                else {
                    currentRow.BreakerSize = enclosure.PowerPanelModelSolution.BreakerSize.ToString() + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.A, null);
                }

                currentRow.MinSCCR = enclosure.PowerPanelModelSolution.SCCR.ToString();
                currentRow.Feed = GetFeed(enclosure);
                // MaxInput comes from FeedSize on generic panels and from InputFeed on all other
                // panels.
                currentRow.MaxInput = enclosure.IsGenericPanel ? enclosure.PowerPanelModelSolution.FeedSize.ToString() : enclosure.PowerPanelModelSolution.InputFeed.ToString();
                currentRow.PhaseDescription = Convert.ToInt32(enclosure.PowerPanelModelSolution.PowerPanelFeedType).ToString();
                currentRow.Feeder = enclosure.Feeder.ToString();

                // Generic panels print their AICRating with the kA suffix. Other panels use the
                // "6k" or "10k" value worked out once by GetMinAICValue.
                if (enclosure.IsGenericPanel) {
                    currentRow.MinAIC = enclosure.PowerPanelModelSolution.AICRating.ToString() + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.kA, null);
                }
                else {
                    currentRow.MinAIC = minAICValue;
                }

                currentRow._MaxLoad_Circuit = maxLoadCircuit;
                currentRow.EnclosureType = Convert.ToInt32(enclosure.ModelInfo.EnclosureInfo.EnclosureType).ToString();

                // MaxLoad is set only for comprehensive LP dimming panels. On every other panel
                // the column keeps its default.
                if (enclosure.IsLPDimmingPanel && enclosure.PowerPanelModelSolution.PanelType == PanelType.Comprehensive) {
                    currentRow.MaxLoad = GetMaxLoadForCCPPanel(switchLegController);
                }

                // On LP dimming panels, the last output of each module is marked True so that
                // module boundaries can be seen in the rows. Every other row is marked False.
                if (enclosure.IsLPDimmingPanel && enclosureDevice.ChildSwitchLegControllers.Last().Equals(switchLegController)) {
                    currentRow.IsDivider = bool.TrueString;
                }
                else {
                    currentRow.IsDivider = bool.FalseString;
                }

                PanelScheduleReportTable.AddPanelScheduleReportRow(currentRow);
            }
        }

        /// <summary>
        /// Writes the rows of a DIN-rail panel. Ballast-controlling modules get one row per digital
        /// link, and every module gets one row per output. Rows are gathered per module Position
        /// and added to the table only at the end.
        /// </summary>
        private void FillDataForDinRailPanels(Enclosure enclosure) {
            string panelLocation = ((Area)enclosure.BelridorParent).ReportName;
            // Only devices that count as ESN modules for the QS panel are listed, in ascending
            // Position. Indexes into this filtered list number the modules and drive the 120 V
            // phase rule.
            ReadOnlyCollection<EnclosureDevice> enclosureDeviceList = enclosure.GetEnclosureDevices().OrderBy(device => device.Position).Where(device => device.EnclosureDeviceType.IsESNModuleForQSPanel()).ToList().AsReadOnly();
            // A single running counter for the whole panel. It advances with link rows and most
            // output rows, so the phase of a module depends on every row built before it.
            int phaseNumber = 1;
            Dictionary<uint, List<PanelScheduleReportRow>> reportRowDict = new Dictionary<uint, List<PanelScheduleReportRow>>();


            foreach (EnclosureDevice enclosureDevice in enclosureDeviceList) {
                // The module label is the localized Mod text plus the module's one-based index in
                // the filtered list, not its Position. For example, the third listed module gets
                // the Mod text followed by 3.
                string moduleRef = VisualIdManager.GetManager().GetString(I18NStringKey.Mod, ReportUtilities.ReportCultureInfo) + (enclosureDeviceList.IndexOf(enclosureDevice) + 1);
                string moduleType = DomainObjectUtilities.GetQSPanelComponentName(enclosureDevice.ModelInfo, ((Enclosure)enclosureDevice.BelridorParent).QSPanelSolution);

                if (enclosureDevice.EnclosureDeviceType.IsBallastControllingDevice()) {
                    List<Link> digLinks = new List<Link>(enclosureDevice.GetDigitalLinks());
                    foreach (Link dLink in digLinks) {
                        PanelScheduleReportRow row = PanelScheduleReportTable.NewPanelScheduleReportRow();
                        this.FillDataForDinRailPanelHeader(row, enclosure);
                        row.PanelLocation = panelLocation;
                        row.ModuleNumber = moduleRef;
                        row.RPMType = Convert.ToInt32(enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType).ToString();
                        row.ModuleType = moduleType;
                        row.OutputNumber = (digLinks.IndexOf(dLink) + 1).ToString();
                        row.Area = EmptyColumnValue;
                        row.SameFeedRequired = enclosureDevice.SameFeedRequired.ToString();

                        // A link with no assigned switch legs shows the placeholder. An enclosure
                        // without a default graphical object points to the circuits sheet.
                        // Otherwise the text names the module's floor and the link's colour.
                        if (dLink.GetAssignedSwitchLegsOnLink(true).Count == 0) {
                            row.ReferenceText = EmptyColumnValue;
                        }
                        else if (enclosure.DefaultAssignedGraphicalObject == null) {
                            //Since enc is associated with multiple floors and the color indicated is not across all the floors selected
                            row.ReferenceText = VisualIdManager.GetManager().GetString(I18NStringKey.SeeCircuitsSheet, ReportUtilities.ReportCultureInfo);
                        }
                        else {
                            row.ReferenceText = VisualIdManager.GetManager().GetString(I18NStringKey.XDotXInFloorPlansView, ReportUtilities.ReportCultureInfo, new object[] { enclosureDevice.DefaultParentFloor.Name, dLink.AssociatedGraphicalLinkColorAssociation.Name });
                        }
                        row.ZoneDescription = string.Empty;
                        row.Voltage = string.Empty;
                        row.Loadtype = string.Empty;
                        row.LoadName = string.Empty;
                        row.Wattage = string.Empty;
                        row.Fixture = string.Empty;
                        row.FeedCircuit = string.Empty;
                        // Every link row takes the next phase number, so links advance the counter
                        // before the module's outputs are numbered.
                        row.Phase = GetPhaseForQSDinRail(phaseNumber++, enclosure.QSPanelSolution.FeedType);
                        row.Interface = string.Empty;
                        row.InterfaceQuantity = string.Empty;
                        // The first link of a device starts a fresh list under its Position; later
                        // links append to it.
                        if (digLinks.IndexOf(dLink) == 0) {
                            reportRowDict[enclosureDevice.Position] = new List<PanelScheduleReportRow>();
                        }
                        reportRowDict[enclosureDevice.Position].Add(row);
                    }
                }

                string feedCircuitWithMaxCount = GetFeedCircuitWithMaxCount(enclosureDevice);

                foreach (SwitchLegController switchLegController in enclosureDevice.ChildSwitchLegControllers) {
                    PanelScheduleReportRow row = PanelScheduleReportTable.NewPanelScheduleReportRow();
                    this.FillDataForDinRailPanelHeader(row, enclosure);
                    row.PanelLocation = panelLocation;
                    row.ModuleNumber = moduleRef;
                    row.RPMType = Convert.ToInt32(enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType).ToString();
                    row.ModuleType = moduleType;
                    row.OutputNumber = (enclosureDevice.ChildSwitchLegControllers.IndexOf(switchLegController) + 1).ToString(); // 1, 2, 3, 4

                    if (switchLegController.AssignedSwitchLeg != null) {
                        // The Area column shows the load's ancestor area name, which can differ
                        // from the panel's location.
                        row.Area = switchLegController.AssignedSwitchLeg.GetAncestorObject(ObjectType.Area).Name;
                        if (switchLegController.AssignedSwitchLeg.AssociatedZone != null) {
                            row.Zone = switchLegController.AssignedSwitchLeg.AssociatedZone.Name;
                            row.ZoneDescription = switchLegController.AssignedSwitchLeg.AssociatedZone.ZoneDescription;
                        }
                        if (switchLegController.AssignedSwitchLeg.IsSwitchLegOfMultiLoadType) {
                            row.WiringControlType = switchLegController.AssignedSwitchLeg.WiringControlType.GetValueString(typeof(I18NInformationAttribute));
                        }
                        row.Voltage = GetVoltage(switchLegController.AssignedSwitchLeg);
                        row.Loadtype = switchLegController.AssignedSwitchLeg.LoadType.ToString();
                        row.LoadName = switchLegController.AssignedSwitchLeg.Name;
                        row.Wattage = switchLegController.AssignedSwitchLeg.TotalWattage == 0 ? string.Empty : switchLegController.AssignedSwitchLeg.TotalWattage.ToString();
                        row.Fixture = switchLegController.AssignedSwitchLeg.GetFixtureAssignments().GetFormattedFixtures();
                        row.FixtureDescription = GetFixturesDescriptions(switchLegController.AssignedSwitchLeg.AssignedFixture);

                        // On plug dimming modules, every output except the one whose SortOrder is
                        // Count - 1 reuses the current phase number without advancing it. For
                        // example, with phaseNumber at 1, a four-output plug module prints the
                        // phase for 1 on all four rows and leaves the counter at 2.
                        if ((enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.QSDimmingModuleWithPlug || enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.QSDimmingModuleWithPlugLoadsOfSameVoltage) && switchLegController.SortOrder != enclosureDevice.ChildSwitchLegControllers.Count - 1) {
                            row.Phase = GetPhaseForQSDinRail(phaseNumber, enclosure.QSPanelSolution.FeedType);
                        }
                        else if (enclosure.Is120VQSDinRailPanel) {
                            row.Phase = GetPhaseForAthenaDinRailPanel(enclosureDeviceList.IndexOf(enclosureDevice) + 1, enclosure.QSPanelSolution.FeedType, switchLegController.IsCCOSwitchLegController);
                        }
                        else {
                            row.Phase = GetPhaseForQSDinRail(phaseNumber++, enclosure.QSPanelSolution.FeedType);
                        }

                        // The load's own feed is written first. SetupFeedCircuit may then replace
                        // it with the shared feed of the device.
                        row.FeedCircuit = switchLegController.AssignedSwitchLeg.Feed != null ? switchLegController.AssignedSwitchLeg.Feed.ToString() : string.Empty;
                        row.SameFeedRequired = this.IsSameFeedRequired(enclosureDevice).ToString();
                        this.SetupFeedCircuit(row, enclosureDevice, switchLegController);

                        if (switchLegController.PowerBoosterModelInfo != null) {
                            row.Interface = switchLegController.PowerBoosterModelInfo.BelridorModelNumberBase;
                            row.InterfaceQuantity = switchLegController.PowerBoosterChainCount.ToString();
                        }
                        else {
                            row.Interface = String.Empty;
                            row.InterfaceQuantity = String.Empty;
                        }

                        if (switchLegController.AssignedSwitchLeg.ELCDModelInfo != null) {
                            row.EmergencyController = switchLegController.AssignedSwitchLeg.ELCDModelInfo.BelridorModelNumberBase;
                        }
                        else {
                            row.EmergencyController = String.Empty;
                        }
                        // The same interface rule as in FillDataForESNs, compared against this
                        // module's majority feed.
                        row.IsFeedCircuitWiredToInterface = (enclosureDevice.SupportsLoadsOfSameVoltage() && feedCircuitWithMaxCount != row.FeedCircuit && !string.IsNullOrWhiteSpace(row.Interface) && row.Interface != EmptyColumnValue).ToString();
                    }
                    else {
                        // An unassigned output is shown as empty, but it still takes part in the
                        // phase numbering just below. Empty outputs therefore shift the phases of
                        // later outputs.
                        row.Area = EmptyColumnValue;
                        row.Zone = EmptyColumnValue;
                        row.ZoneDescription = VisualIdManager.GetManager().GetString(I18NStringKey.Empty, ReportUtilities.ReportCultureInfo);
                        row.Voltage = EmptyColumnValue;
                        row.Loadtype = string.Empty;
                        row.LoadName = VisualIdManager.GetManager().GetString(I18NStringKey.Empty, ReportUtilities.ReportCultureInfo);
                        row.Wattage = string.Empty;
                        row.Fixture = EmptyColumnValue;
                        if ((enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.QSDimmingModuleWithPlug || enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.QSDimmingModuleWithPlugLoadsOfSameVoltage) && switchLegController.SortOrder != enclosureDevice.ChildSwitchLegControllers.Count - 1) {
                            row.Phase = GetPhaseForQSDinRail(phaseNumber, enclosure.QSPanelSolution.FeedType);
                        }
                        else if (enclosure.Is120VQSDinRailPanel) {
                            row.Phase = GetPhaseForAthenaDinRailPanel(enclosureDeviceList.IndexOf(enclosureDevice) + 1, enclosure.QSPanelSolution.FeedType, switchLegController.IsCCOSwitchLegController);
                        }
                        else {
                            row.Phase = GetPhaseForQSDinRail(phaseNumber++, enclosure.QSPanelSolution.FeedType);
                        }

                        row.FeedCircuit = string.Empty;
                        row.SameFeedRequired = this.IsSameFeedRequired(enclosureDevice).ToString();
                        // An empty output is never flagged as wired to an interface.
                        row.IsFeedCircuitWiredToInterface = bool.FalseString;
                        row.Interface = string.Empty;
                        row.InterfaceQuantity = string.Empty;
                        row.EmergencyController = EmptyColumnValue;
                    }

                    // The first output of a device starts a fresh list under its Position, unless its
                    // link rows started one; later outputs append to it.
                    if (enclosureDevice.ChildSwitchLegControllers.IndexOf(switchLegController) == 0 && !reportRowDict.ContainsKey(enclosureDevice.Position)) {
                        reportRowDict[enclosureDevice.Position] = new List<PanelScheduleReportRow>();
                    }
                    reportRowDict[enclosureDevice.Position].Add(row);
                }
            }

            // Rows are added module by module, walking the dictionary keys in reverse, and within
            // a module in the order they were built.
            foreach (uint position in reportRowDict.Keys.Reverse()) {
                foreach (PanelScheduleReportRow currRow in reportRowDict[position]) {
                    PanelScheduleReportTable.AddPanelScheduleReportRow(currRow);
                }
            }
        }

        /// <summary>
        /// Copies the panel-level columns onto one row: name, model, max input, voltage, phase
        /// description, emergency flag, breaker details and enclosure type. It is called for every
        /// row, so these values are recomputed per row.
        /// </summary>
        private void FillDataForDinRailPanelHeader(PanelScheduleReportRow collectionRow, Enclosure enclosure) {
            ReadOnlyCollection<EnclosureDevice> enclosureDeviceList = enclosure.GetEnclosureDevices().OrderByDescending(device => device.Position).ToList().AsReadOnly();
            string voltageString;

            // On 120 V DIN-rail panels, the voltage is fixed from VoltageTypes values: one value
            // normally, or three values joined with "/" for the DIN-rail three-phase four-wire
            // feed. Other panels show the project's most common voltage.
            if (enclosure.Is120VQSDinRailPanel) {
                voltageString = VoltageTypes.TwoHundredTwentyVolts.GetValue() + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Volt, null);
                if (enclosure.QSPanelSolution != null && enclosure.QSPanelSolution.FeedType == PowerPanelFeedType.DinRailThreePhaseFourWire) {
                    voltageString = VoltageTypes.TwohundredEightVolts.GetValue() + "/" + VoltageTypes.TwoHundredTwentyVolts.GetValue() + "/" + VoltageTypes.TwoHundredSeventySevenVolts.GetValue() + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Volt, null);
                }
            }
            else {
                voltageString = Project.Fetch().MostCommonVoltage.GetValue().ToString() + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Volt, null);
            }

            collectionRow.PanelId = enclosure.Name;
            collectionRow.ModelNumber = enclosure.BelridorModelNumber;
            collectionRow.MaxInput = enclosure.QSPanelSolution.FeedType.GetMaxInput(enclosure.ModelInfo.EnclosureInfo.EnclosureType);
            collectionRow.PanelVoltage = voltageString;
            collectionRow.PhaseDescription = Convert.ToInt32(enclosure.QSPanelSolution.FeedType).ToString();
            collectionRow.Emergency = GetEmergencyType(enclosureDeviceList);

            // With the DIN-rail three-phase four-wire feed, both breaker columns show the
            // localized NA text instead of the panel breaker type and size.
            if (enclosure.QSPanelSolution.FeedType == PowerPanelFeedType.DinRailThreePhaseFourWire) {
                collectionRow.BreakerType = VisualIdManager.GetManager().GetString(I18NStringKey.NA, ReportUtilities.ReportCultureInfo);
                collectionRow.BreakerSize = VisualIdManager.GetManager().GetString(I18NStringKey.NA, ReportUtilities.ReportCultureInfo);
            }
            else {
                collectionRow.BreakerType = enclosure.QSPanelSolution.PanelBreakerType.GetDescription();
                collectionRow.BreakerSize = enclosure.QSPanelSolution.BreakerSize.ToString() + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Amps, null);
            }

            collectionRow.EnclosureType = Convert.ToInt32(enclosure.ModelInfo.EnclosureInfo.EnclosureType).ToString();
        }

        /// <summary>
        /// One-phase two-wire always gives PhaseA. Three-phase four-wire cycles on phaseNumber % 3:
        /// 1 gives PhaseA, 2 gives PhaseB, and 0 gives the C key, so numbers 1, 2, 3, 4 yield
        /// PhaseA, PhaseB, C, PhaseA. Any other feed type gives an empty string.
        /// </summary>
        private string GetPhaseForQSDinRail(int phaseNumber, PowerPanelFeedType powerPanelFeedType) {
            if (powerPanelFeedType == PowerPanelFeedType.OnePhaseTwoWires) {
                return VisualIdManager.GetManager().GetString(I18NStringKey.PhaseA, ReportUtilities.ReportCultureInfo);
            }

            if (powerPanelFeedType == PowerPanelFeedType.ThreePhaseFourWires) {
                switch (phaseNumber % 3) {
                    case 1:
                        return VisualIdManager.GetManager().GetString(I18NStringKey.PhaseA, ReportUtilities.ReportCultureInfo);
                    case 2:
                        return VisualIdManager.GetManager().GetString(I18NStringKey.PhaseB, ReportUtilities.ReportCultureInfo);
                    case 0:
                        return VisualIdManager.GetManager().GetString(I18NStringKey.C, ReportUtilities.ReportCultureInfo);
                }
            }
            return "";
        }

        /// <summary>
        /// CCO outputs show the placeholder. Otherwise positions are paired by Ceiling(position /
        /// 2). For one-phase three-wire, positions 1 and 2 give PhaseA, 3 and 4 give PhaseB, 5 and
        /// 6 give PhaseA. For three-phase four-wire, the pairs cycle A, B, C, so position 5 gives
        /// Ceiling(2.5) = 3, 3 % 3 = 0, and the C key. Other feed types give an empty string.
        /// </summary>
        public string GetPhaseForAthenaDinRailPanel(int position, PowerPanelFeedType powerPanelFeedType, bool isCCOSwitchLegController) {
            if (isCCOSwitchLegController) {
                return EmptyColumnValue;
            }

            double phaseIndicatorForAthenaDinRailPanel;

            if (powerPanelFeedType == PowerPanelFeedType.OnePhaseThreeWires) {
                phaseIndicatorForAthenaDinRailPanel = Math.Ceiling((double)position / 2) % 2;
                if (phaseIndicatorForAthenaDinRailPanel == 1) {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.PhaseA, ReportUtilities.ReportCultureInfo);
                }
                else if (phaseIndicatorForAthenaDinRailPanel == 0) {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.PhaseB, ReportUtilities.ReportCultureInfo);
                }
            }

            if (powerPanelFeedType == PowerPanelFeedType.ThreePhaseFourWires) {
                phaseIndicatorForAthenaDinRailPanel = Math.Ceiling((double)position / 2) % 3;
                if (phaseIndicatorForAthenaDinRailPanel == 1) {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.PhaseA, ReportUtilities.ReportCultureInfo);
                }
                else if (phaseIndicatorForAthenaDinRailPanel == 2) {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.PhaseB, ReportUtilities.ReportCultureInfo);
                }
                else if (phaseIndicatorForAthenaDinRailPanel == 0) {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.C, ReportUtilities.ReportCultureInfo);
                }
            }
            return "";
        }

        /// <summary>
        /// Fills collection row with header detail of row
        /// </summary>
        /// <param name="collectionRow">data row of report data table</param>
        /// <param name="enclosureDevice">enclosure device to provide detail</param>
        private void FillDataForHeader(PanelScheduleReportRow collectionRow, EnclosureDevice enclosureDevice) {
            // The location is the report name of the area that holds the enclosure.
            Enclosure enclosure = enclosureDevice.BelridorParent as Enclosure;
            collectionRow.PanelLocation = ((Area)enclosure.BelridorParent).ReportName;
            // For device containers, the row names the module itself, in the form "module
            // (enclosure)", and shows the module's model number. For other enclosure types, it
            // shows the enclosure's name and model number.
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer()) {
                collectionRow.ModelNumber = enclosureDevice.BelridorModelNumber;
                collectionRow.PanelId = enclosureDevice.Name + " (" + enclosureDevice.BelridorParent.Name + ")";
            }
            else {
                collectionRow.ModelNumber = enclosure.BelridorModelNumber;
                collectionRow.PanelId = enclosure.Name;
            }
            // The QS device number column repeats the full link address.
            collectionRow.LinkAddress = GetLinkAddress(enclosureDevice);
            collectionRow.QSDeviceNumber = collectionRow.LinkAddress;
        }

        /// <summary>
        /// Fills DataTable with AssignedSwitchLeg detail of row
        /// </summary>
        /// <param name="collectionRow">data row of report data table</param>
        /// <param name="switchLegController">switchleg controller</param>
        private void FillDataForAssignedSwitchLeg(PanelScheduleReportRow collectionRow, SwitchLegController switchLegController, Enclosure encl) {
            // Copies the load details onto the row when the output has a load. Otherwise it fills
            // the load columns with the placeholder or the localized Empty text. This method
            // resets SameFeedRequired and FeedCircuit, so callers that set these columns must do
            // so afterwards.
            if (switchLegController.AssignedSwitchLeg != null) {
                collectionRow.FeedCircuit = string.Empty;
                collectionRow.SameFeedRequired = bool.FalseString;
                if (switchLegController.AssignedSwitchLeg.Feed != null) {
                    collectionRow.FeedCircuit = switchLegController.AssignedSwitchLeg.Feed;
                }
                collectionRow.LoadName = switchLegController.AssignedSwitchLeg.Name;
                if (switchLegController.AssignedSwitchLeg.AssociatedZone != null) {
                    collectionRow.Zone = switchLegController.AssignedSwitchLeg.AssociatedZone.Name;
                    collectionRow.ZoneDescription = switchLegController.AssignedSwitchLeg.AssociatedZone.ZoneDescription;
                }
                collectionRow.Fixture = switchLegController.AssignedSwitchLeg.GetFixtureAssignments().GetFormattedFixtures();
                collectionRow.FixtureDescription = GetFixturesDescriptions(switchLegController.AssignedSwitchLeg.AssignedFixture);

                if (switchLegController.AssignedSwitchLeg.IsSwitchLegOfMultiLoadType) {
                    collectionRow.Fixture = switchLegController.AssignedSwitchLeg.GetFixtureAssignments().GetFormattedFixtures();
                    collectionRow.WiringControlType = switchLegController.AssignedSwitchLeg.WiringControlType.GetValueString(typeof(I18NInformationAttribute));
                }

                collectionRow.Voltage = GetVoltage(switchLegController.AssignedSwitchLeg);
                collectionRow.Loadtype = switchLegController.AssignedSwitchLeg.LoadType.ToString();
                collectionRow.Wattage =
                    switchLegController.AssignedSwitchLeg.TotalWattage == 0 ? string.Empty : switchLegController.AssignedSwitchLeg.TotalWattage.ToString();
                // The power drawn from the device defaults to the load wattage.
                collectionRow.PowerDrawFromDevice = collectionRow.Wattage;

                collectionRow.Area = switchLegController.AssignedSwitchLeg.GetAncestorObject(ObjectType.Area).Name;

                if (switchLegController.PowerBoosterModelInfo != null) {
                    collectionRow.Interface = switchLegController.PowerBoosterModelInfo.BelridorModelNumberBase;
                    collectionRow.InterfaceQuantity = switchLegController.PowerBoosterChainCount.ToString();
                    // With a power booster, the drawn power becomes the booster's per-unit draw
                    // for this voltage and load type multiplied by the chain length, provided the
                    // draw is positive. For example, a draw of 2.5 with a chain of 3 gives "7.5".
                    double? pbDraw = switchLegController.PowerBoosterModelInfo.LoadInterfaceInfo.GetPowerDraw(switchLegController.AssignedSwitchLeg.Voltage, switchLegController.AssignedSwitchLeg.LoadType, PowerUnitType.Watts);
                    if (pbDraw.HasValue && pbDraw.Value > 0) {
                        collectionRow.PowerDrawFromDevice = (pbDraw.Value * switchLegController.PowerBoosterChainCount).ToString();
                    }
                }
                else {
                    collectionRow.Interface = String.Empty;
                    collectionRow.InterfaceQuantity = String.Empty;
                }

                if (switchLegController.AssignedSwitchLeg.ELCDModelInfo != null) {
                    collectionRow.EmergencyController = switchLegController.AssignedSwitchLeg.ELCDModelInfo.BelridorModelNumberBase;
                }
                else {
                    collectionRow.EmergencyController = String.Empty;
                }
            }
            else {
                collectionRow.LoadName = VisualIdManager.GetManager().GetString(I18NStringKey.Empty, ReportUtilities.ReportCultureInfo);
                collectionRow.ZoneDescription = VisualIdManager.GetManager().GetString(I18NStringKey.Empty, ReportUtilities.ReportCultureInfo);
                collectionRow.FeedCircuit = EmptyColumnValue;
                collectionRow.SameFeedRequired = bool.FalseString;
                collectionRow.Zone = EmptyColumnValue;
                collectionRow.Fixture = EmptyColumnValue;
                collectionRow.Area = EmptyColumnValue;
                collectionRow.Interface = EmptyColumnValue;
                collectionRow.InterfaceQuantity = EmptyColumnValue;
                collectionRow.EmergencyController = EmptyColumnValue;
                collectionRow.Voltage = EmptyColumnValue;
                collectionRow.Loadtype = string.Empty;
                collectionRow.Wattage = string.Empty;
            }
        }

        /// <summary>
        /// CCO load types have no voltage and show the placeholder. Other load types show the
        /// voltage's localized value string.
        /// </summary>
        private string GetVoltage(SwitchLeg switchLeg) {
            if (switchLeg.LoadType.IsCCOLoadType()) {
                return EmptyColumnValue;
            }
            return switchLeg.Voltage.GetValueString(typeof(I18NInformationAttribute));
        }

        /// <summary>
        /// Joins the non-empty fixture descriptions with newlines. If no fixture has a description,
        /// the result is an empty string.
        /// </summary>
        private string GetFixturesDescriptions(ReadOnlyCollection<Fixture> assignedFixtures) {
            StringBuilder fixturesDescriptions = new StringBuilder();
            fixturesDescriptions.Append(string.Join("\n", assignedFixtures.Where(fixture => !string.IsNullOrEmpty(fixture.FixtureDescription)).Select(fixture => fixture.FixtureDescription)));

            return fixturesDescriptions.ToString();
        }

        /// <summary>
        /// Sets the output and breaker numbers for one controller from its OutputNumber and its
        /// module's Position. Breakernumber starts as the raw output number, and only the DRP CCO
        /// case leaves it that way while changing OutputNumber.
        /// </summary>
        private void SetOutputAndBreakerNumber(PanelScheduleReportRow collectionRow, SwitchLegController switchLegController) {
            Enclosure enc = (Enclosure)switchLegController.BelridorParent.BelridorParent;
            uint devicePosition = ((EnclosureDevice)switchLegController.BelridorParent).Position;
            collectionRow.Breakernumber = switchLegController.OutputNumber.ToString();

            // LP dimming, XP and comparable generic panels number outputs as four per module. For
            // example, output 2 on the module at Position 3 becomes 2 + (3 - 1) * 4 = 10.
            if (enc.IsLPDimmingPanel || enc.IsXPPanel ||
                (enc.IsGenericPanel && (enc.PowerPanelModelSolution.PanelType == PanelType.XPPanel ||
                        enc.PowerPanelModelSolution.PanelType == PanelType.Lighting ||
                        enc.PowerPanelModelSolution.PanelType == PanelType.Comprehensive))) {
                collectionRow.OutputNumber = (switchLegController.OutputNumber + (devicePosition - 1) * 4).ToString();
                collectionRow.Breakernumber = (switchLegController.OutputNumber + (devicePosition - 1) * 4).ToString();
            }
            else if (enc.IsGPPanel || (enc.IsGenericPanel && enc.PowerPanelModelSolution.PanelType == PanelType.Generic)) {
                // GP-style panels number outputs continuously by counting every controller on
                // modules with a lower Position. For example, modules with 6 and 4 outputs ahead
                // of this one turn output 2 into 12.
                int previousSwitchings = enc.GetEnclosureDevices().Where(device => device.Position < devicePosition).SelectMany(device => device.ChildSwitchLegControllers).Count();
                collectionRow.OutputNumber = (switchLegController.OutputNumber + previousSwitchings).ToString();
                collectionRow.Breakernumber = (switchLegController.OutputNumber + previousSwitchings).ToString();
            }
            else if (switchLegController.IsDRPModuleCCOAssignment) {
                collectionRow.OutputNumber = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FeedThrough, ReportUtilities.ReportCultureInfo);
            }
            else {
                collectionRow.OutputNumber = switchLegController.OutputNumber.ToString();
                collectionRow.Breakernumber = switchLegController.OutputNumber.ToString();
            }
        }

        private bool IsFeedThroughEnclosure(Enclosure enclosure) {
            return enclosure.PowerPanelModelSolution.PowerPanelFeedType == PowerPanelFeedType.DinRailThreePhaseFourWire;
        }

        /// <summary>
        /// Returns the localized name of the DIN-rail three-phase four-wire feed type when the
        /// panel has that feed type. Otherwise it returns the localized PowerPanelFeed value, or an
        /// empty string when that value is Unknown.
        /// </summary>
        private string GetFeed(Enclosure enclosure) {
            string feedString = string.Empty;
            if (IsFeedThroughEnclosure(enclosure)) {
                feedString = PowerPanelFeedType.DinRailThreePhaseFourWire.GetValueString(ReportUtilities.ReportCultureInfo);
            }
            else if (enclosure.PowerPanelModelSolution.PowerPanelFeed != PowerPanelFeed.UnKnown) {
                feedString = enclosure.PowerPanelModelSolution.PowerPanelFeed.GetValueString(ReportUtilities.ReportCultureInfo);
            }
            return feedString;
        }

        /// <summary>
        /// The result is the link part from LinkAddress followed directly by the device's number on
        /// the link. This gives the form path\Link label number\address, or only the address when
        /// LinkAddress is empty.
        /// </summary>
        internal static string GetLinkAddress(EnclosureDevice enclosureDevice) {
            string linkAddress = LinkAddress(enclosureDevice);

            linkAddress = string.Format("{0}{1}", linkAddress, GetDeviceNumberOnLink(enclosureDevice));

            return linkAddress;
        }

        private static string LinkAddress(EnclosureDevice enclosureDevice) {
            string linkAddress = string.Empty;
            // From here on, the parameter refers to the communications master device. The link
            // path is therefore always read from the master, not from the device passed in.
            enclosureDevice = enclosureDevice.CommunicationsMasterDevice as EnclosureDevice;

            if (enclosureDevice != null && enclosureDevice.LinkNodeOnControllingProcessor != null) {
                Enclosure parentEnclosure = (Enclosure)enclosureDevice.LinkNodeOnControllingProcessor.BelridorParent.BelridorParent;

                linkAddress = parentEnclosure.Path.FullPathWithoutRootArea;
                string linkAddressField = VisualIdManager.GetManager().GetString(I18NStringKey.LinkColon, ReportUtilities.ReportCultureInfo);

                // On QSPanelDINRailCCO enclosures, the link is labelled with the link node's
                // description instead of its number.
                if (parentEnclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QSPanelDINRailCCO) {
                    linkAddressField = string.Format("{0} {1}{2}", linkAddressField, enclosureDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.Description, RegularPathSeperator);
                }
                else {
                    linkAddressField = string.Format("{0} {1}{2}", linkAddressField, enclosureDevice.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber, RegularPathSeperator);
                }

                linkAddress = string.Format("{0}{1}{2}", linkAddress, RegularPathSeperator, linkAddressField);
            }

            return linkAddress;
        }

        /// <summary>
        /// Non-smart ESN modules are numbered by their T-link node's device number. Every other
        /// device is numbered by its enclosure's address or addresses on the link.
        /// </summary>
        private static string GetDeviceNumberOnLink(EnclosureDevice enclosureDevice) {
            string linkAddress = string.Empty;

            if (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsNonSmartESN()) {
                linkAddress = GetQSDeviceNumber(enclosureDevice);
            }
            else {
                linkAddress = GetAddressOnLink((Enclosure)enclosureDevice.BelridorParent);
            }

            return linkAddress;
        }

        /// <summary>
        /// Uses the master of the enclosure's first device, so the enclosure must have at least one
        /// device, since First throws otherwise. If the enclosure has QSDimmingModule or
        /// EspaceAdptEcosystem devices, their addresses are joined with "/". Otherwise the master's
        /// own address is used. Without a master link node, the result is empty.
        /// </summary>
        private static string GetAddressOnLink(Enclosure enclosure) {
            string addressOnLink = string.Empty;

            EnclosureDevice masterCommDevice = enclosure.GetEnclosureDevices().First().CommunicationsMasterDevice as EnclosureDevice;
            if (masterCommDevice != null && masterCommDevice.LinkNodeOnControllingProcessor != null) {
                IEnumerable<EnclosureDevice> espaceAdptNodes = enclosure.GetEnclosureDevices().Where(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSDimmingModule || device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.EspaceAdptEcosystem);
                if (espaceAdptNodes != null && espaceAdptNodes.Count() > 0) {
                    foreach (EnclosureDevice device in espaceAdptNodes) {
                        addressOnLink += GetAddressOnLink(device) + "/";
                    }
                    // Removes the trailing slash: addresses 3 and 5 give "3/5/", which becomes
                    // "3/5".
                    addressOnLink = addressOnLink.Remove(addressOnLink.Length - 1);
                }
                else {
                    addressOnLink = GetAddressOnLink(masterCommDevice);
                }
            }
            return addressOnLink;
        }

        /// <summary>
        /// Returns the device number of the T-link node the device sits on, or an empty string when
        /// there is no such node.
        /// </summary>
        private static string GetQSDeviceNumber(EnclosureDevice enclosureDevice) {
            string deviceNumberOnLink = string.Empty;

            TLinkNode tNode = TLinkNode.GetTLinkNodeOfDevice(enclosureDevice);

            if (tNode != null) {
                deviceNumberOnLink = tNode.DeviceNumber.ToString();
            }
            else {
                deviceNumberOnLink = string.Empty;
            }

            return deviceNumberOnLink;
        }

        /// <summary>
        /// Reads the address of the device's link node toward its communications master. A null
        /// address gives an empty string.
        /// </summary>
        private static string GetAddressOnLink(EnclosureDevice enclosureDevice) {
            string addressOnLink = string.Empty;
            LinkNode currentLinkNode = enclosureDevice.LinkNodeToCommunicationsMasterDevice;

            if (currentLinkNode.AddressOnLink != null) {
                addressOnLink = currentLinkNode.AddressOnLink.ToString();
            }

            return addressOnLink;
        }

        /// <summary>
        /// Chooses the phase rule by enclosure type. XP panels without a circuit breaker, and
        /// panels of no listed type, get an empty phase.
        /// </summary>
        private string GetPhaseColumnValueForEnclousre(Enclosure enclosure, SwitchLegController switchLegController, string lastUsedPhase) {
            string phaseValue = string.Empty;

            if (enclosure.IsGPPanel) {
                phaseValue = GetPhaseValueForGPPanel(enclosure.PowerPanelModelSolution, lastUsedPhase);
            }
            else if (enclosure.IsXPPanel) {
                // On XP panels with a breaker, odd outputs step the three-phase cycle and even
                // outputs repeat the previous phase. Starting from L1, outputs 1 to 4 give A, A,
                // B, B.
                if (enclosure.PowerPanelModelSolution.HasCircuitBreaker) {
                    phaseValue = lastUsedPhase;
                    if (switchLegController.OutputNumber % 2 == 1) {
                        phaseValue = GetPhaseValueForThreePhaseFourWire(phaseValue);
                    }
                }
            }
            else if (enclosure.IsLPDimmingPanel) {
                phaseValue = GetPhaseValueForLPPanel(enclosure.PowerPanelModelSolution, switchLegController, lastUsedPhase);
            }
            else if (enclosure.IsGenericPanel) {
                phaseValue = GetPhaseValueForGenericPanel(enclosure.PowerPanelModelSolution, switchLegController, lastUsedPhase);
            }

            return phaseValue;
        }

        /// <summary>
        /// Generic panels reuse the rule of the panel type they stand for: GP stepping for Generic,
        /// XP pairing for XP, and LP per-module stepping for Comprehensive. Other panel types get
        /// an empty phase.
        /// </summary>
        private static string GetPhaseValueForGenericPanel(PowerPanelModelSolution powerPanelModelSolution, SwitchLegController switchLegController, string lastUsedPhase) {
            string phaseValue = string.Empty;

            switch (powerPanelModelSolution.PanelType) {
                case PanelType.Generic:
                    phaseValue = GetPhaseValueForGPPanel(powerPanelModelSolution, lastUsedPhase);
                    break;
                case PanelType.XPPanel:
                    if (powerPanelModelSolution.PowerPanelFeedType == PowerPanelFeedType.ThreePhaseFourWires) {
                        phaseValue = lastUsedPhase;
                        if (switchLegController.OutputNumber % 2 == 1) {
                            phaseValue = GetPhaseValueForThreePhaseFourWire(phaseValue);
                        }
                    }
                    else if (powerPanelModelSolution.PowerPanelFeedType == PowerPanelFeedType.OnePhaseThreeWires) {
                        phaseValue = GetPhaseValueForXPPanelsWithOnePhaseThreeWires(switchLegController.OutputNumber);
                    }
                    else if (powerPanelModelSolution.PowerPanelFeedType == PowerPanelFeedType.OnePhaseTwoWires) {
                        phaseValue = VisualIdManager.GetManager().GetString(I18NStringKey.PhaseA);
                    }
                    break;
                case PanelType.Comprehensive:
                    phaseValue = GetPhaseValueForLPPanel(powerPanelModelSolution, switchLegController, lastUsedPhase);
                    break;
            }

            return phaseValue;
        }

        /// <summary>
        /// On LP panels, the phase steps only at output 1, so all outputs of a module share one
        /// phase. With one-phase three-wire and the PhaseB seed, module 1 is PhaseA and module 2 is
        /// PhaseB. One-phase two-wire is always PhaseA.
        /// </summary>
        private static string GetPhaseValueForLPPanel(PowerPanelModelSolution powerPanelModelSolution, SwitchLegController switchLegController, string lastUsedPhase) {
            string phaseValue = string.Empty;

            if (powerPanelModelSolution.PowerPanelFeedType == PowerPanelFeedType.OnePhaseTwoWires) {
                phaseValue = VisualIdManager.GetManager().GetString(I18NStringKey.PhaseA);
            }
            else if (powerPanelModelSolution.PowerPanelFeedType == PowerPanelFeedType.OnePhaseThreeWires) {
                phaseValue = lastUsedPhase;
                if (switchLegController.OutputNumber == 1) {
                    phaseValue = GetPhaseValueForOnePhaseThreeWire(phaseValue);
                }
            }
            else if (powerPanelModelSolution.PowerPanelFeedType == PowerPanelFeedType.ThreePhaseFourWires) {
                phaseValue = lastUsedPhase;
                if (switchLegController.OutputNumber == 1) {
                    phaseValue = GetPhaseValueForThreePhaseFourWire(lastUsedPhase);
                }
            }

            return phaseValue;
        }

        /// <summary>
        /// The phase depends only on the output number: outputs 1 and 2 give PhaseA, 3 and 4 give
        /// PhaseB, and 5 and 6 give PhaseA again.
        /// </summary>
        private static string GetPhaseValueForXPPanelsWithOnePhaseThreeWires(ushort outputNumber) {
            string phaseValue = string.Empty;

            switch (outputNumber % 4) {
                case 1:
                case 2:
                    phaseValue = VisualIdManager.GetManager().GetString(I18NStringKey.PhaseA);
                    break;
                case 0:
                case 3:
                    phaseValue = VisualIdManager.GetManager().GetString(I18NStringKey.PhaseB);
                    break;
            }

            return phaseValue;
        }

        /// <summary>
        /// On GP panels, every row steps the cycle from the previous row, so consecutive outputs
        /// alternate or rotate through the phases.
        /// </summary>
        private static string GetPhaseValueForGPPanel(PowerPanelModelSolution powerPanelModelSolution, string lastUsedPhase) {
            string phaseValue = string.Empty;

            if (powerPanelModelSolution.PowerPanelFeedType == PowerPanelFeedType.OnePhaseTwoWires) {
                phaseValue = VisualIdManager.GetManager().GetString(I18NStringKey.PhaseA);
            }
            else if (powerPanelModelSolution.PowerPanelFeedType == PowerPanelFeedType.OnePhaseThreeWires) {
                phaseValue = GetPhaseValueForOnePhaseThreeWire(lastUsedPhase);
            }
            else if (powerPanelModelSolution.PowerPanelFeedType == PowerPanelFeedType.ThreePhaseFourWires) {
                phaseValue = GetPhaseValueForThreePhaseFourWire(lastUsedPhase);
            }

            return phaseValue;
        }

        /// <summary>
        /// Used on LP dimming panels that contain XP modules. XP modules step per output pair,
        /// while other modules step at their first output only when their Position minus the XP
        /// module count is odd. Non-domestic three-phase voltages step on every XP output and on
        /// the first output of every other module.
        /// </summary>
        private string GetPhaseColumnForCCPWithCircuitBreaker(Enclosure enclosure, SwitchLegController swlController, EnclosureDevice enclosureDevice, uint numberOfXPSwitchings, string lastUsedPhase) {
            string phaseValue = string.Empty;
            int moduleIndex = (int)enclosureDevice.Position;

            if (enclosure.PowerPanelModelSolution.PowerPanelFeedType == PowerPanelFeedType.OnePhaseThreeWires) {
                if (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.XPModule) {
                    phaseValue = lastUsedPhase;
                    if (swlController.OutputNumber % 2 == 1) {
                        phaseValue = GetPhaseValueForOnePhaseThreeWire(phaseValue);
                    }
                }
                else {
                    phaseValue = lastUsedPhase;
                    // For example, with two XP modules, the module at Position 3 gives 3 - 2 = 1,
                    // which is odd, so its output 1 toggles the phase. The module at Position 4
                    // keeps the previous phase.
                    if ((moduleIndex - numberOfXPSwitchings) % 2 == 1 && swlController.OutputNumber == 1) {
                        phaseValue = GetPhaseValueForOnePhaseThreeWire(phaseValue);
                    }
                }
            }
            else if (enclosure.PowerPanelModelSolution.PowerPanelFeedType == PowerPanelFeedType.ThreePhaseFourWires) {
                if (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.XPModule) {
                    phaseValue = lastUsedPhase;
                    // This uses the panel-wide output number, output + 4 * (Position - 1), so the
                    // second module's output 1 counts as 5, which is odd and steps the cycle.
                    if ((swlController.OutputNumber + 4 * (moduleIndex - 1)) % 2 == 1 || !enclosure.PowerPanelModelSolution.PowerPanelModelVoltageBreakerSizePair.Voltage.IsDomesticVoltage()) {
                        phaseValue = GetPhaseValueForThreePhaseFourWire(lastUsedPhase);
                    }
                }
                else {
                    phaseValue = lastUsedPhase;
                    if ((moduleIndex - numberOfXPSwitchings) % 2 == 1 || !enclosure.PowerPanelModelSolution.PowerPanelModelVoltageBreakerSizePair.Voltage.IsDomesticVoltage()) {
                        if (swlController.OutputNumber == 1) {
                            phaseValue = GetPhaseValueForThreePhaseFourWire(lastUsedPhase);
                        }
                    }
                }
            }

            return phaseValue;
        }

        /// <summary>
        /// Swaps PhaseA and PhaseB. Any other input, including an empty string, gives an empty
        /// string, which then carries into later rows.
        /// </summary>
        private static string GetPhaseValueForOnePhaseThreeWire(string lastUsedPhase) {
            string phaseValue = string.Empty;

            if (lastUsedPhase == VisualIdManager.GetManager().GetString(I18NStringKey.PhaseA)) {
                phaseValue = VisualIdManager.GetManager().GetString(I18NStringKey.PhaseB);
            }
            else if (lastUsedPhase == VisualIdManager.GetManager().GetString(I18NStringKey.PhaseB)) {
                phaseValue = VisualIdManager.GetManager().GetString(I18NStringKey.PhaseA);
            }

            return phaseValue;
        }

        /// <summary>
        /// Rotates L1 to A, A to B, and B back to L1. Any other input gives an empty string.
        /// </summary>
        private static string GetPhaseValueForThreePhaseFourWire(string lastUsedPhase) {
            string phaseValue = string.Empty;

            if (lastUsedPhase == VisualIdManager.GetManager().GetString(I18NStringKey.L1)) {
                phaseValue = VisualIdManager.GetManager().GetString(I18NStringKey.A);
            }
            else if (lastUsedPhase == VisualIdManager.GetManager().GetString(I18NStringKey.A)) {
                phaseValue = VisualIdManager.GetManager().GetString(I18NStringKey.B);
            }
            else if (lastUsedPhase == VisualIdManager.GetManager().GetString(I18NStringKey.B)) {
                phaseValue = VisualIdManager.GetManager().GetString(I18NStringKey.L1);
            }

            return phaseValue;
        }

        private static string GetLastUsedPhaseForFirstTime(PowerPanelFeedType powerPanelFeedType) {
            string lastUsedPhase = string.Empty;

            if (powerPanelFeedType == PowerPanelFeedType.OnePhaseThreeWires) {
                lastUsedPhase = VisualIdManager.GetManager().GetString(I18NStringKey.PhaseB);
            }
            else if (powerPanelFeedType == PowerPanelFeedType.ThreePhaseFourWires) {
                lastUsedPhase = VisualIdManager.GetManager().GetString(I18NStringKey.L1);
            }

            return lastUsedPhase;
        }

        /// <summary>
        /// Counts the modules whose secondary type is XPModule, only on LP dimming panels. The
        /// result is always 0 for other panels.
        /// </summary>
        private static uint GetNumberOfXPSwitchings(bool isLPDimmingPanel, ICollection<EnclosureDevice> enclosureDeviceList) {
            uint numberOfXPSwitchings = 0;
            if (isLPDimmingPanel) {
                numberOfXPSwitchings = (uint)enclosureDeviceList.Count(enclosureDevice => enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.XPModule);
            }

            return numberOfXPSwitchings;
        }

        /// <summary>
        /// Returns "True" only when at least one device can be set as emergency and every such
        /// device is an emergency controller. A list with no candidates gives "False".
        /// </summary>
        private static string GetEmergencyType(ICollection<EnclosureDevice> enclosureDeviceList) {
            IEnumerable<EnclosureDevice> emergencyControllers = enclosureDeviceList.Where(ed => ed.CanSetAsEmergency());

            return (emergencyControllers.Any() && emergencyControllers.All(enclosureDevice => enclosureDevice.IsEmergencyController)).ToString();
        }

        /// <summary>
        /// Keeps the panel's own order of voltages and drops any voltage that is neither the
        /// project's most common nor its alternate voltage.
        /// </summary>
        private static List<int> GetListOfSupportedVoltages(Enclosure enclosure) {
            // get voltages supported by panel and are on the project; since std and alt are the only two voltages on project
            return enclosure.PowerPanelModelSolution.VoltagesSupportedByPowerPanel.
                    Where(voltage => voltage == (int)Project.Fetch().MostCommonVoltage || voltage == (int)Project.Fetch().AlternateVoltage).ToList();
        }

        /// <summary>
        /// Generic panels whose GenericPanelVoltage is a VoltageTypes value, and one-phase
        /// three-wire panels, go through the alternate-wiring builder. Other generic panels print
        /// the value directly. All remaining panels list their supported voltages.
        /// </summary>
        private static string GetVoltageString(List<int> supportedVoltages, Enclosure enclosure) {
            string voltageString = string.Empty;

            if (enclosure.IsGenericPanel) {
                var computedGenericPanelVoltage = enclosure.PowerPanelModelSolution.GenericPanelVoltage;
                if (computedGenericPanelVoltage is VoltageTypes) {
                    voltageString = GetVoltageStringWithAlternateWiringVoltage(enclosure, true);
                }
                else {
                    voltageString = computedGenericPanelVoltage.ToString();
                }
            }
            else if (enclosure.PowerPanelModelSolution.PowerPanelFeedType == PowerPanelFeedType.OnePhaseThreeWires) {
                voltageString = GetVoltageStringWithAlternateWiringVoltage(enclosure, false);
            }
            else {
                // Joins the voltages with the localized slash text between spaces and adds the
                // Volt suffix after the last one. For example, two voltages V1 and V2 give "V1 /
                // V2" followed by the suffix. An empty list gives an empty string.
                supportedVoltages.ForEach(voltage => {
                    voltageString += ((VoltageTypes)voltage).GetValue().ToString();
                    if (supportedVoltages.IndexOf(voltage) != supportedVoltages.Count - 1) {
                        voltageString += " " + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SlashWithSpace, ReportUtilities.ReportCultureInfo) + " ";
                    }
                    else {
                        voltageString += VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Volt, null);
                    }
                });
            }
            return voltageString;
        }

        /// <summary>
        /// Builds the voltage parts of a panel and then, for one-phase three-wire feeds, adds the
        /// enclosure's alternate wiring voltage before appending the Volt suffix.
        /// </summary>
        private static string GetVoltageStringWithAlternateWiringVoltage(Enclosure enclosure, bool isGenericPanel) {
            string voltageString = string.Empty;

            if (isGenericPanel) {
                foreach (var voltage in Enum.GetValues(typeof(VoltageTypes))) {
                    if ((VoltageTypes)voltage != VoltageTypes.Unassigned) {
                        // Each defined voltage is masked against the generic panel's voltage
                        // flags. Parts whose value string is "0" are not present and are skipped.
                        string computedPanelVoltage = (enclosure.PowerPanelModelSolution.GenericPanelVoltage & ((VoltageTypes)voltage)).GetValue().ToString();
                        if (!computedPanelVoltage.Equals("0")) {
                            voltageString = voltageString + computedPanelVoltage + VoltageSeperator;
                        }
                    }
                }

                // Removes the trailing separator left by the loop.
                if (voltageString.LastIndexOf(VoltageSeperator) != -1) {
                    voltageString = voltageString.Remove(voltageString.LastIndexOf(VoltageSeperator));
                }
            }
            else {
                List<int> supportedVoltages = GetListOfSupportedVoltages(enclosure);
                if (supportedVoltages.Count > 0) {
                    voltageString += ((VoltageTypes)supportedVoltages[0]).GetValue().ToString();
                }
            }

            // The alternate voltage becomes the whole string when there are no parts, goes right
            // after the first separator when there are several parts, and is appended after a
            // separator when there is one part. For example, parts P/Q become P/alt/Q, and a
            // single part P becomes P/alt.
            if (enclosure.PowerPanelModelSolution.PowerPanelFeedType == PowerPanelFeedType.OnePhaseThreeWires) {
                if (string.IsNullOrEmpty(voltageString)) {
                    voltageString = enclosure.AlternateWiringVoltage.GetValue().ToString();
                }
                else if (voltageString.IndexOf(VoltageSeperator) != -1) {
                    voltageString = voltageString.Insert(voltageString.IndexOf(VoltageSeperator) + 1, enclosure.AlternateWiringVoltage.GetValue().ToString() + VoltageSeperator);
                }
                else {
                    voltageString = voltageString + VoltageSeperator + enclosure.AlternateWiringVoltage.GetValue().ToString();
                }
            }

            voltageString += VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Volt, null);

            return voltageString;
        }

        /// <summary>
        /// LP dimming panels that support 480, 347, 240 or 120 V return "6k"; every other panel
        /// returns "10k".
        /// </summary>
        private static string GetMinAICValue(bool isLPDimmingPanel, List<int> supportedVoltages) {
            string minAICValue = isLPDimmingPanel && supportedVoltages.Any(voltage => voltage == (int)VoltageTypes.FourHundredEightyVolts || voltage == (int)VoltageTypes.ThreeHundredFortySevenVolts || voltage == (int)VoltageTypes.TwoHundredFortyVolts || voltage == (int)VoltageTypes.OneHundredTwentyVolts) ? "6k" : "10k";
            return minAICValue;
        }

        /// <summary>
        /// Builds the MaxLoad text for one module of a comprehensive LP panel. A module without
        /// assigned loads gives an empty string. Motor, fan and XP modules get their fixed amp
        /// text. Other modules show their maximum power at the panel voltage, rounded to two
        /// decimals, followed by the localized max-load label.
        /// </summary>
        private static string GetMaxLoadForCCPPanel(SwitchLegController switchLegController) {
            string maxLoadForCCPPanel = string.Empty;
            EnclosureDevice enclosureDevice = switchLegController.BelridorParent as EnclosureDevice;

            if (enclosureDevice.GetAssignedSwitchLegs().Count > 0) {
                string amp = VisualIdManager.GetManager().GetString(I18NStringKey.Amp, ReportUtilities.ReportCultureInfo);
                string space = VisualIdManager.GetManager().GetString(I18NStringKey.Space, ReportUtilities.ReportCultureInfo);

                switch (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType) {
                    case EnclosureDeviceSecondaryType.MotorModule:
                        maxLoadForCCPPanel = MotorModuleMaxLoadValue + space + amp;
                        break;
                    case EnclosureDeviceSecondaryType.FanModule:
                        maxLoadForCCPPanel = FanModuleMaxLoadValue + space + amp;
                        break;
                    case EnclosureDeviceSecondaryType.XPModule:
                        maxLoadForCCPPanel = XPModuleMaxLoadValue + space + amp;
                        break;
                    default:
                        VoltageTypes panelVoltageType = (VoltageTypes)(enclosureDevice.BelridorParent as Enclosure).PowerPanelModelSolution.SupportedVoltage;
                        double? maxPower = enclosureDevice.ModelInfo.GetMaximumPower(panelVoltageType, PowerUnitType.Watts);
                        // If the module model gives no power (null or -1), the first controller
                        // model's maximum power at the panel voltage is used instead.
                        if (maxPower == null || maxPower == -1) {
                            // Getting maximum power, irrespective the circuit curcuit breaker size
                            maxPower = enclosureDevice.ModelInfo.SwitchLegControllerInfoList[0].GetMaximumPower(panelVoltageType, PowerUnitType.Watts, 0);
                        }

                        maxLoadForCCPPanel = Math.Round((double)maxPower, 2).ToString();

                        string maxLoadPerCircuitTextValue = VisualIdManager.GetManager().GetString(I18NStringKey.Max_LColon, ReportUtilities.ReportCultureInfo);
                        // The label is separated by a space only for secondary types where
                        // ShowMaxLoadPerCircuitInformation is true; otherwise it is appended
                        // directly.
                        if (ReportUtilities.ShowMaxLoadPerCircuitInformation(enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType)) {
                            maxLoadForCCPPanel = maxLoadForCCPPanel + space + maxLoadPerCircuitTextValue;
                        }
                        else {
                            maxLoadForCCPPanel += maxLoadPerCircuitTextValue;
                        }
                        break;
                }
            }

            return maxLoadForCCPPanel;
        }

        /// <summary>
        /// The per-circuit maximum text for a single ESN module, based on the voltages of its own
        /// loads.
        /// </summary>
        private static string Get_MaxLoadCircuitForEnclosureDevice(EnclosureDevice enclosurDevice) {
            IEnumerable<double> maximumPowers = GetMaxWattagePerCircuitForEnclosureDevice(enclosurDevice);

            return GetMaximumPowerString(enclosurDevice.ModelInfo, maximumPowers);
        }

        private static string Get_MaxLoadCircuitForEnclosure(Enclosure enclosure) {
            IEnumerable<double> maximumPowers = GetMaxWattagePerCircuitForPanel(enclosure);

            return GetMaximumPowerString(enclosure.ModelInfo, maximumPowers);
        }

        /// <summary>
        /// Turns a list of per-circuit maximum powers into display text. Adaptive ESN and 20ADPM
        /// device models with two or more different maximums show a fixed localized "various" text
        /// instead of the list.
        /// </summary>
        private static string GetMaximumPowerString(ModelInfo modelInfo, IEnumerable<double> maximumPowers) {
            string maximumPower = string.Empty;

            bool isESNAdaptive = modelInfo.EnclosureDeviceInfo?.EnclosureDeviceType.IsESNAdaptive() == true;
            bool includesmarterESN = modelInfo.EnclosureDeviceInfo?.EnclosureDeviceType.Is20ADPM() == true;
            if (modelInfo.EnclosureDeviceInfo != null && maximumPowers.Count() >= 2 && (isESNAdaptive || includesmarterESN)) {
                if (isESNAdaptive) {
                    maximumPower = VisualIdManager.GetManager().GetString(I18NStringKey.VariousDependsOnAdaptInputs);
                }
                else {
                    maximumPower = VisualIdManager.GetManager().GetString(I18NStringKey.Variouspendson120V208V240V240VOutputPlugs);
                }
            }
            else {
                // The other cases list the powers in ascending order, each formatted and chained
                // with the localized comma-list format. For example, maximums 1920 and 960 are
                // listed with 960 first. An empty list gives an empty string.
                maximumPowers = maximumPowers.OrderBy(power => power);
                foreach (double power in maximumPowers) {
                    string maxLoadValue =
                        VisualIdManager.GetManager().GetString(I18NStringKey.XDotCultureVANumericPlaceholder, ReportUtilities.ReportCultureInfo, power);
                    if (string.IsNullOrEmpty(maximumPower)) {
                        maximumPower = maxLoadValue;
                    }
                    else {
                        maximumPower = VisualIdManager.GetManager().GetString(I18NStringKey.XDotXInCommaSeparatedList, ReportUtilities.ReportCultureInfo, maximumPower, maxLoadValue);
                    }
                }
            }
            return maximumPower;
        }

        private static double GetMaxPowerForSwitchLegController(SwitchLegControllerInfo switchLegControllerInfo) {
            double maxPower = 0;

            foreach (Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ModelInfoObjectType, PowerLookupInfo> powerLookupInfo in switchLegControllerInfo.PowerLookupInfos) {
                if (maxPower < powerLookupInfo.Value.MaximumPower) {
                    maxPower = powerLookupInfo.Value.MaximumPower;
                }
            }

            return maxPower;
        }

        /// <summary>
        /// LP dimming panels show their dimmed hot load per module with the localized per-module
        /// amp text. Every other panel shows the per-circuit maximums of the model chosen by
        /// GetMaxWattagePerCircuitForPanel.
        /// </summary>
        private static string Get_MaxLoadCircuitForPanels(Enclosure enclosure) {
            string maxLoadCircuit = string.Empty;

            if (enclosure.IsLPDimmingPanel) {
                maxLoadCircuit = enclosure.PowerPanelModelSolution.MaxDimmedHotLoadPerModule.ToString() + VisualIdManager.GetManager().GetString(I18NStringKey.AmpPerModule);
            }
            else {
                maxLoadCircuit = Get_MaxLoadCircuitForEnclosure(enclosure);
            }

            return maxLoadCircuit;
        }

        /// <summary>
        /// Chooses the model whose controller powers are looked up. GP panels use their first
        /// QSDimmingModule or QSHighCapacityDimmingModuleLegacy device, together with the breaker
        /// size of their first device. XP panels use the contained XPSwitch model, together with
        /// the same breaker size. Any other panel uses its own model with a None breaker
        /// size.
        /// </summary>
        private static IEnumerable<double> GetMaxWattagePerCircuitForPanel(Enclosure enclosure) {
            BreakerSizeTypes breakerSize = BreakerSizeTypes.None;
            ModelInfo modelInfo = null;

            if (enclosure != null) {
                if (enclosure.IsGPPanel) {
                    modelInfo = enclosure.GetEnclosureDevices().First(ed => ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSDimmingModule || ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSHighCapacityDimmingModuleLegacy).ModelInfo;
                    breakerSize = enclosure.GetEnclosureDevices()[0].GetBreakerSize();
                }
                else if (enclosure.IsXPPanel) {
                    modelInfo = enclosure.ModelInfo.ContainedModelInfoList.First(containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.XPSwitch).HeldModelInfo;
                    breakerSize = enclosure.GetEnclosureDevices()[0].GetBreakerSize();
                }
                else {
                    modelInfo = enclosure.ModelInfo;
                }
            }

            return GetMaxWattagePerCircuit(enclosure.GetEnclosureDevices().ToList(), modelInfo, breakerSize);
        }

        private static IEnumerable<double> GetMaxWattagePerCircuitForEnclosureDevice(EnclosureDevice enclosureDevice) {
            return GetMaxWattagePerCircuit(new List<EnclosureDevice>() { enclosureDevice }, enclosureDevice.ModelInfo);
        }

        /// <summary>
        /// Looks up per-circuit maximum powers for every distinct voltage among the assigned loads
        /// of the given devices. If no power is found, it falls back to the project's most common
        /// voltage, and then to its alternate voltage, when the model supports them. Duplicates
        /// across voltages are removed at the end.
        /// </summary>
        private static IEnumerable<double> GetMaxWattagePerCircuit(List<EnclosureDevice> enclosureDevices, ModelInfo modelInfo, BreakerSizeTypes breakerSize = BreakerSizeTypes.None) {
            IList<VoltageTypes> voltages = new List<VoltageTypes>();
            IEnumerable<double> maximumPowers = new List<double>();
            Project project = Project.Fetch();

            foreach (EnclosureDevice enclosureDevice in enclosureDevices) {
                foreach (SwitchLegController switchLegController in enclosureDevice.ObservableSwitchLegControllers) {
                    // Each load voltage is added once, however many loads use it.
                    if (switchLegController.AssignedSwitchLeg != null && (!voltages.Contains(switchLegController.AssignedSwitchLeg.Voltage))) {
                        voltages.Add(switchLegController.AssignedSwitchLeg.Voltage);
                    }
                }
            }

            foreach (VoltageTypes voltage in voltages) {
                // Unique maximum power values per circuit for the voltages associated with the loads
                maximumPowers = maximumPowers.Concat(GetUniquePowers(voltage, modelInfo.SwitchLegControllerInfoList, breakerSize));
            }

            // When the device does not support the loads, use the project's most common voltage, then the alternate voltage
            if (maximumPowers.Count() == 0 && modelInfo.VoltageTypeList.Contains(project.SelectedLocationMostCommonVoltage)) {
                maximumPowers = maximumPowers.Concat(GetUniquePowers(project.SelectedLocationMostCommonVoltage, modelInfo.SwitchLegControllerInfoList, breakerSize));
            }

            if (maximumPowers.Count() == 0 && modelInfo.VoltageTypeList.Contains(project.AlternateVoltage)) {
                maximumPowers = maximumPowers.Concat(GetUniquePowers(project.AlternateVoltage, modelInfo.SwitchLegControllerInfoList, breakerSize));
            }

            return maximumPowers.Distinct();
        }

        /// <summary>
        /// Asks every controller model for its maximum power at this voltage and breaker size,
        /// skips models that give none, and removes duplicate values.
        /// </summary>
        private static IEnumerable<double> GetUniquePowers(VoltageTypes voltageTypes, System.Collections.ObjectModel.ReadOnlyCollection<SwitchLegControllerInfo> switchLegControllerInfos, BreakerSizeTypes breakerSize) {

            IList<double> powerList = new List<double>();

            foreach (SwitchLegControllerInfo swlcInfo in switchLegControllerInfos) {
                double? maxPowerAttainable = swlcInfo.GetMaximumPower(voltageTypes, PowerUnitType.Watts, 0, breakerSize);
                if (maxPowerAttainable.HasValue) {
                    powerList.Add(maxPowerAttainable.Value);
                }
            }

            return powerList.Distinct();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Execute Panel Schedule Report Generation
        /// </summary>
        /// <param name="reportTemplate">report template</param>
        /// <returns>generated data table</returns>
        internal override System.Data.DataTable Execute(ReportTemplate reportTemplate) {
            // Each call starts from a new empty table, which all the fill methods write into. It
            // must be created before FillData runs.
            this.PanelScheduleReportTable = new ReportDataSet.PanelScheduleReportDataTable();

            this.FillData();

            return this.PanelScheduleReportTable;
        }

        #endregion

    }
}
