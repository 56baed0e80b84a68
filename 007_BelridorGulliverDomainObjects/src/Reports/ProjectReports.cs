/*
 * Holds the data behind a project's device reports: groups of priced line items and a project-wide
 * total built from them. ProjectReportData maps keys chosen by the caller to item groups, creating
 * a group the first time its key is asked for, and rebuilds the project total on each read from
 * every group's all-rooms total. Each ProjectReportItem holds a model, a quantity per room and for
 * all rooms, and works out its unit cost when read: from an explicit price, the price catalog or a
 * stored default. In Bill of Material reports that cost is scaled by a factor picked from the
 * item's price group. Cost values of zero or below pass through the totals unchanged and become
 * display text through ReportUtilities, while lead times are looked up from the model number on
 * every read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// Base for the report types that own ProjectReportItem instances; an item keeps a reference to
    /// its report so pricing can ask whether that report is a BillOfMaterialReport and read its
    /// pricing factors.
    /// </summary>
    internal abstract class ProjectReportBase
    {
        protected Area RootArea
        {
            get
            {
                // Product types with a processor-system hierarchy keep their areas under the first
                // processor system of the first domain; other product types keep them directly
                // under the first domain. Only the first domain and the first processor system are
                // read either way.
                if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
                {
                    return Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0].RootArea;
                }
                else
                {
                    return Project.Fetch().GetDomains()[0].RootArea;
                }
            }
        }

        protected abstract void ParseParameters(ReportTemplate reportTemplate);
    }

    /// <summary>
    /// The result of building a report: item groups under arbitrary object keys, plus a project
    /// total worked out from them.
    /// </summary>
    public class ProjectReportData
    {
        /// <summary>
        /// The keys are compared with the default Dictionary comparer, so the key type's Equals and
        /// GetHashCode decide whether two keys name the same group.
        /// </summary>
        private Dictionary<Object, ProjectReportItemGroup> reportsMap;
        private TotalCost projectTotal;

        /// <summary>
        /// Kept only to build a new TotalCost each time ProjectTotal is read.
        /// </summary>
        private I18NStringKey incompleteTotalStringKey;
        private I18NStringKey completeTotalStringKey;
        private I18NStringKey nullCostStringKey;

        public ProjectReportData(I18NStringKey incompleteTotalStringKey, I18NStringKey completeTotalStringKey, I18NStringKey nullCostStringKey)
        {
            reportsMap = new Dictionary<Object, ProjectReportItemGroup>();
            this.incompleteTotalStringKey = incompleteTotalStringKey;
            this.completeTotalStringKey = completeTotalStringKey;
            this.nullCostStringKey = nullCostStringKey;
        }

        public TotalCost ProjectTotal
        {
            get
            {
                // A fresh TotalCost is made on every read so that repeated reads don't add the
                // group totals on top of an earlier sum. Two reads give the same value as long as
                // the groups have not changed in between.
                projectTotal = new TotalCost(incompleteTotalStringKey, completeTotalStringKey, nullCostStringKey);
                UpdateProjectTotal();
                return projectTotal;
            }
        }

        public Dictionary<Object, ProjectReportItemGroup> ReportsMap
        {
            get
            {
                return reportsMap;
            }
        }

        /// <summary>
        /// Get-or-create: when the key already exists, the stored group is returned and the report,
        /// string keys and includePricing given here are ignored, so the first call for a key fixes
        /// how its group is set up.
        /// </summary>
        internal Belridor.Gulliver.DomainObjects.Reports.ProjectReportItemGroup AddReportItemGroup(ProjectReportBase report, Object groupKey, I18NStringKey incompleteTotalStringKey, I18NStringKey completeTotalStringKey, I18NStringKey nullTotalStringKey, I18NStringKey completeTotalStringKeyForAllRooms, bool includePricing = true)
        {
            ProjectReportItemGroup itemGroup = null;
            if (reportsMap.ContainsKey(groupKey))
            {
                itemGroup = reportsMap[groupKey];
            }
            else
            {
                itemGroup = new ProjectReportItemGroup(report, incompleteTotalStringKey, completeTotalStringKey, nullTotalStringKey, completeTotalStringKeyForAllRooms, includePricing);
                reportsMap.Add(groupKey, itemGroup);
            }
            return itemGroup;
        }

        /// <summary>
        /// Get an item group from this project report given the group key
        /// </summary>
        public ProjectReportItemGroup GetItemGroup(Object groupKey)
        {
            ProjectReportItemGroup itemGroup = null;
            if (reportsMap.ContainsKey(groupKey))
            {
                itemGroup = reportsMap[groupKey];
            }
            return itemGroup;
        }

        public List<Object> GetGroupsKey()
        {
            // A copied list of keys, so callers can change it or add groups while looping over it
            // without touching the map's own key collection.
            return new List<object>(reportsMap.Keys);
        }

        #region Private Helper methods

        /// <summary>
        /// Adds each group's TotalForAllRooms, not its per-room total, so the project total counts
        /// every room's quantities. An empty map leaves the freshly built total as it started.
        /// </summary>
        private void UpdateProjectTotal()
        {
            foreach (ProjectReportItemGroup reportItemGroup in reportsMap.Values)
            {
                projectTotal.Add(reportItemGroup.TotalForAllRooms);
            }
        }

        #endregion
    }

    /// <summary>
    /// One line of a device report. Cost, totals, model number and lead time are all worked out
    /// when read, so they follow changes in currency display, catalog data and quantities.
    /// </summary>
    public class ProjectReportItem : IReportItem
    {
        #region fields

        private ProjectReportBase report = null;

        /// <summary>
        /// Fallback unit cost, used only when there is no positive explicit price and either no
        /// model info or no catalog price. It stays -1 unless a line item or an explicit cost sets
        /// it.
        /// </summary>
        private double defaultItemCost = -1;

        private Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo;

        private uint quantity;

        /// <summary>
        /// Quantity added up over all rooms, kept apart from the per-room quantity so one item can
        /// show both a room total and a project total.
        /// </summary>
        private uint totalQuantityForAllRooms;

        private I18NStringKey nullCostStringKey;

        private I18NStringKey nullTotalCostStringKey;

        private string description = null;

        private string modelNumber = null;

        private bool isFaceplateEngraved = false;

        private Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo = null;

        /// <summary>
        /// Zero means no explicit price was given, because ItemCost uses this price only when it is
        /// above zero.
        /// </summary>
        private double price;
        /// <summary>
        /// Added to the explicit price before factoring, and only in that branch of ItemCost;
        /// catalog prices and defaults never include it.
        /// </summary>
        private double priceOffset;
        bool isRentaTiawareLicense = false;

        /// <summary>
        /// Chooses which pricing factor a Bill of Material report applies. Constructors without
        /// model info keep NonSystem unless a price group is passed in.
        /// </summary>
        Belridor.Gulliver.InfoObjects.ModelInfo.PriceGroupType priceGroupType = Belridor.Gulliver.InfoObjects.ModelInfo.PriceGroupType.NonSystem;

        PowerPanelModelSolution powerPanelModelSolution = null;

        ReportControlCategoryTypeOptions reportControlCategoryTypeOption = ReportControlCategoryTypeOptions.PRESENT;
        #endregion

        /// <summary>
        /// Shared setup that every other constructor chains to, except the one that takes a
        /// QSPanelSolution, which sets the same fields itself.
        /// </summary>
        private ProjectReportItem(ProjectReportBase report, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions controlCategoryTypeOption)
        {
            this.report = report;
            this.nullCostStringKey = nullCostStringKey;
            this.nullTotalCostStringKey = nullTotalCostStringKey;
            this.reportControlCategoryTypeOption = controlCategoryTypeOption;
        }

        internal ProjectReportItem(ProjectReportBase report, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions controlCategoryTypeOption)
            : this(report, nullCostStringKey, nullTotalCostStringKey, controlCategoryTypeOption)
        {
            this.modelInfo = modelInfo;
            // Here the description comes from ReportUtilities, while the model-number-only
            // constructor below builds it directly from the model info in the report culture.
            description = ReportUtilities.GetModelDescription(modelInfo);
            priceGroupType = modelInfo.PriceGroupType;
        }

        internal ProjectReportItem(ProjectReportBase report, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions controlCategoryTypeOption)
            : this(report, nullCostStringKey, nullTotalCostStringKey, controlCategoryTypeOption)
        {
            this.modelInfo = modelInfo;
            this.colorInfo = colorInfo;
            description = ReportUtilities.GetModelDescription(modelInfo);
            priceGroupType = modelInfo.PriceGroupType;
        }

        internal ProjectReportItem(ProjectReportBase report, string modelNumber, string description, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions controlCategoryTypeOption)
            : this(report, nullCostStringKey, nullTotalCostStringKey, controlCategoryTypeOption)
        {
            this.modelNumber = modelNumber;
            this.description = description;
        }

        /// <summary>
        /// The boolean passed here is stored as the value that IsRentaTiawareLicense returns.
        /// </summary>
        internal ProjectReportItem(ProjectReportBase report, string modelNumber, string description, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, bool isMobileSoftwareLicense, ReportControlCategoryTypeOptions controlCategoryTypeOption)
            : this(report, nullCostStringKey, nullTotalCostStringKey, controlCategoryTypeOption)
        {
            this.modelNumber = modelNumber;
            this.description = description;
            this.isRentaTiawareLicense = isMobileSoftwareLicense;
        }

        /// <summary>
        /// An item with a fixed price and no model info. ItemCost factors this price directly and
        /// never looks in the catalog.
        /// </summary>
        internal ProjectReportItem(ProjectReportBase report, string modelNumber, string description, double price, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, PriceGroupType priceGroupType, ReportControlCategoryTypeOptions controlCategoryTypeOption)
            : this(report, nullCostStringKey, nullTotalCostStringKey, controlCategoryTypeOption)
        {
            this.modelNumber = modelNumber;
            this.description = description;
            this.price = price;
            this.priceGroupType = priceGroupType;
        }

        /// <summary>
        /// Constructor with model number
        /// </summary>
        internal ProjectReportItem(ProjectReportBase report, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, string modelNumber, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions controlCategoryTypeOption)
            : this(report, nullCostStringKey, nullTotalCostStringKey, controlCategoryTypeOption)
        {
            this.modelNumber = modelNumber;
            this.modelInfo = modelInfo;
            description = modelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);
            priceGroupType = modelInfo.PriceGroupType;
        }
        /// <summary>
        /// Marking the faceplate as engraved makes ItemCost return -1 whatever the price, so these
        /// lines show the null-cost text.
        /// </summary>
        internal ProjectReportItem(ProjectReportBase report, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, string modelNumber, string description, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions controlCategoryTypeOption, bool isEngravedFaceplate)
            : this(report, nullCostStringKey, nullTotalCostStringKey, controlCategoryTypeOption)
        {
            this.modelNumber = modelNumber;
            this.modelInfo = modelInfo;
            this.description = description;
            priceGroupType = modelInfo.PriceGroupType;

            isFaceplateEngraved = isEngravedFaceplate;
        }

        internal ProjectReportItem(ProjectReportBase report, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, string modelNumber, string description, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions controlCategoryTypeOption)
          : this(report, nullCostStringKey, nullTotalCostStringKey, controlCategoryTypeOption)
        {
            this.modelNumber = modelNumber;
            this.modelInfo = modelInfo;
            this.description = description;
            priceGroupType = modelInfo.PriceGroupType;
        }

        internal ProjectReportItem(ProjectReportBase report, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, string modelNumber, string description, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, PowerPanelModelSolution powerPanelModelSolution, ReportControlCategoryTypeOptions controlCategoryTypeOption)
            : this(report, nullCostStringKey, nullTotalCostStringKey, controlCategoryTypeOption)
        {
            this.modelNumber = modelNumber;
            this.modelInfo = modelInfo;
            this.description = description;
            priceGroupType = modelInfo.PriceGroupType;
            this.powerPanelModelSolution = powerPanelModelSolution;
        }

        /// <summary>
        /// Constructor with model number and color information
        /// </summary>
        internal ProjectReportItem(ProjectReportBase report, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo, string modelNumber, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions controlCategoryTypeOption)
         : this(report, nullCostStringKey, nullTotalCostStringKey, controlCategoryTypeOption)
        {
            this.modelNumber = modelNumber;
            this.modelInfo = modelInfo;
            description = ReportUtilities.GetModelDescription(modelInfo);
            this.colorInfo = colorInfo;
            priceGroupType = modelInfo.PriceGroupType;
        }

        internal ProjectReportItem(ProjectReportBase report, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo, string modelNumber, string description, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions controlCategoryTypeOption)
            :
         this(report, nullCostStringKey, nullTotalCostStringKey, controlCategoryTypeOption)
        {
            this.modelNumber = modelNumber;
            this.modelInfo = modelInfo;
            this.description = description;
            this.colorInfo = colorInfo;
            priceGroupType = modelInfo.PriceGroupType;
        }

        // Constructor with LineItem
        internal ProjectReportItem(ProjectReportBase report, LineItem lineItem, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions controlCategoryTypeOption)
            : this(report, nullCostStringKey, nullTotalCostStringKey, controlCategoryTypeOption)
        {
            // Adds the color to the model number only when it has characters other than
            // whitespace. For example, model "ABC" with color "WH" becomes "ABC-WH", and a color
            // of "  " leaves "ABC".
            string suffix = string.Empty;
            if ((lineItem.Color != null) && (!string.IsNullOrEmpty(lineItem.Color.Trim())))
            {
                suffix = "-" + lineItem.Color;
            }

            modelNumber = lineItem.ModelNumber + suffix;
            description = lineItem.Description;
            // No model info is set here, so ItemCost falls back to this unit cost whenever no
            // explicit price is set.
            defaultItemCost = lineItem.UnitCost;
        }

        internal ProjectReportItem(ProjectReportBase report, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo, string modelNumber, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, double itemsCost, ReportControlCategoryTypeOptions controlCategoryTypeOption)
            : this(report, nullCostStringKey, nullTotalCostStringKey, controlCategoryTypeOption)
        {
            this.modelInfo = modelInfo;
            this.colorInfo = colorInfo;
            this.modelNumber = modelNumber;
            description = ReportUtilities.GetModelDescription(modelInfo);
            // The given cost is used only when the catalog lookup returns -1, because no explicit
            // price is set by this constructor.
            defaultItemCost = itemsCost;
            priceGroupType = modelInfo.PriceGroupType;
        }

        internal ProjectReportItem(ProjectReportBase report, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo colorInfo, string modelNumber, double priceOffset, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions controlCategoryTypeOption)
            : this(report, nullCostStringKey, nullTotalCostStringKey, controlCategoryTypeOption)
        {
            this.modelInfo = modelInfo;
            description = ReportUtilities.GetModelDescription(modelInfo);
            this.colorInfo = colorInfo;
            this.modelNumber = modelNumber;
            this.priceOffset = priceOffset;
            priceGroupType = modelInfo.PriceGroupType;
        }

        internal ProjectReportItem(ProjectReportBase report, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, string modelNumber, string description, double price, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions controlCategoryTypeOption)
            : this(report, nullCostStringKey, nullTotalCostStringKey, controlCategoryTypeOption)
        {
            this.modelInfo = modelInfo;
            this.description = description;
            this.modelNumber = modelNumber;
            // A positive price here takes priority over the catalog in ItemCost and is still
            // scaled by the report's pricing factor.
            this.price = price;
            priceGroupType = modelInfo.PriceGroupType;
        }

        /// <summary>
        /// Does not chain to the shared constructor and does not copy the model's price group, so
        /// priceGroupType keeps its NonSystem default for panel items.
        /// </summary>
        internal ProjectReportItem(ProjectReportBase report, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, string modelNumber, string description, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, QSPanelSolution qsPanelSolution, bool isControlPanel, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            this.report = report;
            this.modelInfo = modelInfo;
            this.modelNumber = modelNumber;
            this.description = description;
            this.nullCostStringKey = nullCostStringKey;
            this.nullTotalCostStringKey = nullTotalCostStringKey;
            this.qsPanelSolution = qsPanelSolution;
            this.isControlPanel = isControlPanel;
            this.reportControlCategoryTypeOption = reportControlCategoryTypeOption;
        }

        public bool IsFaceplateEngraved
        {
            get { return isFaceplateEngraved; }
        }

        public Belridor.Gulliver.InfoObjects.ModelInfo.ColorInfo ColorInfo
        {
            get { return colorInfo; }
        }

        public uint Quantity
        {
            get { return quantity; }
            internal set { quantity = value; }
        }

        private DomainDeviceBase device;
        public DomainDeviceBase Device
        {
            get { return device; }
            internal set { device = value; }
        }

        public bool IsRentaTiawareLicense
        {
            get { return isRentaTiawareLicense; }
            private set { isRentaTiawareLicense = value; }
        }

        public PowerPanelModelSolution PowerPanelModelSolution
        {
            get { return powerPanelModelSolution; }
        }

        QSPanelSolution qsPanelSolution;

        bool isControlPanel = false;
        public QSPanelSolution QSPanelSolution
        {
            get { return qsPanelSolution; }
        }

        public bool IsControlPanel
        {
            get { return isControlPanel; }
        }

        /// <summary>
        /// Cost for this room's quantity. Values of zero or below are returned as they are, not
        /// multiplied, so a marker cost such as -1 stays -1 for any quantity. For example, cost
        /// 12.5 with quantity 4 gives 50, and cost -1 with quantity 3 gives -1.
        /// </summary>
        public double TotalCost
        {
            get
            {
                if (ItemCost <= 0)
                {
                    return ItemCost;
                }
                else
                {
                    return ItemCost * quantity;
                }
            }
        }

        /// <summary>
        /// Same rule as TotalCost but multiplied by the all-rooms quantity, so the project total
        /// gets the same marker values for unpriced items.
        /// </summary>
        public double TotalCostForAllRooms
        {
            get
            {
                if (ItemCost <= 0)
                {
                    return ItemCost;
                }
                else
                {
                    return ItemCost * totalQuantityForAllRooms;
                }
            }
        }

        public uint TotalQuantityForAllRooms
        {
            get { return totalQuantityForAllRooms; }
            internal set { totalQuantityForAllRooms = value; }
        }

        /// <summary>
        /// Works out the unit cost in order of priority. When currency is hidden or the faceplate
        /// is engraved, the result is always -1. Otherwise a positive explicit price plus offset is
        /// factored, so price 100 with offset 20 factors 120. Failing that, the factored catalog
        /// price is used unless it equals -1. The stored default comes last.
        /// </summary>
        public double ItemCost
        {
            get
            {
                if (Project.Fetch().IsCurrencyToBeDisplayed && !this.isFaceplateEngraved)
                {
                    if (price > 0)
                    {
                        return GetFactoredValue(price + priceOffset);
                    }
                    else if (modelInfo != null)
                    {
                        double costfromCatalog = this.GetPrice();
                        // Only exactly -1 counts as a missing catalog price; any other value,
                        // including zero, is returned as the cost.
                        if (costfromCatalog != -1)
                        {
                            return costfromCatalog;
                        }
                    }
                    return defaultItemCost;
                }
                else
                {
                    return -1;
                }
            }
        }

        public string Description
        {
            get { return description; }
        }

        public string ModelNumber
        {
            get
            {
                // An explicit model number wins over the one from model info, and this value is
                // also the key that GetPrice and LeadTime look up.
                if (!string.IsNullOrEmpty(modelNumber))
                {
                    return modelNumber;
                }

                if (modelInfo != null)
                {
                    return modelInfo.BelridorModelNumberBase;
                }

                // Returns an empty string rather than null, so callers can use the result without
                // a null check.
                return string.Empty;
            }
        }

        public Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ModelInfo
        {
            get { return modelInfo; }
        }

        public string CostAsString
        {
            get
            {
                //Do not display cost as N/A in case of Virtual Devices
                if (modelInfo != null && modelInfo.IsModelVirtual)
                {
                    return BelridorI18NReader.GetReader().GetInstance().GetString(this.nullCostStringKey, ReportUtilities.ReportCultureInfo);
                }
                else
                {
                    // A cost of exactly -2 selects the not-available text; every other cost is
                    // formatted with the item's own null-cost key.
                    return ReportUtilities.GetCostAsString(ItemCost, ItemCost == -2 ? I18NStringKey.DeviceReport_NotAvailable : nullCostStringKey);
                }
            }
        }

        public string TotalCostAsString
        {
            get
            {
                // Uses the total-cost null key, which can differ from the per-item key, so an
                // unpriced line can show different text in its unit and total columns.
                return ReportUtilities.GetCostAsString(this.TotalCost, nullTotalCostStringKey);
            }
        }

        public string TotalCostForAllRoomsAsString
        {
            get
            {
                return ReportUtilities.GetCostAsString(this.TotalCostForAllRooms, nullTotalCostStringKey);
            }
        }
        #region Lead Time constructs

        public string LeadTimeAsString
        {
            get
            {
                // The string key for missing data is chosen from the same lead time value that is
                // being formatted.
                return LeadTimeInfo.GetLeadTimeAsString(this.LeadTime, ReportUtilities.GetUnavailableDataStringKey(this.LeadTime));
            }
        }

        public int LeadTime
        {
            get
            {
                // Looked up on every read from the model number and model info; nothing is cached.
                return LeadTimeInfo.GetLeadTimeCorrespondingToModel(this.ModelNumber, this.modelInfo);
            }
        }

        #endregion
        public ReportControlCategoryTypeOptions ReportControlCategoryTypeOption
        {
            get { return reportControlCategoryTypeOption; }
            private set { reportControlCategoryTypeOption = value; }
        }

        /// <summary>
        /// A public, settable label with no link to the group key used in ProjectReportData.
        /// </summary>
        public string Group { get; set; }

        private double GetPrice()
        {
            // Uses the ModelNumber property, so an explicit model number with a color suffix is
            // the value looked up, and the base number is used only when no explicit number was
            // given.
            double priceFromCatalog = CatalogInfo.GetListPrice(ModelNumber, DomainUtilityFunctions.GetCurrencyType(), ModelInfo);
            return priceFromCatalog == -1 ? priceFromCatalog : GetFactoredValue(priceFromCatalog);
        }

        /// <summary>
        /// Pricing factors apply only when the owning report is a BillOfMaterialReport; every other
        /// report gets the price back unchanged. Within such a report, the System, NonSystem and
        /// Shade groups each use their own factor, and any other price group is left unchanged.
        /// </summary>
        private double GetFactoredValue(double price)
        {
            if (report is BillOfMaterialReport)
            {
                BillOfMaterialReport bomReport = report as BillOfMaterialReport;
                if (priceGroupType == Belridor.Gulliver.InfoObjects.ModelInfo.PriceGroupType.System)
                {
                    price = DomainUtilityFunctions.GetFactoredPrice(price, bomReport.SystemDevicePricingFactor);
                }
                else if (priceGroupType == Belridor.Gulliver.InfoObjects.ModelInfo.PriceGroupType.NonSystem)
                {
                    price = DomainUtilityFunctions.GetFactoredPrice(price, bomReport.NonSystemDevicePricingFactor);
                }
                else if (priceGroupType == Belridor.Gulliver.InfoObjects.ModelInfo.PriceGroupType.Shade)
                {
                    price = DomainUtilityFunctions.GetFactoredPrice(price, bomReport.ShadeDevicePricingFactor);
                }
            }

            return price;
        }
    }
}
