/*
 * Holds the rows belonging to one CMYK color table. Fetch loads them from the project database
 * through a parameterized query and fills the list from the row cache. The AddNew and InsertNew
 * overloads make new rows named either by the caller or from the list's localized default base
 * name. New rows are created in memory only; no database call happens at creation.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Text;

namespace Belridor.Gulliver.DomainObjects {
    //==============================================
    /// <summary>
    /// This object is a DomainObjectList for the domain object model  CyanMagentaYellowKeyColorTableRow
    /// </summary>
    internal class CyanMagentaYellowKeyColorTableRowList : DomainObjectListBase<CyanMagentaYellowKeyColorTableRow, CyanMagentaYellowKeyColorTable>
    {
        #region Constructor
        public CyanMagentaYellowKeyColorTableRowList(CyanMagentaYellowKeyColorTable parent, string listName)
            : base(parent, listName)
        {
            // The localized base name used when the list generates default names for new rows.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DomainObject_Other_11817);
        }
        #endregion Constructor

        /// <summary>
        /// Refetches the owner by its current ID before and during the load, then assigns the first
        /// fetched instance back as the owner afterwards, so OwnerOfTheList ends as a cached table
        /// object.
        /// </summary>
        public override void Fetch()
        {
            UInt32 parentId = OwnerOfTheList.Id;
            CyanMagentaYellowKeyColorTable reference = CyanMagentaYellowKeyColorTable.Fetch(parentId);
            FetchCyanMagentaYellowKeyColorTableRowList(parentId);
            OwnerOfTheList = reference;
        }

        /// <summary>
        /// A new owner returns no rows, so the list stays empty and no query runs.
        /// </summary>
        private void FetchCyanMagentaYellowKeyColorTableRowList(UInt32 parentCyanMagentaYellowKeyColorTableId)
        {
            //For any new object return no children
            if (!OwnerOfTheList.IsNew)
            {
                //Get the CyanMagentaYellowKeyColorTableRows
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_CmykClrTblRowsInCmykClrTbl"))
                {
                    // The only parameter is the owner table's ID, so the query returns just that
                    // table's rows.
                    dbProvider.Add("@CmykColorTableID", (parentCyanMagentaYellowKeyColorTableId));

                    IBelridorDataReader cyanMagentaYellowKeyColorTableRowReader = dbProvider.ExecuteReader();

                    OwnerOfTheList = CyanMagentaYellowKeyColorTable.Fetch(parentCyanMagentaYellowKeyColorTableId);
                    // List-change events are suppressed during the bulk add and turned back on
                    // once every row is in.
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    while (cyanMagentaYellowKeyColorTableRowReader.Read())
                    {
                        // Rows come from the cache when present, so repeated fetches add the same
                        // instances rather than duplicates.
                        CyanMagentaYellowKeyColorTableRow cyanMagentaYellowKeyColorTableRow = CyanMagentaYellowKeyColorTableRow.CreateNewIfNotInCacheElseReturnCachedVersion(cyanMagentaYellowKeyColorTableRowReader);
                        base.Add(cyanMagentaYellowKeyColorTableRow);
                    }
                    /// IMPORTANT NOTE: The list reverts the parent to 'Me' or ListObject after this read 
                    /// because some how the Set method on ReferenceLazyLoadClass wrongly reverts back the
                    /// parent object to 'Me'/ListObject. Hence the workaround was added. 

                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        #region AddNew methods

        /// <summary>
        /// This method adds a new child object to the list 
        /// with the name set to the default name for the list
        /// </summary>
        /// <returns></returns>
        public override CyanMagentaYellowKeyColorTableRow AddNew()
        {
            // The row starts with an empty color name, zero channels and row number 0, under the
            // owner table.
            CyanMagentaYellowKeyColorTableRow cyanMagentaYellowKeyColorTableRow = CyanMagentaYellowKeyColorTableRow.Create(GetNextObjectName(3), OwnerOfTheList);
            base.Add(cyanMagentaYellowKeyColorTableRow);
            return cyanMagentaYellowKeyColorTableRow;
        }

        /// <summary>
        /// This method inserts a new child object to the list 
        /// with the name set to the default name for the list at the given index
        /// </summary>
        /// <returns></returns>
        public override CyanMagentaYellowKeyColorTableRow InsertNew(int index)
        {
            CyanMagentaYellowKeyColorTableRow cyanMagentaYellowKeyColorTableRow = CyanMagentaYellowKeyColorTableRow.Create(GetNextObjectName(3), OwnerOfTheList);
            // Inserts at the given position rather than appending; the index rules are those of
            // the base list.
            base.Insert( index, cyanMagentaYellowKeyColorTableRow);
            return cyanMagentaYellowKeyColorTableRow;
        }

        /// <summary>
        /// This method adds a new child object to the list 
        /// with the given name
        /// </summary>
        /// <returns></returns>
        public override CyanMagentaYellowKeyColorTableRow AddNew(string name)
        {
            CyanMagentaYellowKeyColorTableRow cyanMagentaYellowKeyColorTableRow = CyanMagentaYellowKeyColorTableRow.Create(name, OwnerOfTheList);
            base.Add(cyanMagentaYellowKeyColorTableRow);
            return cyanMagentaYellowKeyColorTableRow;
        }

        /// <summary>
        /// This method inserts a new child object to the list 
        /// with the given name at the given index
        /// </summary>
        /// <returns></returns>
        public override CyanMagentaYellowKeyColorTableRow InsertNew(int index, string name)
        {
            CyanMagentaYellowKeyColorTableRow cyanMagentaYellowKeyColorTableRow = CyanMagentaYellowKeyColorTableRow.Create(name, OwnerOfTheList);
            base.Insert(index, cyanMagentaYellowKeyColorTableRow);
            return cyanMagentaYellowKeyColorTableRow;
        }
        #endregion AddNew methods
    } //end class CyanMagentaYellowKeyColorTableRowList
}
