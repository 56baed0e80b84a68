/*
 * Project-owned list of power-on states. Fetch fills it from the database through the PowerOnState
 * cache, and the AddNew and InsertNew overloads create states parented to the owning project,
 * generating a name from the object type when none is given.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// List of PowerOnState object
    /// </summary>
    internal class PowerOnStateList : DomainObjectListBase<PowerOnState, Project>
    {
        public PowerOnStateList(Project parent, string listName) :
            base(parent, listName)
        {
            // Generated item names are based on the PowerOnState object-type name.
            DefaultItemBaseName = ObjectType.PowerOnState.ToString();
        }

        public override void Fetch()
        {
            uint ownerId = OwnerOfTheList.Id; //Storing the result somewhere becomes invalid as the items are deleted from the list.  Save the _id locally
            // A project that has not been saved has no rows yet, so no query is made.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider sql = DataAccessManager.NewProjectProvider("sel_PowerOnStateInParent"))
                {
                    sql.Add("@InpParentID", ownerId);

                    IBelridorDataReader reader = sql.ExecuteReader();
                    // To avoid multiple resets when loading the list from the
                    // database.

                    OwnerOfTheList.SuppressListChangedEvent = true;
                    // Rows for states pending deletion come back as null and are skipped, and
                    // states already cached are added as the cached instance. If reading throws,
                    // SuppressListChangedEvent remains true on the owner, because it is only reset
                    // after the loop.
                    while (reader.Read())
                    {
                        PowerOnState powerOnState = PowerOnState.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (powerOnState != null)
                        {
                            this.Add(powerOnState);
                        }
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public override PowerOnState AddNew()
        {
            // Takes the next free name and delegates to the named overload; InsertNew does the
            // same at a given index.
            return this.AddNew(GetNextObjectName(ObjectType.PowerOnState));
        }

        public override PowerOnState AddNew(string name)
        {
            PowerOnState item = PowerOnState.Create(name, OwnerOfTheList);
            this.Add(item);

            return item;
        }

        public override PowerOnState InsertNew(int index)
        {
            return this.InsertNew(index, GetNextObjectName(ObjectType.PowerOnState));
        }

        public override PowerOnState InsertNew(int index, string name)
        {
            PowerOnState item = PowerOnState.Create(name, OwnerOfTheList);
            this.Insert(index, item);

            return item;
        }
    }
}
