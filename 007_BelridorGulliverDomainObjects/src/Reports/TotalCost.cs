/*
 * Adds up unit costs and nested subtotals into one cost total and tracks whether any part of it
 * was missing. A negative unit cost is not added and marks the total partial instead. A partial
 * subtotal makes its parent partial too, so one missing price flags every enclosing total without
 * changing the sum of the known prices. Description picks the complete or incomplete label from
 * that flag, and ToString passes -1.0 instead of the sum to the cost formatter when the project
 * does not display currency.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// This class just supports calculations of cost.  It will maintain IsPartial logic for back compatibility, as well as limit an error to just one cost value of a recursive calculation.
    /// </summary>
    public class TotalCost
    {
        #region Variables
        /// <summary>
        /// Sum of every non-negative unit cost and every subtotal added; negative unit costs are
        /// never part of it.
        /// </summary>
        private double totalCost;
        private bool isPartial;
        private I18NStringKey incompleteTotalStringKey;
        private I18NStringKey completeTotalStringKey;
        private I18NStringKey nullCostStringKey;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of the TotalCost class.
        /// </summary>
        /// <param name="incompleteTotalStringKey">The I18N string associated with an incomplete total.</param>
        /// <param name="completeTotalStringKey">The I18N string associated with a complete total.</param>
        /// <param name="nullCostStringKey">The I18N string associated with an empty total.</param>
        public TotalCost(I18NStringKey incompleteTotalStringKey, I18NStringKey completeTotalStringKey, I18NStringKey nullCostStringKey)
        {
            this.incompleteTotalStringKey = incompleteTotalStringKey;
            this.completeTotalStringKey = completeTotalStringKey;
            this.nullCostStringKey = nullCostStringKey;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the description of this instance.
        /// </summary>
        public String Description
        {
            get
            {
                // Both labels are read in the culture given by ReportUtilities.ReportCultureInfo,
                // not the UI culture.
                if (isPartial)
                {
                    return BelridorI18NReader.GetReader().GetInstance().GetString(incompleteTotalStringKey, ReportUtilities.ReportCultureInfo);
                }

                return BelridorI18NReader.GetReader().GetInstance().GetString(completeTotalStringKey, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this object is a partial cost amount.
        /// </summary>
        public bool IsPartial
        {
            get { return isPartial; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Adds a unit cost to the total cost.
        /// </summary>
        /// <param name="value">The unit cost.</param>
        public void Add(double value)
        {
            // ValidValue only returns -1.0 for error condition.  Values below 0.0 that are not -1.0 will not happen.
            if(value < 0)
            {
                // Example: adding 10.0, then -1.0, then 5.0 leaves a total of 15.0 with IsPartial
                // true; nothing in this class ever clears the flag once it is set.
                isPartial = true;
                return;
            }
            totalCost += value;
        }

        /// <summary>
        /// Adds a subTotal value to the total cost.  If there is a value that is invalid in the subTotal value, the TotalCost will be marked as invalid.
        /// </summary>
        /// <param name="subTotal">The subTotal value, which may contain an error.</param>
        public void Add(TotalCost subTotal)
        {
            if (subTotal.IsPartial)
            {
                // The flag is copied only when the subtotal is partial, so a complete subtotal
                // never clears a partial parent; the subtotal's amount is added in either case.
                isPartial = subTotal.IsPartial;
            }
            totalCost += subTotal.totalCost;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>The string representation of the cost value formated for currency.</returns>
        public override string ToString()
        {
            // When currency is hidden, the sum is not passed at all; -1.0 goes to the formatter
            // with the null-cost key instead.
            if (Project.Fetch().IsCurrencyToBeDisplayed)
            {
                return ReportUtilities.GetCostAsString(totalCost, nullCostStringKey);
            }

            return ReportUtilities.GetCostAsString(-1.0, nullCostStringKey);
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">The Object to compare with the current Object.</param>
        /// <returns>true if the specified Object is equal to the current Object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            TotalCost rhs = obj as TotalCost;
            // Two totals are equal when both the sum and the partial flag match; the three string
            // keys are not compared.
            return rhs != null && totalCost == rhs.totalCost && isPartial == rhs.isPartial;
        }

        /// <summary>
        /// Serves as a hash function for this object.
        /// </summary>
        /// <returns>An object's hash value, which is required in order to search within a hash table. </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
    }
}
