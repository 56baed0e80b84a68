/*
 * Loads keypad filter data for tabletop models and caches one object per model id.
 * GetTableTopFilterInfosForFamilyGroup asks the database for tabletop ids in the same family group
 * as a given model. It keeps only the ids allowed in the current product mode and resolves each
 * one through Fetch. Fetch serves from the shared cache when it can. Otherwise it reads one row
 * through DBFetch and InitializeFromDatabase, and caches the object only when a valid id came
 * back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Diagnostics;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class TableTopFilterInfo : FilterInfoBase
    {
        private TableTopFilterInfo() : base(ModelInfoObjectType.TableTopFilterInfo)
        {
        }

        /// <summary>
        /// Initialize values retrieved from database
        /// </summary>
        /// <param name="reader">data reader</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The filter's Id is the model info id, so the linked ModelInfo is fetched with the
            // same number.
            this.Id = reader.GetNotNullUInt32("ModelInfoID");
            this.ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(this.Id);
            // Both enums are read as unsigned database values and cast through int without a range
            // check.
            this.Family = (FamilyType)(int)reader.GetNotNullUInt32("FamilyTypeID");
            this.FamilyGroup = (FamilyGroupType)(int)reader.GetNotNullUInt32("FamilyGroupTypeID");
            this.NumberOfButtons = reader.GetNotNullInt32("NumberOfButtons");
        }

        /// <summary>
        /// Gets the number of buttons in the keypad
        /// </summary>
        public int NumberOfButtons { get; private set; }

        /// <summary>
        /// Gets the TableTopFilterInfo list for the model.
        /// </summary>
        public static ReadOnlyCollection<TableTopFilterInfo> GetTableTopFilterInfosForFamilyGroup(uint modelInfoID)
        {
            // When no rows match, or none are in the product mode, the result is an empty
            // read-only collection.
            List<TableTopFilterInfo> keypadFilterInfoList = new List<TableTopFilterInfo>();
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TblTopFltrIdsInSameFamGrp", true))
            {
                provider.Add("@ModelInfoID", modelInfoID);
                IBelridorDataReader reader = provider.ExecuteReader();
                // The product-mode id set is read once, before the row loop, and is then checked
                // for every row.
                IEnumerable<uint> allModelInfoIdsForProductMode = ProductInfo.Instance.GetAllModelInfoIdsForProductMode();
                while (reader.Read())
                {
                    uint id = reader.GetNotNullUInt32("ModelInfoID");
                    // Ids outside the current product mode are skipped silently.
                    if (allModelInfoIdsForProductMode.Contains(id))
                    {
                        // On a cache miss, Fetch opens its own provider while this reader is still
                        // open.
                        keypadFilterInfoList.Add(TableTopFilterInfo.Fetch(id));
                    }
                }
            }
            return keypadFilterInfoList.AsReadOnly();
        }

        /// <summary>
        /// Fetches TableTopFilterInfo for the given modelInfoId
        /// </summary>
        /// <param name="id">model info id</param>
        /// <returns>returns the table top filter info object associated with the given id
        /// </returns>
        public static TableTopFilterInfo Fetch(uint id)
        {
            TableTopFilterInfo tableTopFilterInfo = (TableTopFilterInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.TableTopFilterInfo, id);

            if (tableTopFilterInfo == null)
            {
                tableTopFilterInfo = new TableTopFilterInfo();
                // When no row exists, InitializeFromDatabase never runs and Id keeps its default.
                // HasValidId is then false.
                tableTopFilterInfo.DBFetch(id);

                // valid ids are always > 0
                if (!tableTopFilterInfo.HasValidId)
                {
                    // Nothing is cached for a missing id, so every later Fetch with that id
                    // queries the database again.
                    tableTopFilterInfo = null;
                }
                else
                {
                    ModelInfoController.GetController().ModelInfoObjectCache.Add(tableTopFilterInfo);
                }
            }

            return tableTopFilterInfo;
        }

        protected override void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewModelInfoProvider("sel_TableTopFilterInfo", true))
            {
                provider.Add("@ModelInfoID", id);
                IBelridorDataReader creader = provider.ExecuteReader();

                // Only the first row is used. Any further rows are ignored.
                if (creader.Read())
                {
                    InitializeFromDatabase(creader);
                }
            }
        }
    }
}
