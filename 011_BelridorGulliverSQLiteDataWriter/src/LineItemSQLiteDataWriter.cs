/*
 * Writes LineItemData objects to LineItemTable by turning their properties into a dictionary that
 * maps column names to values. The table choice and the mapping are the two overrides of
 * SQLiteDataWriterBase. Instance lazily creates the one writer that all callers share. Objects of
 * any other type, or null, give an empty dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Represents LineItemSQLiteDataWriter
    /// Derived from <see cref="SQLiteDataWriterBase"/>
    /// </summary>
    public class LineItemSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Singleton instance of the LineItemSQLiteDataWriter
        /// </summary>
        private static LineItemSQLiteDataWriter instance;

        /// <summary>
        /// Lock object used when creating the singleton instance
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Gets the Singleton instance of the LineItemSQLiteDataWriter
        /// </summary>
        public static LineItemSQLiteDataWriter Instance
        {
            get
            {
                // Fast path: once the writer exists, no lock is taken.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Second check under the lock so that two first callers cannot each create
                        // a writer.
                        if (instance == null)
                        {
                            instance = new LineItemSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Overrides SQLiteDataWriterBase.SQLiteTable
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                // Fixes the destination of every line-item dictionary to LineItemTable.
                return SQLiteDBInfo.SQLiteTables.LineItem;
            }
        }

        /// <summary>
        /// Get list of data dictionary, with LineItemTableColumns as keys and data object values as values
        /// </summary>
        /// <param name="dataObject">Type of <see cref="DataObjectBase"/></param>
        /// <returns>data dictionary of type <see cref="Dictionary{String, Object}"/></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Built fresh per call; the method keeps no state between objects.
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            // The is test rejects null as well as other types, so the as cast below cannot yield
            // null.
            if (dataObject is LineItemData)
            {
                LineItemData data = dataObject as LineItemData;

                // Keys are enum member names, e.g. LineItemTableColumns.ObjectID gives "ObjectID";
                // the first five keys are the same ones the other writers here start with.
                dataDictionary.Add(LineItemTableColumns.ObjectID.ToString(), data.ObjectID);
                dataDictionary.Add(LineItemTableColumns.ParentID.ToString(), data.ParentID);
                dataDictionary.Add(LineItemTableColumns.ParentType.ToString(), data.ParentType);
                dataDictionary.Add(LineItemTableColumns.Etag.ToString(), data.Etag);
                dataDictionary.Add(LineItemTableColumns.SortOrder.ToString(), data.SortOrder);
                // Values are copied as they are, with no check or conversion, so a Quantity of
                // zero or a null Description is stored exactly as held.
                dataDictionary.Add(LineItemTableColumns.Name.ToString(), data.Name);
                dataDictionary.Add(LineItemTableColumns.Quantity.ToString(), data.Quantity);
                dataDictionary.Add(LineItemTableColumns.LineItemPropertiesType.ToString(), data.LineItemPropertiesType);
                dataDictionary.Add(LineItemTableColumns.ModelNumber.ToString(), data.ModelNumber);
                dataDictionary.Add(LineItemTableColumns.Color.ToString(), data.Color);
                dataDictionary.Add(LineItemTableColumns.Description.ToString(), data.Description);
                // UnitCost is written on its own; no total is computed from it and Quantity.
                dataDictionary.Add(LineItemTableColumns.UnitCost.ToString(), data.UnitCost);
            }
            // Twelve entries for a line item, none for anything else.
            return dataDictionary;
        }
    }
}
