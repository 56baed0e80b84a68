/*
 * Combines a cost total and optional lead-time data into the partial flag, the missing-data
 * message key and the label a report shows. ShowCost decides whether the cost side counts at all.
 * Lead-time data may be null, but TotalCost is read whenever ShowCost is true, so it must be
 * non-null in that case.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// This object helps to format the Total Cost and Lead Time data for reports.  The main deciding factor is if currency is turned on or off.
    /// </summary>
    public class TotalCostLeadTimeDataHelper
    {
        #region Fields
        /// <summary>
        /// The I18N string associated with the total cost being incomplete
        /// </summary>
        private const int TotalCostMissingStringId = 12391;
        /// <summary>
        /// The I18N string associated with the lead time being incomplete.
        /// </summary>
        private const int LeadTimeMissingStringId = 22827;
        /// <summary>
        /// The I18N string associated with the combination of incomplete total cost and lead time.
        /// </summary>
        private const int PriceAndLeadTimeMissingStringId = 22828;
        #endregion

        #region Constructors
        /// <summary>
        /// The properties compute their results on every read from the stored objects, so costs
        /// added to the TotalCost later still show up.
        /// </summary>
        public TotalCostLeadTimeDataHelper(TotalCost totalCost, LeadTimeData leadTimeData, bool showCost)
        {
            this.TotalCost = totalCost;
            this.LeadTimeData = leadTimeData;
            this.ShowCost = showCost;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the associated LeadTimeData implementation.
        /// </summary>
        public LeadTimeData LeadTimeData { get; private set; }

        /// <summary>
        /// Gets the associated TotalCost implementation.
        /// </summary>
        public TotalCost TotalCost { get; private set; }

        /// <summary>
        /// Gets the ShowCost value.
        /// </summary>
        public bool ShowCost { get; private set; }

        /// <summary>
        /// Gets a flag indicating if the aggregated lead time and cost data are incomplete.
        /// </summary>
        public bool IsPartial
        {
            get
            {
                // Example: complete lead time and partial cost give false with ShowCost false and
                // true with ShowCost true; a partial lead time gives true whatever the cost is.
                bool isPartial = false;
                if (this.LeadTimeData != null)
                {
                    isPartial = this.LeadTimeData.IsPartial;
                }
                if (!isPartial && this.ShowCost)
                {
                    isPartial = this.TotalCost.IsPartial;
                }
                return isPartial;
            }
        }

        /// <summary>
        /// Gets the I18N information formated for missing cost and / or lead time.
        /// </summary>
        public I18NStringKey PriceMissingStringKey
        {
            get
            {
                I18NStringKey priceMissingString = null;
                // When lead-time data exists, cost is shown and both sides are partial, the
                // combined key is returned; otherwise the single-side checks below decide.
                if(this.LeadTimeData != null && this.ShowCost && this.TotalCost.IsPartial && this.LeadTimeData.IsPartial)
                {
                    //If both cost and lead time are partially invalid use the combined string
                    priceMissingString = (I18NStringKey)PriceAndLeadTimeMissingStringId;
                }
                //These check for nulls so the prices may be missing from the bom item.
                else if (this.LeadTimeData != null && this.LeadTimeData.IsPartial)
                {
                    priceMissingString = (I18NStringKey)LeadTimeMissingStringId;
                }
                else if (this.ShowCost && this.TotalCost.IsPartial)
                {
                    priceMissingString = (I18NStringKey)TotalCostMissingStringId;
                }

                return priceMissingString;
            }
        }

        public String Description
        {
            get
            {
                // The cost label wins whenever cost is shown; the lead-time description is used
                // only when cost is hidden, and the result is empty when there is neither.
                string description = String.Empty;
                if(this.LeadTimeData != null)
                {
                    description = this.LeadTimeData.Description;
                }
                if(this.ShowCost)
                {
                    description = this.TotalCost.Description;
                }

                return description;
            }
        }        
        #endregion
    }
}
