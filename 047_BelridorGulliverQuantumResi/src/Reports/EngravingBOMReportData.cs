/*
 * Wraps one row of the engraving order query and exposes its order details as properties. Nothing
 * is copied or cached: each getter reads its column from the row when accessed, so later changes
 * to the row show through. Text properties use ToString, so a DBNull cell reads as an empty
 * string.
 */
using System;
using System.Data;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Contains data which is used for generating Engraving BOM report
    /// </summary>
    public class EngravingBOMReportData
    {
        #region Data Members

        /// <summary>
        /// The wrapped row. Every property reads from it, and a column name missing from its table
        /// makes the indexer throw.
        /// </summary>
        private DataRow reportDataRow;

        #endregion Data Members

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EngravingBOMReportData"/> class. 
        /// Parameterized constructor
        /// </summary>
        /// <param name="rowItem">
        /// DataRow from data table that contains the report results.
        /// </param>
        public EngravingBOMReportData(DataRow rowItem)
        {
            // A null row is accepted here and fails only when a property is first read.
            reportDataRow = rowItem;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the Company information  
        /// </summary>
        public string CompanyName
        {
            get
            {
                // This and the other text getters map one column name to its string form, with no
                // trimming or formatting.
                return reportDataRow["Company"].ToString();
            }
        }

        /// <summary>
        /// Gets the Project Name   
        /// </summary>
        public string ProjectName
        {
            get
            {
                return reportDataRow["Project"].ToString();
            }
        }

        /// <summary>
        /// Gets the Belridor Account number of Distributor  
        /// </summary>
        public string BelridorAccountNumber
        {
            get
            {
                return reportDataRow["BelridorAccount"].ToString();
            }
        }

        /// <summary>
        /// Gets the Purchase Order number    
        /// </summary>
        public string PurchaseOrder
        {
            get
            {
                return reportDataRow["PurchaseOrder"].ToString();
            }
        }

        /// <summary>
        /// Gets the Shipping Address  
        /// </summary>
        public string ShippingAddress
        {
            get
            {
                return reportDataRow["ShippingAddress"].ToString();
            }
        }

        /// <summary>
        /// Gets the Shipping Method detail  
        /// </summary>
        public string ShippingMethod
        {
            get
            {
                return reportDataRow["ShippingMethod"].ToString();
            }
        }

        /// <summary>
        /// Gets the Contact Name     
        /// </summary>
        public string ContactName
        {
            get
            {
                return reportDataRow["ContactName"].ToString();
            }
        }

        /// <summary>
        /// Gets the Office phone number  
        /// </summary>
        public string Phone
        {
            get
            {
                return reportDataRow["Phone"].ToString();
            }
        }

        /// <summary>
        /// Gets the Email  
        /// </summary>
        public string Email
        {
            get
            {
                return reportDataRow["Email"].ToString();
            }
        }

        /// <summary>
        /// Gets the Cell phone number 
        /// </summary>
        public string Cell
        {
            get
            {
                return reportDataRow["Cell"].ToString();
            }
        }

        /// <summary>
        /// Gets the Date   
        /// </summary>
        public DateTime Date
        {
            get
            {
                // Convert.ToDateTime parses a string cell with the current culture. A DBNull cell
                // throws InvalidCastException rather than yielding a default date.
                return Convert.ToDateTime(reportDataRow["Date"]);
            }            
        }

        #endregion Properties
    }
}
