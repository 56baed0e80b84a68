/*
 * Holds and loads the CMYK color tables that belong to a single device. Fetch reads only for an
 * enclosure-device owner: it runs one query for that device's tables and builds each one through
 * the table's cache-aware factory. While the tables are added, the owner's list-changed events are
 * suppressed so that loading doesn't mark anything dirty. New tables are created with either a
 * generated or a given name, and are then appended or inserted at an index.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class CyanMagentaYellowKeyColorTableList : DomainObjectListBase<CyanMagentaYellowKeyColorTable, DomainDeviceBase>
    {
        public CyanMagentaYellowKeyColorTableList(DomainDeviceBase parent, string listName)
            : base(parent, listName)
        {
            // Sets the localized base name that generated names for new tables are built from.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.STRING_RenameCYANMAGENTAYELLOWKEYCOLORTABLEDefaultName, null);
        }
        #region Fetch
                
        /// <summary>
        /// Only enclosure-device owners are loaded; for any other owner type the list stays empty.
        /// </summary>
        public override void Fetch()
        {
            var parentDomainDeviceBaseId = OwnerOfTheList.Id;
            switch (OwnerOfTheList.ObjectType)
            {
                case ObjectType.EnclosureDevice:
                {
                    var owner = EnclosureDevice.Fetch(parentDomainDeviceBaseId);
                    FetchCyanMagentaYellowKeyColorTableList(parentDomainDeviceBaseId);
                    // The owner is replaced by the instance that EnclosureDevice.Fetch returns, so
                    // the list refers to the cached device object.
                    OwnerOfTheList = owner;
                    break;
                }
            }
        }

        private void FetchCyanMagentaYellowKeyColorTableList(uint parentDomainDeviceBaseId)
        {
            // A new owner has nothing stored in the database yet, so the query is skipped and the
            // list stays empty.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider DBProvider = DataAccessManager.NewProjectProvider("sel_CmykColorTablesInEnclDev"))
                {
                    DBProvider.Add("@InpParentEnclosureDeviceID", parentDomainDeviceBaseId);
                    IBelridorDataReader reader = DBProvider.ExecuteReader();
                    OwnerOfTheList = EnclosureDevice.Fetch(parentDomainDeviceBaseId);
                    OwnerOfTheList.SuppressListChangedEvent = true;//Avoid marking dirty while fetching the object, also , Prevent parenting propagation to the individual objects since we parent in the loop here.
                    while (reader.Read())
                    {
                        // Tables already in the cache are reused rather than rebuilt from the row,
                        // and an id queued for deletion yields null.
                        var child = CyanMagentaYellowKeyColorTable.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(child);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        #endregion Fetch
                
        #region AddNew

        public override CyanMagentaYellowKeyColorTable AddNew()
        {
            // The generated name comes from GetNextObjectName using DefaultItemBaseName, as set in
            // the constructor; the table is appended at the end.
            CyanMagentaYellowKeyColorTable newChild = CyanMagentaYellowKeyColorTable.Create(GetNextObjectName(3), OwnerOfTheList);
            Add(newChild);
            return newChild;
        }

        public override CyanMagentaYellowKeyColorTable InsertNew(int index)
        {
            CyanMagentaYellowKeyColorTable newChild = CyanMagentaYellowKeyColorTable.Create(GetNextObjectName(3), OwnerOfTheList);
            // Same generated name as AddNew, but the table is inserted at the given index instead
            // of appended.
            Insert(index, newChild);
            return newChild;
        }

        public override CyanMagentaYellowKeyColorTable AddNew(string name)
        {
            CyanMagentaYellowKeyColorTable newChild = CyanMagentaYellowKeyColorTable.Create(name, OwnerOfTheList);
            Add(newChild);
            return newChild;
        }

        public override CyanMagentaYellowKeyColorTable InsertNew(int index, string name)
        {
            CyanMagentaYellowKeyColorTable newChild = CyanMagentaYellowKeyColorTable.Create(name, OwnerOfTheList);
            Insert(index, newChild);
            return newChild;
        }

        #endregion AddNew
    }
}
