/*
 * Builds the ordered list of column accessors for a panel schedule report and sizes each column as
 * a rounded percentage of TotalAvailableWidth. CreateAccessors runs three steps in a fixed order.
 * SetDefaultWidth fills the width fields. CreateFixedWidthAccessors adds the always-present,
 * option-driven and panel-specific columns. CreateFloatingColumnAccessors then shares what is left
 * of RemainingWidth among the area, zone description, fixture notes and zone name columns. Each
 * subclass covers one panel type and overrides the width defaults or the fixed step to add
 * wattage, phase, feed circuit, module or max-load columns. Every accessor is stored under a key
 * in a SortedList, so the key, not the order of insertion, sets the column's position in the
 * returned list.
 */
using Belridor.Gulliver.DomainObjects.Preferences;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Abstract class which provides accessors as per the checked column options on report console
    /// </summary>
    public abstract class PanelScheduleReportAccessorsProvider
    {
        //Column widths
        protected int outputColumnWidth;
        protected int loadNameColumnWidth;
        protected int fixtureNameColumnWidth;
        protected int voltageColumnWidth;
        protected int loadTypeColumnWidth;
        protected int emergencyControllerColumnWidth;
        protected int interfaceTypeColumnWidth;
        protected int interfaceQuantityColumnWidth;
        /// <summary>
        /// areaNameColumnWidth, zoneDescriptionWidth and fixtureDescriptionWidth start as base
        /// widths, and the floating step adds divCoef to them in place when their option is
        /// checked, so after CreateAccessors they hold final widths rather than defaults.
        /// </summary>
        protected int areaNameColumnWidth;
        protected int zoneNameColumnWidth;
        protected int zoneDescriptionWidth;
        protected int fixtureDescriptionWidth;

        /// <summary>
        /// Every percentage width is taken of this value. Each column width given to an accessor is
        /// also subtracted from RemainingWidth, and the zone name column takes whatever is left, so
        /// those widths add up to exactly this total.
        /// </summary>
        protected int TotalAvailableWidth { get; private set; }
        /// <summary>
        /// Comes from a constructor argument, not from ColumnOptions, and adds or omits the
        /// interface type and interface quantity columns together.
        /// </summary>
        protected bool ShowInterfaceColumn { get; private set; }
        /// <summary>
        /// Also a constructor argument, independent of ColumnOptions; it alone decides whether the
        /// emergency controller column is added.
        /// </summary>
        protected bool ShowEmergencyControllerColumn { get; private set; }

        /// <summary>
        /// Starts equal to TotalAvailableWidth and drops by each column's width as accessors are
        /// added. It goes negative when the chosen columns' percentages come to more than 100.
        /// </summary>
        protected int RemainingWidth { get; set; }

        /// <summary>
        /// The key is the column's position: Values come back in ascending key order whatever the
        /// insertion order, and gaps between keys are skipped. SortedList.Add throws
        /// ArgumentException for a key already present, so each key can be used only once per
        /// build.
        /// </summary>
        protected SortedList<int, IReportColumnAccessor> columnAccessors;

        /// <summary>
        /// A flags value; IsColumnChecked tests single option bits in it.
        /// </summary>
        protected PreferenceEnumerations.PanelScheduleReportColumnOptions ColumnOptions { get; private set; }

        /// <summary>
        /// Only stores the options and sets RemainingWidth to the full width; no width or accessor
        /// is computed until CreateAccessors runs.
        /// </summary>
        public PanelScheduleReportAccessorsProvider(PreferenceEnumerations.PanelScheduleReportColumnOptions columnOptions, int totalAvailableWidth, bool showInterfaceColumn, bool showEmergencyControllerColumn)
        {
            ColumnOptions = columnOptions;
            TotalAvailableWidth = totalAvailableWidth;
            ShowInterfaceColumn = showInterfaceColumn;
            ShowEmergencyControllerColumn = showEmergencyControllerColumn;
            RemainingWidth = totalAvailableWidth;

            columnAccessors = new SortedList<int, IReportColumnAccessor>();
        }

        /// <summary>
        /// Adds the output number at key 0 every time, and each other column only when its option
        /// or flag is set, subtracting each width from RemainingWidth. Subclasses call this first
        /// and then add keys 12 and up, so keys 0 to 11 here must stay clear of theirs.
        /// </summary>
        protected virtual void CreateFixedWidthAccessors()
        {
            columnAccessors.Add(0, new PanelScheduleOutputNumberAccessor(outputColumnWidth));
            this.RemainingWidth -= outputColumnWidth;

            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.LoadName))
            {
                columnAccessors.Add(2, new PanelScheduleLoadNameAccessor(this.loadNameColumnWidth));
                RemainingWidth -= loadNameColumnWidth;
            }

            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.Fixture))
            {
                columnAccessors.Add(5, new PanelScheduleFixtureNameAccessor(fixtureNameColumnWidth));
                RemainingWidth -= fixtureNameColumnWidth;
            }

            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.Voltage))
            {
                columnAccessors.Add(7, new PanelScheduleVoltageAccessor(voltageColumnWidth));
                RemainingWidth -= voltageColumnWidth;
            }

            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.LoadType))
            {
                columnAccessors.Add(8, new PanelScheduleLoadTypeAccessor(loadTypeColumnWidth));
                RemainingWidth -= loadTypeColumnWidth;
            }

            if (ShowInterfaceColumn)
            {
                columnAccessors.Add(9, new PanelScheduleInterfaceAccessor(interfaceTypeColumnWidth));
                RemainingWidth -= interfaceTypeColumnWidth;

                columnAccessors.Add(10, new PanelScheduleInterfaceQuantityAccessor(interfaceQuantityColumnWidth));
                RemainingWidth -= interfaceQuantityColumnWidth;
            }

            if (ShowEmergencyControllerColumn)
            {
                columnAccessors.Add(11, new PanelScheduleEmergencyControllerAccessor(emergencyControllerColumnWidth));
                RemainingWidth -= emergencyControllerColumnWidth;
            }
        }

        /// <summary>
        /// Subtracts the base widths of zone name and of each checked floating column, then splits
        /// what is left into thirds. Each checked column among area, fixture notes and zone
        /// description gets one third added. Zone name takes its base width plus everything still
        /// remaining.
        /// </summary>
        protected virtual void CreateFloatingColumnAccessors()
        {
            bool spanFixtureDescription = false;
            bool spanAreaColumn = false;
            bool spanFixtureNotesColumn = false;

            // Zone name is always added, so its base width is reserved even when no floating
            // option is checked.
            RemainingWidth -= zoneNameColumnWidth;
            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.Area))
            {
                spanAreaColumn = true;
                RemainingWidth -= areaNameColumnWidth;
            }

            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.ZoneDescription))
            {
                RemainingWidth -= zoneDescriptionWidth;
                spanFixtureDescription = true;
            }

            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.FixtureDescription))
            {
                RemainingWidth -= fixtureDescriptionWidth;
                spanFixtureNotesColumn = true;
            }

            //Divide remaining width equally among the 3 columns
            int divCoef = RemainingWidth / 3;

            // divCoef is a third of the rest even when fewer than three floating columns are
            // checked, so unclaimed shares and the integer-division remainder stay for zone name.
            // Example, width 1000 with only output as a fixed column: 962 left, minus zone 75,
            // area 100 and both descriptions 115 leaves 557. divCoef is then 185, so area becomes
            // 285 and both descriptions 300, while zone name gets 75 + 2 = 77.
            if (spanAreaColumn)
            {
                // If the fixed columns already used more than the total, divCoef is negative (C#
                // integer division truncates toward zero), and the checked floating columns shrink
                // below their base widths.
                this.areaNameColumnWidth += divCoef;
                columnAccessors.Add(1, new PanelScheduleAreaNameAccessor(this.areaNameColumnWidth));
                RemainingWidth -= divCoef;
            }
            if (spanFixtureNotesColumn)
            {
                this.fixtureDescriptionWidth += divCoef;
                columnAccessors.Add(6, new PanelScheduleFixtureDescriptionAccessor(this.fixtureDescriptionWidth));
                RemainingWidth -= divCoef;
            }
            if (spanFixtureDescription)
            {
                this.zoneDescriptionWidth += divCoef;
                columnAccessors.Add(4, new PanelScheduleZoneDescriptionAccessor(this.zoneDescriptionWidth));
                RemainingWidth -= divCoef;
            }

            // Added last so it can take the final RemainingWidth; key 3 still places it between
            // load name and zone description.
            columnAccessors.Add(3, new PanelScheduleZoneNameAccessor(this.zoneNameColumnWidth + this.RemainingWidth));
        }

        /// <summary>
        /// Function to Check if the column is checked in console.
        /// </summary>
        /// <param name="selectedColumnOption"></param>
        /// <returns></returns>
        protected bool IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions selectedColumnOption)
        {
            // Bitwise test on the flags value, true when the option's bit is set. An argument that
            // combined several options would return true if any one of them were set.
            return (ColumnOptions & selectedColumnOption) != 0;
        }

        protected int CalculatePercentageWidth(int totalAvailableWidth, double percen)
        {
            // percen is a percentage, not a fraction. 1000 and 3.75 give 37.5, which Math.Round's
            // default round-half-to-even turns into 38, while 12.5 would become 12. Each column is
            // rounded on its own, and RemainingWidth absorbs any rounding difference.
            return (int)Math.Round(totalAvailableWidth * percen / 100);
        }

        /// <summary>
        /// Base percentages for every provider that does not override this; the twelve fields
        /// together come to 94.75% of the width, before any subclass columns.
        /// </summary>
        protected virtual void SetDefaultWidth()
        {
            this.outputColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 3.75);
            this.loadNameColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 5);
            this.fixtureNameColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 8.75);
            this.voltageColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 5.50);
            loadTypeColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 7.50);
            emergencyControllerColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 7.50);
            interfaceTypeColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 12.50);
            interfaceQuantityColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 3.75);
            this.areaNameColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 10);
            this.zoneNameColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 7.5);
            this.zoneDescriptionWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 11.5);
            this.fixtureDescriptionWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 11.5);
        }

        /// <summary>
        /// The steps must run in this order: widths must exist before the fixed step reads them,
        /// and the floating step must come last because it shares out whatever RemainingWidth the
        /// fixed step left. RemainingWidth and columnAccessors are never reset, so a second call on
        /// the same instance would add keys already present.
        /// </summary>
        public IList<IReportColumnAccessor> CreateAccessors()
        {
            SetDefaultWidth();

            CreateFixedWidthAccessors();

            CreateFloatingColumnAccessors();

            return columnAccessors.Values;
        }
    }

    /// <summary>
    /// Implementation for accessor generation for ESN and High Voltage CCP panel 
    /// </summary>
    public class ESNAndHighVoltagePanelAccessorsProvider : PanelScheduleReportAccessorsProvider
    {
        public ESNAndHighVoltagePanelAccessorsProvider(PreferenceEnumerations.PanelScheduleReportColumnOptions columnOptions, int totalAvailableWidth, bool showInterfaceColumn, bool showEmergencyControllerColumn)
            : base(columnOptions, totalAvailableWidth, showInterfaceColumn, showEmergencyControllerColumn)
        {

        }
        /// <summary>
        /// Keeps the base fixed columns and appends wattage at key 12 and feed circuit at key 13,
        /// which appear whatever options are checked.
        /// </summary>
        protected override void CreateFixedWidthAccessors()
        {
            base.CreateFixedWidthAccessors();
            int wattageColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 6.25);
            int feedCircuitColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 7.75);

            columnAccessors.Add(12, new PanelScheduleWattageAccessor(wattageColumnWidth));
            RemainingWidth -= wattageColumnWidth;
            columnAccessors.Add(13, new PanelScheduleFeedCircuitAccessor(feedCircuitColumnWidth));
            RemainingWidth -= feedCircuitColumnWidth;
        }

        /// <summary>
        /// Replaces the base defaults entirely without calling base, so every field must be set
        /// here; area, zone name and both description columns start wider than in the base class.
        /// With every option and flag on, these widths plus wattage and feed circuit total 127.5%,
        /// so divCoef comes out negative.
        /// </summary>
        protected override void SetDefaultWidth()
        {
            this.outputColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 3.75);
            this.areaNameColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 13.75);
            this.loadNameColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 5);
            this.zoneNameColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 8.75);
            this.zoneDescriptionWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 16.50);
            this.fixtureDescriptionWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 16.50);
            this.fixtureNameColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 10);
            this.voltageColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 5.50);
            loadTypeColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 8.75);
            emergencyControllerColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 8.75);
            interfaceTypeColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 12.50);
            interfaceQuantityColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 3.75);
        }
    }

    /// <summary>
    /// Implementation for accessor generation for XPGP 12-Space Generic Feed Through Panel
    /// </summary>
    public class XPGPGenericFeedThroughtPanelAccessorsProvider : PanelScheduleReportAccessorsProvider
    {
        public XPGPGenericFeedThroughtPanelAccessorsProvider(PreferenceEnumerations.PanelScheduleReportColumnOptions columnOptions, int totalAvailableWidth, bool showInterfaceColumn, bool showEmergencyControllerColumn)
            : base(columnOptions, totalAvailableWidth, showInterfaceColumn, showEmergencyControllerColumn)
        {

        }
        /// <summary>
        /// Uses the base default widths and otherwise matches the ESN provider, except that its
        /// feed circuit column is 8.75% wide.
        /// </summary>
        protected override void CreateFixedWidthAccessors()
        {
            base.CreateFixedWidthAccessors();
            int wattageColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 6.25);
            int feedCircuitColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 8.75);

            columnAccessors.Add(12, new PanelScheduleWattageAccessor(wattageColumnWidth));
            RemainingWidth -= wattageColumnWidth;
            columnAccessors.Add(13, new PanelScheduleFeedCircuitAccessor(feedCircuitColumnWidth));
            RemainingWidth -= feedCircuitColumnWidth;
        }
    }

    /// <summary>
    /// Implementation for accessor generation for GP Panel &amp; QS Plug-In Type
    /// </summary>
    public class GPPanelAccessorsProvider : PanelScheduleReportAccessorsProvider
    {
        /// <summary>
        /// When true, the output number column at key 0 is replaced by a breaker number column.
        /// </summary>
        private bool isGPPanel;
        public GPPanelAccessorsProvider(PreferenceEnumerations.PanelScheduleReportColumnOptions columnOptions, int totalAvailableWidth, bool showInterfaceColumn, bool isGPPanel, bool showEmergencyControllerColumn)
            : base(columnOptions, totalAvailableWidth, showInterfaceColumn, showEmergencyControllerColumn)
        {
            this.isGPPanel = isGPPanel;
        }
        /// <summary>
        /// Adds wattage at key 12 and phase at key 13 after the base columns.
        /// </summary>
        protected override void CreateFixedWidthAccessors()
        {
            base.CreateFixedWidthAccessors();
            int lpBreakerTypeColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 3.75);
            int wattageColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 6.25);
            int phaseColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 3.75);

            if (isGPPanel)
            {
                // RemoveAt takes an index, not a key. Index 0 is key 0 because the base step
                // always adds the output column there and no key is lower. RemainingWidth is left
                // as it is: the breaker and output widths are both 3.75% of the same total, so the
                // amount already subtracted still matches.
                columnAccessors.RemoveAt(0);
                columnAccessors.Add(0, new PanelScheduleBreakerNumberAccessor(lpBreakerTypeColumnWidth));
            }

            columnAccessors.Add(12, new PanelScheduleWattageAccessor(wattageColumnWidth));
            RemainingWidth -= wattageColumnWidth;
            columnAccessors.Add(13, new PanelSchedulePhaseAccessor(phaseColumnWidth));
            RemainingWidth -= phaseColumnWidth;
        }
    }

    /// <summary>
    /// Implementation for accessor generation for LP and CCP 
    /// </summary>
    public class LPCCPPanelAccessorsProvider : PanelScheduleReportAccessorsProvider
    {
        /// <summary>
        /// When true, a max-load column goes to key 13; otherwise key 13 stays empty and the
        /// SortedList simply leaves it out.
        /// </summary>
        private bool isCCPPanel;
        public LPCCPPanelAccessorsProvider(PreferenceEnumerations.PanelScheduleReportColumnOptions columnOptions, int totalAvailableWidth, bool showInterfaceColumn, bool isCCPPanel, bool showEmergencyControllerColumn)
            : base(columnOptions, totalAvailableWidth, showInterfaceColumn, showEmergencyControllerColumn)
        {
            this.isCCPPanel = isCCPPanel;
        }
        /// <summary>
        /// Adds wattage, the optional max load, module number and phase at keys 12 to 15, each
        /// subtracting its width.
        /// </summary>
        protected override void CreateFixedWidthAccessors()
        {
            base.CreateFixedWidthAccessors();
            int wattageColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 6.25);
            int phaseColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 2.50);
            int moduleNumberColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 6.25);
            int maxLoadWidth = CalculatePercentageWidth(TotalAvailableWidth, 6.25);

            columnAccessors.Add(12, new PanelScheduleWattageAccessor(wattageColumnWidth));
            RemainingWidth -= wattageColumnWidth;
            if (isCCPPanel)
            {
                columnAccessors.Add(13, new PanelScheduleMaxLoadAccessor(maxLoadWidth));
                RemainingWidth -= maxLoadWidth;
            }
            columnAccessors.Add(14, new PanelScheduleModuleNumberAccessor(moduleNumberColumnWidth));
            RemainingWidth -= moduleNumberColumnWidth;
            columnAccessors.Add(15, new PanelSchedulePhaseAccessor(phaseColumnWidth));
            RemainingWidth -= phaseColumnWidth;
        }
    }

    /// <summary>
    /// Implementation for accessor generation for CCP Feed Through Panel
    /// </summary>
    public class CCPFeedThroughPanelAccessorsProvider : PanelScheduleReportAccessorsProvider
    {
        public CCPFeedThroughPanelAccessorsProvider(PreferenceEnumerations.PanelScheduleReportColumnOptions columnOptions, int totalAvailableWidth, bool showInterfaceColumn, bool showEmergencyControllerColumn)
            : base(columnOptions, totalAvailableWidth, showInterfaceColumn, showEmergencyControllerColumn)
        {

        }
        /// <summary>
        /// Follows the CCP case of LPCCPPanelAccessorsProvider, but key 15 holds a feed circuit
        /// accessor, given the 8.75% width stored in phaseColumnWidth.
        /// </summary>
        protected override void CreateFixedWidthAccessors()
        {
            base.CreateFixedWidthAccessors();
            int wattageColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 6.25);
            int phaseColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 8.75);
            int moduleNumberColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 6.25);
            int maxLoadWidth = CalculatePercentageWidth(TotalAvailableWidth, 6.25);

            columnAccessors.Add(12, new PanelScheduleWattageAccessor(wattageColumnWidth));
            RemainingWidth -= wattageColumnWidth;
            columnAccessors.Add(13, new PanelScheduleMaxLoadAccessor(maxLoadWidth));
            RemainingWidth -= maxLoadWidth;
            columnAccessors.Add(14, new PanelScheduleModuleNumberAccessor(moduleNumberColumnWidth));
            RemainingWidth -= moduleNumberColumnWidth;
            columnAccessors.Add(15, new PanelScheduleFeedCircuitAccessor(phaseColumnWidth));
            RemainingWidth -= phaseColumnWidth;
        }
    }

    /// <summary>
    /// Overrides both the fixed and the floating step without calling base, using its own key
    /// layout: module number, module type and output number come first, and a dummy reference
    /// accessor sits at key 4 among the floating columns.
    /// </summary>
    public class QSDinRailPanelAccessorsProvider : PanelScheduleReportAccessorsProvider
    {
        /// <summary>
        /// Picks between a feed circuit column and a phase column at key 17.
        /// </summary>
        private readonly bool isFeedThrough;
        public QSDinRailPanelAccessorsProvider(PreferenceEnumerations.PanelScheduleReportColumnOptions columnOptions, int totalAvailableWidth, bool showInterfaceColumn, bool isFeedThrough, bool showEmergencyControllerColumn)
            : base(columnOptions, totalAvailableWidth, showInterfaceColumn, showEmergencyControllerColumn)
        {
            this.isFeedThrough = isFeedThrough;
        }

        /// <summary>
        /// Runs after the base SetDefaultWidth, so the voltage, load type, load name, fixture name,
        /// interface quantity and emergency widths are the base defaults.
        /// </summary>
        protected override void CreateFixedWidthAccessors()
        {
            // This width goes to the module number accessor at key 1.
            int breakerNumberColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 5.5);
            int moduleTypeColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 8.5);
            int wattageColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 6.25);
            int phaseColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 2.75);
            int feedCircuitColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 8.75);

            // These assignments overwrite the values SetDefaultWidth just set, making output 3%
            // instead of 3.75% and interface type 11% instead of 12.5%. They must stay before the
            // accessors below that read them.
            outputColumnWidth = CalculatePercentageWidth(this.TotalAvailableWidth, 3);
            this.interfaceTypeColumnWidth = CalculatePercentageWidth(TotalAvailableWidth, 11);

            columnAccessors.Add(1, new PanelScheduleModuleNumberAccessor(breakerNumberColumnWidth));
            RemainingWidth -= breakerNumberColumnWidth;
            columnAccessors.Add(2, new PanelScheduleModuleTypeAccessor(moduleTypeColumnWidth));
            RemainingWidth -= moduleTypeColumnWidth;
            columnAccessors.Add(3, new PanelScheduleOutputNumberAccessor(outputColumnWidth));
            RemainingWidth -= outputColumnWidth;
            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.Voltage))
            {
                columnAccessors.Add(8, new PanelScheduleVoltageAccessor(voltageColumnWidth));
                RemainingWidth -= voltageColumnWidth;
            }
            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.LoadType))
            {
                columnAccessors.Add(9, new PanelScheduleLoadTypeAccessor(loadTypeColumnWidth));
                RemainingWidth -= loadTypeColumnWidth;
            }
            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.LoadName))
            {
                columnAccessors.Add(10, new PanelScheduleLoadNameAccessor(loadNameColumnWidth));
                RemainingWidth -= loadNameColumnWidth;
            }
            if (ShowInterfaceColumn)
            {
                columnAccessors.Add(11, new PanelScheduleInterfaceAccessor(this.interfaceTypeColumnWidth));
                RemainingWidth -= interfaceTypeColumnWidth;

                columnAccessors.Add(12, new PanelScheduleInterfaceQuantityAccessor(interfaceQuantityColumnWidth));
                RemainingWidth -= interfaceQuantityColumnWidth;
            }
            if (ShowEmergencyControllerColumn)
            {
                columnAccessors.Add(13, new PanelScheduleEmergencyControllerAccessor(emergencyControllerColumnWidth));
                RemainingWidth -= emergencyControllerColumnWidth;
            }
            // Wattage at key 14 is added every time, unlike the option-driven columns around it.
            columnAccessors.Add(14, new PanelScheduleWattageAccessor(wattageColumnWidth));
            RemainingWidth -= wattageColumnWidth;

            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.Fixture))
            {
                columnAccessors.Add(15, new PanelScheduleFixtureNameAccessor(fixtureNameColumnWidth));
                RemainingWidth -= fixtureNameColumnWidth;
            }

            // Key 17 always gets exactly one column: feed circuit (8.75%) for a feed-through
            // panel, phase (2.75%) otherwise.
            if (isFeedThrough)
            {
                columnAccessors.Add(17, new PanelScheduleFeedCircuitAccessor(feedCircuitColumnWidth));
                RemainingWidth -= feedCircuitColumnWidth;
            }
            else
            {
                columnAccessors.Add(17, new PanelSchedulePhaseAccessor(phaseColumnWidth));
                RemainingWidth -= phaseColumnWidth;
            }
        }

        /// <summary>
        /// Shares the width the same way as the base floating step, with keys moved to fit this
        /// layout (area 5, zone name 6, zone description 7, notes 16), plus the dummy reference
        /// accessor at key 4.
        /// </summary>
        protected override void CreateFloatingColumnAccessors()
        {
            bool spanFixtureDescription = false;
            bool spanAreaColumn = false;
            bool spanFixtureNotesColumn = false;

            RemainingWidth -= zoneNameColumnWidth;
            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.Area))
            {
                spanAreaColumn = true;
                RemainingWidth -= areaNameColumnWidth;
            }

            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.ZoneDescription))
            {
                RemainingWidth -= zoneDescriptionWidth;
                spanFixtureDescription = true;
            }

            if (IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.FixtureDescription))
            {
                RemainingWidth -= fixtureDescriptionWidth;
                spanFixtureNotesColumn = true;
            }

            //Divide remaining width equally among the 3 columns
            int divCoef = RemainingWidth / 3;

            // The dummy accessor takes nothing from RemainingWidth. Its argument runs from 4 when
            // none of the seven counted options is checked up to 11 when all are.
            columnAccessors.Add(4, new PanelScheduleDummyReferenceAccessor(11 - CalculateNumberOfColumnsNotToSpan()));

            if (spanAreaColumn)
            {
                this.areaNameColumnWidth += divCoef;
                columnAccessors.Add(5, new PanelScheduleAreaNameAccessor(this.areaNameColumnWidth));
                RemainingWidth -= divCoef;
            }
            if (spanFixtureNotesColumn)
            {
                this.fixtureDescriptionWidth += divCoef;
                columnAccessors.Add(16, new PanelScheduleFixtureDescriptionAccessor(this.fixtureDescriptionWidth));
                RemainingWidth -= divCoef;
            }
            if (spanFixtureDescription)
            {
                this.zoneDescriptionWidth += divCoef;
                columnAccessors.Add(7, new PanelScheduleZoneDescriptionAccessor(this.zoneDescriptionWidth));
                RemainingWidth -= divCoef;
            }

            columnAccessors.Add(6, new PanelScheduleZoneNameAccessor(this.zoneNameColumnWidth + this.RemainingWidth));
        }

        /// <summary>
        /// Counts how many of seven options are unchecked: area, zone description, voltage, load
        /// type, load name, fixture name and fixture notes; the interface and emergency flags are
        /// not counted. Example: with only Voltage and LoadName checked, the result is 5.
        /// </summary>
        private int CalculateNumberOfColumnsNotToSpan()
        {
            int numbnottospanenclosure = 0;
            {
                // One column is already considered before adding dummy accessor.
                if (!this.IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.Area))
                    numbnottospanenclosure = numbnottospanenclosure + 1;
                if (!this.IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.ZoneDescription))
                    numbnottospanenclosure = numbnottospanenclosure + 1;
                if (!this.IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.Voltage))
                    numbnottospanenclosure = numbnottospanenclosure + 1;
                if (!this.IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.LoadType))
                    numbnottospanenclosure = numbnottospanenclosure + 1;
                if (!this.IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.LoadName))
                    numbnottospanenclosure = numbnottospanenclosure + 1;
                if (!this.IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.Fixture))
                    numbnottospanenclosure = numbnottospanenclosure + 1;
                if (!this.IsColumnChecked(PreferenceEnumerations.PanelScheduleReportColumnOptions.FixtureDescription))
                    numbnottospanenclosure = numbnottospanenclosure + 1;
            }
            return numbnottospanenclosure;
        }
    }

}
