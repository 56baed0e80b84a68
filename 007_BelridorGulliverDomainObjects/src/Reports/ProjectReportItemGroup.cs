/*
 * Collects report line items into one dictionary per ReportItemType and merges repeated additions
 * of the same product into a single counted row. Each AddReportItem overload first fetches or
 * lazily creates the dictionary for its type through GetItemsOfType. A matching GetReportItem
 * overload then builds a lookup key and returns the existing row or constructs and stores a new
 * one, and finally the quantities on that row are raised. The key differs by path: a ModelInfo
 * instance, a bare model number, or text that joins the model number with a price, color,
 * description or control category. Quantity counts one room, while TotalQuantityForAllRooms is
 * scaled by a multiplier, and FilterByReportControlCategoryTypeOptions later drops rows outside
 * the chosen categories and takes their cost out of the sub-total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// Base class for elements(Bill of material, Log summary) on the QS report
    /// </summary>
    public class ProjectReportItemGroup
    {
        /// <summary>
        /// valkeys are report item types (PhantomPanels, CCIs, Irs, Keypads, PowerSupplies, Cables, Hardware, OtherDevices 
        /// and OtherProducts) and values are dictionaries whose keys are model numbers and values are 
        /// the ProjectReportItems
        /// </summary>
        private Dictionary<ReportItemType, Dictionary<object, ProjectReportItem>> itemTypeToReportItemsMap;
        /// <summary>
        /// Running sub-total for the group. Within this class it is changed only through
        /// UpdateSubTotal, which the category filter calls to subtract the cost of each row it
        /// removes.
        /// </summary>
        private TotalCost subTotal;
        /// <summary>
        /// All-rooms total. It is built from the same incomplete and null-total keys as the
        /// sub-total but has its own complete-total key, and it is exposed through
        /// TotalForAllRooms.
        /// </summary>
        private TotalCost totalForAllRooms;
        /// <summary>
        /// Owning report, passed to the constructor of every ProjectReportItem this group creates.
        /// </summary>
        private ProjectReportBase report;
        /// <summary>
        /// When false, each price lookup in the price-keyed paths is skipped and price stays 0, so
        /// those keys all end in "-0" and rows that would differ only by list price merge. The
        /// constructor always overwrites the initializer.
        /// </summary>
        private bool includePricing = true;


        internal ProjectReportItemGroup(ProjectReportBase report, I18NStringKey incompleteTotalStringKey,
                                        I18NStringKey completeTotalStringKey, I18NStringKey nullTotalStringKey,
                                        I18NStringKey completeTotalStringKeyForAllRooms, bool includePricing)
        {
            // The two totals share the incomplete and null-total string keys. Only the
            // complete-total key differs between the per-room sub-total and the all-rooms total.
            // The map starts empty and gets one inner dictionary per type as types are first used.
            this.report = report;
            itemTypeToReportItemsMap = new Dictionary<ReportItemType, Dictionary<object, ProjectReportItem>>();
            subTotal = new TotalCost(incompleteTotalStringKey, completeTotalStringKey, nullTotalStringKey);
            totalForAllRooms = new TotalCost(incompleteTotalStringKey, completeTotalStringKeyForAllRooms, nullTotalStringKey);
            this.includePricing = includePricing;
        }

        /// <summary>
        /// Exposes the sub-total field that the category filter reduces when it drops rows.
        /// </summary>
        public TotalCost SubTotal
        {
            get
            {
                return subTotal;
            }
        }

        /// <summary>
        /// Exposes the all-rooms total built in the constructor with the all-rooms complete-total
        /// key.
        /// </summary>
        public TotalCost TotalForAllRooms
        {
            get
            {
                return totalForAllRooms;
            }
        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, ModelInfo modelInfo,
                                                 I18NStringKey nullCostStringKey,
                                                 I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            // The ModelInfo instance itself is the key, so this row merges with earlier calls that
            // pass an equal ModelInfo rather than with rows keyed by model-number text in the same
            // type dictionary.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelInfo, nullCostStringKey, nullTotalCostStringKey, reportControlCategoryTypeOption);
            // With a multiplier of 1, the room quantity and the all-rooms quantity both rise by
            // exactly one.
            UpdateQuantity(reportItem, 1);
            return reportItem;
        }

        internal ProjectReportItem
            AddReportItem(ReportItemType itemType, string modelNumber, string description,
                          I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, bool isCustomModelNumber = false)
        {
            // The key is the model number, or the model number with the description appended when
            // isCustomModelNumber is true. Both counts then rise by one with no multiplier, the
            // same effect as UpdateQuantity with a multiplier of 1.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, description, nullCostStringKey, nullTotalCostStringKey, reportControlCategoryTypeOption, isCustomModelNumber);
            reportItem.Quantity++;
            reportItem.TotalQuantityForAllRooms++;
            return reportItem;
        }

        internal ProjectReportItem
           AddReportItem(ReportItemType itemType, string modelNumber, string description, int quantity,
                          I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption,int multiplierCount, bool isCustomModelNumber = false)
        {
            // The room count grows by quantity and the all-rooms count by quantity times
            // multiplierCount. For example, quantity 2 with multiplier 3 adds 2 and 6. Here the
            // optional isCustomModelNumber comes after multiplierCount, which keeps this signature
            // apart from the single-unit variant below.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, description, nullCostStringKey, nullTotalCostStringKey, reportControlCategoryTypeOption, isCustomModelNumber);
            UpdateQuantity(reportItem, quantity, multiplierCount);
            return reportItem;
        }

        internal ProjectReportItem
            AddReportItem(ReportItemType itemType, string modelNumber, string description,
                          I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, bool isCustomModelNumber, int multiplierCount)
        {

            // Uses the same string-keyed lookup as the quantity variant, but adds a single unit:
            // the room count rises by one and the all-rooms count by multiplierCount. The required
            // isCustomModelNumber placed before multiplierCount is what separates this signature
            // from the quantity-taking one.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, description, nullCostStringKey, nullTotalCostStringKey, reportControlCategoryTypeOption, isCustomModelNumber);
            UpdateQuantity(reportItem, multiplierCount);
            return reportItem;
        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber, string description,
                                                 uint quantity, I18NStringKey nullCostStringKey,
                                                 I18NStringKey nullTotalCostStringKey, bool addToExistingQuantity, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            // The key is the model number alone. The item type still selects which inner
            // dictionary is searched, so the same model number under two types gives two rows.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, description, nullCostStringKey,
                                                         nullTotalCostStringKey, reportControlCategoryTypeOption);
            // Accumulating adds quantity to both counts. Replacing sets both counts to quantity,
            // so a second call discards the first. For example, quantities 4 then 3 give 7 on both
            // counts when accumulating and leave 3 when replacing. No multiplier is applied on
            // either branch.
            if (addToExistingQuantity)
            {
                reportItem.Quantity += quantity;
                reportItem.TotalQuantityForAllRooms += quantity;
            }
            else
            {
                reportItem.Quantity = quantity;
                reportItem.TotalQuantityForAllRooms = quantity;
            }
            return reportItem;
        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber, string description,
                                                 uint quantity, I18NStringKey nullCostStringKey,
                                                 I18NStringKey nullTotalCostStringKey, bool addToExistingQuantity, bool isRentaTiawareLicense,ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            // On a first sighting the row is built with the software-license constructor. An
            // existing row found under the same model number is reused whatever license flag it
            // was created with.
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, description, nullCostStringKey,
                                                         nullTotalCostStringKey, isRentaTiawareLicense, reportControlCategoryTypeOption);
            // Same accumulate-or-replace rule as the overload above: both counts receive the same
            // amount, and there is no multiplier.
            if (addToExistingQuantity)
            {
                reportItem.Quantity += quantity;
                reportItem.TotalQuantityForAllRooms += quantity;
            }
            else
            {
                reportItem.Quantity = quantity;
                reportItem.TotalQuantityForAllRooms = quantity;
            }
            return reportItem;
        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber, string description,
                                                double price, I18NStringKey nullCostStringKey,
                                                I18NStringKey nullTotalCostStringKey, PriceGroupType priceGroupType,ReportControlCategoryTypeOptions reportControlCategoryTypeOption, int multiplierCount)
        {
            // The price comes from the caller and is not looked up, and it forms part of the key,
            // so one model at two prices gives two rows. The price group type is only used when a
            // row is first created.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, description, price, nullCostStringKey,
                                                         nullTotalCostStringKey, priceGroupType, reportControlCategoryTypeOption);
            UpdateQuantity(reportItem, multiplierCount);
            return reportItem;
        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, ModelInfo modelInfo, string modelNumber, string description,
                                                 double price, I18NStringKey nullCostStringKey,
                                                 I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, int multiplierCount)
        {
            // A price and a ModelInfo are supplied, but the key is the model number alone. A later
            // call with the same model number and a different price or description therefore
            // reuses the first row and keeps its original values.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelInfo, modelNumber,description, price, nullCostStringKey,
                                                         nullTotalCostStringKey, reportControlCategoryTypeOption);
            UpdateQuantity(reportItem, multiplierCount);
            return reportItem;
        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber,
                                                 string description, ModelInfo modelInfo,
                                                 I18NStringKey nullCostStringKey,
                                                 I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, bool isFaceplateEngraved, int multiplierCount)
        {
            // Faceplate path keyed by model number plus catalog list price. isFaceplateEngraved
            // only picks the constructor for a new row, so engraved and plain faceplates with the
            // same model and price share one row, and the first call decides how that row is
            // built.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, description, modelInfo, nullCostStringKey,
                                                         nullTotalCostStringKey, reportControlCategoryTypeOption, isFaceplateEngraved);

            UpdateQuantity(reportItem, multiplierCount);
            return reportItem;
        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber,
                                         string description, ModelInfo modelInfo,
                                         I18NStringKey nullCostStringKey,
                                         I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, bool isFaceplateEngraved, int multiplierCount, bool isCustomFaceplate)
        {
            // Passes isCustomFaceplate through. When it is true and description is non-empty, the
            // description is added to the key, so each distinct custom faceplate text gets its own
            // row.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, description, modelInfo, nullCostStringKey,
                                                         nullTotalCostStringKey, reportControlCategoryTypeOption, isFaceplateEngraved, isCustomFaceplate);

            UpdateQuantity(reportItem, multiplierCount);
            return reportItem;
        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber, ModelInfo modelInfo,
                                                  I18NStringKey nullCostStringKey,
                                                  I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, int multiplierCount)
        {
            // Adds one unit with no description. The lookup runs through the faceplate path with a
            // null description and no engraving, so a new row uses the description-less
            // constructor, keyed by model number and list price.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, modelInfo,
                                                         nullCostStringKey, nullTotalCostStringKey, reportControlCategoryTypeOption);
            UpdateQuantity(reportItem, multiplierCount);
            return reportItem;
        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber, ModelInfo modelInfo, ColorInfo colorInfo,
                                                  I18NStringKey nullCostStringKey,
                                                  I18NStringKey nullTotalCostStringKey, uint quantity, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            // Explicit quantity of a colored model with the multiplier fixed at 1, so both counts
            // rise by quantity. Color is not part of the key, so the color passed on the first
            // call for a model and price is the one stored on the row.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, modelInfo, colorInfo,
                                                         nullCostStringKey, nullTotalCostStringKey, reportControlCategoryTypeOption);
            UpdateQuantity(reportItem, (int)quantity, 1);
            return reportItem;
        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber, ModelInfo modelInfo, ColorInfo colorInfo,
                                                 I18NStringKey nullCostStringKey,
                                                 I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, int multiplierCount)
        {
            // Single-unit form of the colored lookup: one more in the room and multiplierCount
            // more for all rooms.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, modelInfo, colorInfo,
                                                         nullCostStringKey, nullTotalCostStringKey, reportControlCategoryTypeOption);
            UpdateQuantity(reportItem, multiplierCount);
            return reportItem;
        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber, string description, ModelInfo modelInfo, ColorInfo colorInfo,
                                                I18NStringKey nullCostStringKey,
                                                I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, int multiplierCount)
        {
            // Colored lookup that carries a description. For the finger-painted family, a
            // non-empty description replaces the price in the key, so differently described items
            // of one model stay on separate rows.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, description, modelInfo, colorInfo,
                                                         nullCostStringKey, nullTotalCostStringKey, reportControlCategoryTypeOption);
            UpdateQuantity(reportItem, multiplierCount);
            return reportItem;
        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber, ModelInfo modelInfo, ColorInfo colorInfo, double priceOffset,
                                                I18NStringKey nullCostStringKey,
                                                I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, int multiplierCount)
        {
            // The price is the catalog list price plus priceOffset, and that sum is inside the
            // key, so the same model with different offsets forms separate rows.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, modelInfo, colorInfo, priceOffset,
                                                         nullCostStringKey, nullTotalCostStringKey, reportControlCategoryTypeOption);
            UpdateQuantity(reportItem, multiplierCount);
            return reportItem;
        }

        /// <summary>
        /// It's for AddReportItem customized work flow as being called from BelridorModel and BelridorModelDevice, For more details of customized work flow, check DWF-57000.
        /// </summary>
        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber,
                                                 string description, ModelInfo modelInfo,
                                                 I18NStringKey nullCostStringKey,
                                                 I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, int multiplierCount, bool addWithReportControlCategoryTypeOption = false)
        {
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem;
            // With the flag set, the key is the model's base number joined with the control
            // category name, and modelNumber and description are ignored. One base model placed
            // under two categories therefore yields two rows that the category filter can keep or
            // drop independently. Without the flag, the row comes from the faceplate path keyed by
            // model number and list price.
            if (addWithReportControlCategoryTypeOption)
            {
                reportItem = GetReportItem(reportItems, nullCostStringKey, nullTotalCostStringKey, reportControlCategoryTypeOption, modelInfo, addWithReportControlCategoryTypeOption);
            }
            else
            {
                reportItem = GetReportItem(reportItems, modelNumber, description, modelInfo, nullCostStringKey,
                                                        nullTotalCostStringKey, reportControlCategoryTypeOption);
            }

            UpdateQuantity(reportItem, multiplierCount);
            return reportItem;
        }

        /// <summary>
        /// It's for AddReportItem customized work flow as being called from WallstationModel, For more details of customized work flow, check DWF-57000.
        /// </summary>
        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber,
                                                string description, ModelInfo modelInfo, ColorInfo colorInfo,
                                                I18NStringKey nullCostStringKey,
                                                I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, int multiplierCount, bool addWithReportControlCategoryTypeOption)
        {
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem;
            // Same choice as the uncolored variant. With the flag set, colorInfo only reaches the
            // constructor of a new row and is not in the key; without it, the colored lookup keyed
            // by model number and price is used.
            if (addWithReportControlCategoryTypeOption)
            {
                reportItem = GetReportItem(reportItems, nullCostStringKey, nullTotalCostStringKey, reportControlCategoryTypeOption, modelInfo, addWithReportControlCategoryTypeOption, colorInfo);
            }
            else
            {
                reportItem = GetReportItem(reportItems, modelNumber, description, modelInfo, nullCostStringKey,
                                                        nullTotalCostStringKey, reportControlCategoryTypeOption, colorInfo);
            }

            UpdateQuantity(reportItem, multiplierCount);
            return reportItem;

        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber,
                                                 string description, ModelInfo modelInfo,
                                                 I18NStringKey nullCostStringKey,
                                                 I18NStringKey nullTotalCostStringKey, 
                                                QSPanelSolution qsPanelSolution,bool isControlPanel,ReportControlCategoryTypeOptions reportControlCategoryTypeOption, int multiplierCount)
        {
            // Panel path keyed by model number plus a price whose source depends on the configured
            // product type. The panel solution and the control-panel flag only shape a newly
            // created row.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, description, modelInfo, nullCostStringKey,
                                                        nullTotalCostStringKey, qsPanelSolution,isControlPanel, reportControlCategoryTypeOption);

            UpdateQuantity(reportItem, multiplierCount);
            return reportItem;
        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber,
                                                string description, ModelInfo modelInfo,
                                                I18NStringKey nullCostStringKey,
                                                I18NStringKey nullTotalCostStringKey, 
                                                ReportControlCategoryTypeOptions reportControlCategoryTypeOption, DomainDeviceBase device, int multiplierCount)
        {
            // Binds to the overload whose optional category flag defaults to false, so the row is
            // keyed by model number and list price through the faceplate path.
            ProjectReportItem reportItem = AddReportItem(itemType, modelNumber, description, modelInfo, nullCostStringKey,
                                                         nullTotalCostStringKey, reportControlCategoryTypeOption, multiplierCount);
            // Rows are shared by every call that produces the same key, so each call overwrites
            // Device and the device from the last call wins.
            reportItem.Device = device;
            return reportItem;
        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber,
                                                string description, ModelInfo modelInfo,
                                                I18NStringKey nullCostStringKey,
                                                I18NStringKey nullTotalCostStringKey,
                                                PowerPanelModelSolution powerPanelModelSolution, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, int multiplierCount)
        {
            // Power-panel path. For spec-grade panels under one product-type check, the key
            // switches to the description; see the lookup method below.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, description, modelInfo, nullCostStringKey,
                                                        nullTotalCostStringKey, powerPanelModelSolution, reportControlCategoryTypeOption);
            UpdateQuantity(reportItem, multiplierCount);
            return reportItem;
        }


        /// <summary>
        /// Single-unit counting: the room quantity always rises by one and the all-rooms quantity
        /// by multiplierCount. For example, a fresh row given multiplier 3 ends at 1 and 3.
        /// </summary>
        private void UpdateQuantity(ProjectReportItem reportItem, int multiplierCount)
        {
            reportItem.Quantity++;
            reportItem.TotalQuantityForAllRooms += (uint)multiplierCount;
        }

        /// <summary>
        /// Multi-unit counting: the room quantity rises by quantity and the all-rooms quantity by
        /// the product. For example, quantity 2 with multiplier 4 adds 2 and 8. The product is
        /// computed in int before the cast to uint.
        /// </summary>
        private void UpdateQuantity(ProjectReportItem reportItem, int quantity, int multiplierCount)
        {
            reportItem.Quantity += (uint)quantity;
            reportItem.TotalQuantityForAllRooms += (uint)(multiplierCount * quantity);
        }

        #region Report item fecthing methods

        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber,
                                               string description, ModelInfo modelInfo,
                                               I18NStringKey nullCostStringKey,
                                               I18NStringKey nullTotalCostStringKey, uint quantity, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, int multiplierCount)
        {
            // Explicit quantity through the model-number-and-list-price lookup, with the all-rooms
            // count scaled by multiplierCount.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, description, modelInfo, nullCostStringKey,
                                                        nullTotalCostStringKey, reportControlCategoryTypeOption);
            UpdateQuantity(reportItem, (int)quantity, multiplierCount);
            return reportItem;
        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, string modelNumber,
                                               string description, ModelInfo modelInfo,
                                               I18NStringKey nullCostStringKey,
                                               I18NStringKey nullTotalCostStringKey, uint quantity, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            // Same lookup and quantity rule with the multiplier fixed at 1, so both counts grow by
            // quantity.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, modelNumber, description, modelInfo, nullCostStringKey,
                                                        nullTotalCostStringKey, reportControlCategoryTypeOption);
            UpdateQuantity(reportItem, (int)quantity, 1);
            return reportItem;

        }

        internal ProjectReportItem AddReportItem(ReportItemType itemType, LineItem lineItem,
                                               I18NStringKey nullCostStringKey,
                                               I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, int multiplierCount)
        {
            // Adds the line item's own Quantity, scaled by multiplierCount for all rooms, onto a
            // row whose key depends on the line item kind.
            Dictionary<object, ProjectReportItem> reportItems = GetItemsOfType(itemType);
            ProjectReportItem reportItem = GetReportItem(reportItems, lineItem, nullCostStringKey, nullTotalCostStringKey, reportControlCategoryTypeOption);
            UpdateQuantity(reportItem, lineItem.Quantity, multiplierCount);
            return reportItem;
        }

        public List<ProjectReportItem> GetReportItems(ReportItemType itemType)
        {
            // Returns a new list copied from the type's rows, so callers can reorder or trim it
            // without touching the group. A type that was never fetched gives an empty list, and
            // the order follows dictionary enumeration.
            List<ProjectReportItem> reportItems = new List<ProjectReportItem>();
            if (itemTypeToReportItemsMap.ContainsKey(itemType))
            {
                reportItems = new List<ProjectReportItem>(itemTypeToReportItemsMap[itemType].Values);
            }

            return reportItems;
        }

        private ProjectReportItem GetReportItem(Dictionary<object, ProjectReportItem> reportItems, LineItem lineItem,
                                                I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            ProjectReportItem reportItem = null;

            // Model-based line items are keyed by model number and price. The price is the unit
            // cost when the line item marks it editable, otherwise the catalog list price, and 0
            // when pricing is off. For example, model "M1" at 12.5 uses key "M1-12.5".
            if (lineItem.LineItemPropertiesType == LineItemPropertiesType.BelridorModel)
            {
                double price = 0;
                string modelNumber = DomainUtilityFunctions.GetModelNumber(lineItem);
                if (includePricing)
                {
                    price = lineItem.IsUnitCostEditable ? lineItem.UnitCost : CatalogInfo.GetListPrice(modelNumber,
                        DomainUtilityFunctions.GetCurrencyType(), lineItem.ModelInfo);
                }
                if (reportItems.ContainsKey(modelNumber + "-" + price.ToString()))
                {
                    reportItem = reportItems[modelNumber + "-" + price.ToString()];
                }
                else
                {
                    // A new model-based row takes its ModelInfo and color from the line item and
                    // the price computed above, so later line items merged into it do not change
                    // those values.
                    reportItem = new ProjectReportItem(this.report, lineItem.ModelInfo, lineItem.BelridorColorInfo, modelNumber,
                                                       nullCostStringKey, nullTotalCostStringKey, price, reportControlCategoryTypeOption);
                    reportItems.Add(modelNumber + "-" + price.ToString(), reportItem);
                }
            }
            else
            {
                // Other line items are keyed by model number, color and unit cost joined with
                // dashes, whatever includePricing is set to. Entries that differ in any one of the
                // three become separate rows.
                if (reportItems.ContainsKey(lineItem.ModelNumber + "-" + lineItem.Color + "-" + lineItem.UnitCost.ToString()))
                {
                    reportItem = reportItems[lineItem.ModelNumber + "-" + lineItem.Color + "-" + lineItem.UnitCost.ToString()];
                }
                else
                {
                    reportItem = new ProjectReportItem(report, lineItem, nullCostStringKey, nullTotalCostStringKey,reportControlCategoryTypeOption);
                    reportItems.Add(lineItem.ModelNumber + "-" + lineItem.Color + "-" + lineItem.UnitCost.ToString(), reportItem);
                }
            }

            return reportItem;
        }

        /// <summary>
        /// Drops from every type dictionary each row whose control category is not in the given
        /// list, so an empty list removes all rows.
        /// </summary>
        internal void FilterByReportControlCategoryTypeOptions(List <ReportControlCategoryTypeOptions> reportControlCategoryTypeOptions)
        {
            foreach (var (reportItemType, reportItems) in itemTypeToReportItemsMap)
            {
                // Walks each inner dictionary by index from the end and reads the entry with
                // ElementAt before removing it, so the key and the cost are still at hand after
                // the removal. Only the inner dictionaries change; the outer map being enumerated
                // is not modified.
                for (int i = reportItems.Count - 1; i >= 0; i--)
                {
                    KeyValuePair<object, ProjectReportItem> reportItem = reportItems.ElementAt(i);
                    if (!reportControlCategoryTypeOptions.Contains(reportItem.Value.ReportControlCategoryTypeOption))
                    {
                        reportItems.Remove(reportItem.Key);
                        // The dropped row's ItemCost is negated and passed to UpdateSubTotal,
                        // which takes it back out of the sub-total.
                        UpdateSubTotal(-reportItem.Value.ItemCost);
                    }
                }
            }
        }

        /// <summary>
        /// Creates and registers the dictionary for a type on first use, so later calls and
        /// GetReportItems see the same instance. After the first fetch a type has an entry even if
        /// no row is ever added to it.
        /// </summary>
        private Dictionary<object, ProjectReportItem> GetItemsOfType(ReportItemType itemType)
        {
            Dictionary<object, ProjectReportItem> reportItems = null;
            if (itemTypeToReportItemsMap.ContainsKey(itemType))
            {
                reportItems = itemTypeToReportItemsMap[itemType];
            }
            else
            {
                reportItems = new Dictionary<object, ProjectReportItem>();
                itemTypeToReportItemsMap.Add(itemType, reportItems);
            }

            return reportItems;
        }

        private ProjectReportItem GetReportItem(Dictionary<object, ProjectReportItem> reportItems, ModelInfo modelInfo,
                                                I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            ProjectReportItem reportItem = null;
            // The ModelInfo object is the key, so matching follows ModelInfo equality rather than
            // any model-number text.
            if (reportItems.ContainsKey(modelInfo))
            {
                reportItem = reportItems[modelInfo];
            }
            else
            {
                reportItem = new ProjectReportItem(this.report, modelInfo, nullCostStringKey, nullTotalCostStringKey, reportControlCategoryTypeOption);
                reportItems.Add(modelInfo, reportItem);
            }
            return reportItem;
        }

        private ProjectReportItem
            GetReportItem(Dictionary<object, ProjectReportItem> reportItems, ModelInfo modelInfo,
                          string modelNumber, string description, double price, I18NStringKey nullCostStringKey,
                          I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            ProjectReportItem reportItem = null;
            // The key is the model number alone. modelInfo, description and price only matter when
            // a row is created.
            if (reportItems.ContainsKey(modelNumber))
            {
                reportItem = reportItems[modelNumber];
            }
            else
            {
                reportItem = new ProjectReportItem(this.report, modelInfo, modelNumber, description, price, nullCostStringKey,
                                                   nullTotalCostStringKey, reportControlCategoryTypeOption);
                reportItems.Add(modelNumber, reportItem);
            }
            return reportItem;
        }

        private ProjectReportItem
            GetReportItem(Dictionary<object, ProjectReportItem> reportItems, string modelNumber, string description,
                          I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, bool isCustomModelNumber = false, bool addWithReportControlCategoryTypeOption = false)
        {
            ProjectReportItem reportItem = null;
            // Key examples: model "M1" with a custom model number and description "Gray" gives
            // "M1Gray", with no separator. The category flag gives "M1-" followed by the category
            // name. The custom-number branch takes precedence when both are set.
            string reportItemsKey = modelNumber;
            if (isCustomModelNumber)
            {
                reportItemsKey += description;
            }
            else if (addWithReportControlCategoryTypeOption)
            {
                reportItemsKey = reportItemsKey + "-" + reportControlCategoryTypeOption.ToString();
            }
            if (reportItems.ContainsKey(reportItemsKey))
            {
                reportItem = reportItems[reportItemsKey];
            }
            else
            {
                reportItem = new ProjectReportItem(this.report, modelNumber, description, nullCostStringKey,
                                                   nullTotalCostStringKey, reportControlCategoryTypeOption);
                reportItems.Add(reportItemsKey, reportItem);
            }
            return reportItem;
        }

        private ProjectReportItem
            GetReportItem(Dictionary<object, ProjectReportItem> reportItems, I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, ModelInfo modelInfo, bool addWithReportControlCategoryTypeOption, ColorInfo colorInfo = null)
        {
            ProjectReportItem reportItem = null;
            // The key starts from the base model number of modelInfo, so modelInfo must be
            // non-null here even when a model number exists elsewhere.
            string reportItemsKey = modelInfo.BelridorModelNumberBase;
            // Without the flag, the key is the base number alone, so all variants sharing that
            // base merge regardless of category.
            if (addWithReportControlCategoryTypeOption)
            {
                reportItemsKey = reportItemsKey + "-" + reportControlCategoryTypeOption.ToString();
            }
            
            if (reportItems.ContainsKey(reportItemsKey))
            {
                reportItem = reportItems[reportItemsKey];
            }
            else
            {
                // colorInfo is null unless the colored caller passes one. It is only applied when
                // the row is first built.
                reportItem = new ProjectReportItem(this.report, modelInfo, colorInfo, nullCostStringKey, nullTotalCostStringKey, reportControlCategoryTypeOption);
                reportItems.Add(reportItemsKey, reportItem);
            }
            return reportItem;
        }


        private ProjectReportItem GetReportItem(Dictionary<object, ProjectReportItem> reportItems, string modelNumber,
                                                string description, I18NStringKey nullCostStringKey,
                                                I18NStringKey nullTotalCostStringKey, bool isRentaTiawareLicense, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            ProjectReportItem reportItem = null;
            // The key is the model number alone. The license flag and description only affect a
            // newly built row.
            if (reportItems.ContainsKey(modelNumber))
            {
                reportItem = reportItems[modelNumber];
            }
            else
            {
                reportItem = new ProjectReportItem(this.report, modelNumber, description, nullCostStringKey,
                                                   nullTotalCostStringKey, isRentaTiawareLicense, reportControlCategoryTypeOption);
                reportItems.Add(modelNumber, reportItem);
            }
            return reportItem;

        }

        private ProjectReportItem GetReportItem(Dictionary<object, ProjectReportItem> reportItems, string modelNumber,
                                                string description, double price, I18NStringKey nullCostStringKey,
                                                I18NStringKey nullTotalCostStringKey, PriceGroupType priceGroupType, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            ProjectReportItem reportItem = null;
            // The key joins the model number with the caller's price. For example, "M1" at 49.99
            // gives "M1-49.99", so a different price for the same model starts a new row.
            if (reportItems.ContainsKey(modelNumber + "-" + price.ToString()))
            {
                reportItem = reportItems[modelNumber + "-" + price.ToString()];
            }
            else
            {
                reportItem = new ProjectReportItem(this.report, modelNumber, description, price, nullCostStringKey,
                                                   nullTotalCostStringKey, priceGroupType, reportControlCategoryTypeOption);
                reportItems.Add(modelNumber + "-" + price.ToString(), reportItem);
            }
            return reportItem;
        }

        private ProjectReportItem GetReportItem(Dictionary<object, ProjectReportItem> reportItems, string modelNumber,
                                                ModelInfo modelInfo,
                                                I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {

            // Forwards with a null description and no engraving, which leads to the
            // description-less constructor and a key without description.
            return GetReportItem(reportItems, modelNumber, null, modelInfo, nullCostStringKey,
                                                   nullTotalCostStringKey, reportControlCategoryTypeOption, false);

        }


        private ProjectReportItem GetReportItem(Dictionary<object, ProjectReportItem> reportItems, string modelNumber,
                                                string description, ModelInfo modelInfo,
                                                I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, bool isFaceplateEngraved)
        {

            // Forwards with isCustomFaceplate false, so the description never enters the key on
            // this route.
            return GetReportItem(reportItems, modelNumber, description, modelInfo, nullCostStringKey,
                                                  nullTotalCostStringKey, reportControlCategoryTypeOption, isFaceplateEngraved, false);

        }

        private ProjectReportItem GetReportItem(Dictionary<object, ProjectReportItem> reportItems, string modelNumber,
                                                string description, ModelInfo modelInfo,
                                                I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, bool isFaceplateEngraved, bool isCustomFaceplate)
        {

            // The list price is looked up with modelNumber as passed, before the fallback below
            // replaces an empty one.
            double price = includePricing ? CatalogInfo.GetListPrice(modelNumber, DomainUtilityFunctions.GetCurrencyType(), modelInfo) : 0;
            ProjectReportItem reportItem = null;

            // A null or empty model number is replaced by the base number from modelInfo, which
            // must then be non-null.
            if (string.IsNullOrEmpty(modelNumber))
            {
                modelNumber = modelInfo.BelridorModelNumberBase;
            }

            // Default key: model number and price, for example "M1-0" when pricing is off.
            string reportItemsKey = modelNumber + "-" + price.ToString();

            // Only custom faceplates with a non-empty description add it to the key. For example,
            // "M1-20-Hall" and "M1-20-Kitchen" are two rows, while the same pair as plain
            // faceplates is one.
            if (!string.IsNullOrEmpty(description) & isCustomFaceplate)
            {
                reportItemsKey = modelNumber + "-" + price.ToString() + "-" + description;

            }

            if (reportItems.ContainsKey(reportItemsKey))
            {
                reportItem = reportItems[reportItemsKey];
            }
            else
            {
                // The description-less constructor is used only when description is null and the
                // faceplate is not engraved. An empty string counts as a description here, unlike
                // in the key test above.
                if (description == null && !isFaceplateEngraved)
                {
                    reportItem = new ProjectReportItem(this.report, modelInfo, modelNumber, nullCostStringKey,
                                                   nullTotalCostStringKey, reportControlCategoryTypeOption);
                }
                else
                {
                    reportItem = new ProjectReportItem(this.report, modelInfo, modelNumber, description, nullCostStringKey,
                                                   nullTotalCostStringKey, reportControlCategoryTypeOption, isFaceplateEngraved);

                }
                reportItems.Add(reportItemsKey, reportItem);
            }
            return reportItem;

        }

        private ProjectReportItem GetReportItem(Dictionary<object, ProjectReportItem> reportItems, string modelNumber, string description, ModelInfo modelInfo,
                                                I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption, ColorInfo colorInfo = null)
        {
            // Colored lookup keyed by model number and list price. The color only reaches the
            // constructor of a new row.
            double price = includePricing ? CatalogInfo.GetListPrice(modelNumber, DomainUtilityFunctions.GetCurrencyType(), modelInfo) : 0;
            ProjectReportItem reportItem = null;

            // An empty model number falls back to the base number after the price lookup, so the
            // key uses the fallback while the price came from the original value.
            if (string.IsNullOrEmpty(modelNumber))
            {
                modelNumber = modelInfo.BelridorModelNumberBase;
            }
            if (reportItems.ContainsKey(modelNumber + "-" + price.ToString()))
            {
                reportItem = reportItems[modelNumber + "-" + price.ToString()];
            }
            else
            {
                reportItem = new ProjectReportItem(this.report, modelInfo, colorInfo, modelNumber, description, nullCostStringKey,
                                                   nullTotalCostStringKey, reportControlCategoryTypeOption);
                reportItems.Add(modelNumber + "-" + price.ToString(), reportItem);
            }
            return reportItem;
        }

        private ProjectReportItem GetReportItem(Dictionary<object, ProjectReportItem> reportItems, string modelNumber,
                                                string description, ModelInfo modelInfo,
                                                I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey,
                                                QSPanelSolution qsPanelSolution, bool isControlPanel, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            // With pricing on, one product-type check selects the catalog list price for the model
            // number, and any other configuration uses the list price held by modelInfo itself.
            // With pricing off, the price stays 0.
            double price = 0;
            if (includePricing)
            {
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    price = CatalogInfo.GetListPrice(modelNumber, DomainUtilityFunctions.GetCurrencyType(), modelInfo);
                }
                else
                {
                    price = modelInfo.GetListPrice(DomainUtilityFunctions.GetCurrencyType());
                }
            }
            ProjectReportItem reportItem = null;

            // The empty-number fallback runs after the price lookup, so only the key and the new
            // row see the base number.
            if (string.IsNullOrEmpty(modelNumber))
            {
                modelNumber = modelInfo.BelridorModelNumberBase;
            }

            if (reportItems.ContainsKey(modelNumber + "-" + price.ToString()))
            {
                reportItem = reportItems[modelNumber + "-" + price.ToString()];
            }
            else
            {
                reportItem = new ProjectReportItem(this.report, modelInfo, modelNumber, description, nullCostStringKey,
                                              nullTotalCostStringKey, qsPanelSolution, isControlPanel, reportControlCategoryTypeOption);
                reportItems.Add(modelNumber + "-" + price.ToString(), reportItem);
            }
            return reportItem;
        }

        private ProjectReportItem GetReportItem(Dictionary<object, ProjectReportItem> reportItems, string modelNumber,
                                                string description, ModelInfo modelInfo,
                                                I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey,
                                                PowerPanelModelSolution powerPanelModelSolution, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            // Power-panel price is the catalog list price, or 0 when pricing is off.
            double price = includePricing ? CatalogInfo.GetListPrice(modelNumber, DomainUtilityFunctions.GetCurrencyType(), modelInfo) : 0;


            ProjectReportItem reportItem = null;

            if (string.IsNullOrEmpty(modelNumber))
            {
                modelNumber = modelInfo.BelridorModelNumberBase;
            }
            // Default key is model number and price, as in the other price-keyed paths.
            var reportItemKey = modelNumber + "-" + price.ToString();
            // For a spec-grade panel under the matching product-type check, the key becomes the
            // description alone. Panels with different descriptions then get their own rows even
            // when model and price agree, and panels with identical descriptions merge even across
            // model numbers.
            if (powerPanelModelSolution != null && powerPanelModelSolution.IsSpecGradePanel && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                reportItemKey = description;
            }
            if (reportItems.ContainsKey(reportItemKey))
            {
                //in RadioRA2/Quantum summary, separate panel report item when kit options selected as per DWF-35843
                reportItem = reportItems[reportItemKey];

            }
            else
            {
                // The panel solution is only stored on a new row; a later panel that hits the same
                // key keeps the first row's solution.
                reportItem = new ProjectReportItem(this.report, modelInfo, modelNumber, description, nullCostStringKey,
                                              nullTotalCostStringKey, powerPanelModelSolution, reportControlCategoryTypeOption);
                reportItems.Add(reportItemKey, reportItem);
            }
            return reportItem;
        }

        private ProjectReportItem GetReportItem(Dictionary<object, ProjectReportItem> reportItems, string modelNumber,
                                                ModelInfo modelInfo, ColorInfo colorInfo,
                                                I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey,
                                                ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            // Forwards with a null description, so neither the finger-painted key nor the
            // described constructor applies.
            return GetReportItem(reportItems, modelNumber, null, modelInfo, colorInfo, nullCostStringKey,
                                                  nullTotalCostStringKey, reportControlCategoryTypeOption);
        }

        private ProjectReportItem GetReportItem(Dictionary<object, ProjectReportItem> reportItems, string modelNumber, string description, ModelInfo modelInfo, ColorInfo colorInfo,
                                                I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            // Catalog list price for the given model number, or 0 when pricing is off. It is
            // looked up before the empty-number fallback.
            double price = includePricing ? CatalogInfo.GetListPrice(modelNumber, DomainUtilityFunctions.GetCurrencyType(), modelInfo) : 0;
            ProjectReportItem reportItem = null;


            if (string.IsNullOrEmpty(modelNumber))
            {
                modelNumber = modelInfo.BelridorModelNumberBase;
            }

            bool createReportItem = true;
            // For example, "M1" with list price 30 uses key "M1-30".
            string reportItemsKey = modelNumber + "-" + price.ToString();
            // For the finger-painted family with a non-empty description, the key becomes model
            // number plus description, so price is left out and each description gets its own row.
            if (!string.IsNullOrEmpty(description) && modelInfo!= null && modelInfo.FamilyType == FamilyType.FINGER_PAINTED_DIVA_FAB)
            {
                reportItemsKey = modelNumber + "-" + description;
            }
            if (reportItems.ContainsKey(reportItemsKey))
            {
                reportItem = reportItems[reportItemsKey];
                createReportItem = false;
            }
            // The flag is cleared only when the key already exists, so creation and registration
            // happen exactly once per key.
            if (createReportItem)
            {
                // A null or empty description selects the description-less constructor; otherwise
                // the description is stored on the row.
                if (string.IsNullOrEmpty(description))
                {
                    reportItem = new ProjectReportItem(this.report, modelInfo, colorInfo, modelNumber, nullCostStringKey, nullTotalCostStringKey, reportControlCategoryTypeOption);
                }
                else
                {
                    reportItem = new ProjectReportItem(this.report, modelInfo, colorInfo, modelNumber, description, nullCostStringKey,
                                                  nullTotalCostStringKey, reportControlCategoryTypeOption);

                }
                reportItems.Add(reportItemsKey, reportItem);
            }

            return reportItem;
        }

        private ProjectReportItem GetReportItem(Dictionary<object, ProjectReportItem> reportItems, string modelNumber,
                                                ModelInfo modelInfo, ColorInfo colorInfo, double priceOffset,
                                                I18NStringKey nullCostStringKey, I18NStringKey nullTotalCostStringKey, ReportControlCategoryTypeOptions reportControlCategoryTypeOption)
        {
            // Catalog list price, or 0 when pricing is off, before the offset is applied.
            double price = includePricing ? CatalogInfo.GetListPrice(modelNumber, DomainUtilityFunctions.GetCurrencyType(), modelInfo) : 0;
            // A looked-up value of exactly -1 is kept as is and goes into the key unchanged. Any
            // other value, including 0 with pricing off, gets the offset added; for example, list
            // price 100 with offset 15 gives key "M1-115".
            if (price != -1)
            {
                price += priceOffset;
            }

            ProjectReportItem reportItem = null;
            if (string.IsNullOrEmpty(modelNumber))
            {
                modelNumber = modelInfo.BelridorModelNumberBase;
            }
            if (reportItems.ContainsKey(modelNumber + "-" + price.ToString()))
            {
                reportItem = reportItems[modelNumber + "-" + price.ToString()];
            }
            else
            {
                // The constructor receives priceOffset itself, not the summed price used in the
                // key.
                reportItem = new ProjectReportItem(this.report, modelInfo, colorInfo, modelNumber, priceOffset, nullCostStringKey,
                                                   nullTotalCostStringKey, reportControlCategoryTypeOption);
                reportItems.Add(modelNumber + "-" + price.ToString(), reportItem);
            }
            return reportItem;
        }

        #endregion        

        #region Methods to update summary values

        private void UpdateSubTotal(double value)
        {
            // Adds the value to the sub-total; the category filter passes a negated ItemCost here,
            // so the sub-total goes down.
            subTotal.Add(value);
        }
        
        #endregion
    }
}
