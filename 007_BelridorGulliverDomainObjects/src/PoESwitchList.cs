/*
 * Holds the PoE switches of one enclosure. New switches get generated names with the base name
 * "S", and Fetch loads the existing ones through the switch's cache-aware path.
 */
using System.Linq.Expressions;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class PoESwitchList : DomainObjectListBase<PoESwitch, Enclosure>
    {
        public PoESwitchList(Enclosure parent, string listName) : base(parent, listName)
        {
            // This is the prefix that GetNextObjectName uses for generated names.
            this.DefaultItemBaseName = "S";
        }

        internal PoESwitch AddNewPoESwitch(PoESwitchInfo poESwitchInfo)
        {
            // Creates the switch with the next generated name and this list's enclosure as its
            // parent, then appends it.
            PoESwitch poESwitch = PoESwitch.Create(GetNextObjectName(1), poESwitchInfo, this.OwnerOfTheList);
            Add(poESwitch);
            return poESwitch;
        }

        public override void Fetch()
        {
            // A new enclosure has no rows in the database yet, so no query runs.
            if (OwnerOfTheList.IsNew)
                return;
            using (IDBProvider dbTransactionProvider = DataAccessManager.NewProjectProvider("sel_PoESwitchesInEnclosure"))
            {
                dbTransactionProvider.Add("@ParentEnclosureID", this.OwnerOfTheList.Id);
                using (IBelridorDataReader reader = dbTransactionProvider.ExecuteReader())
                {
                    // The owner's list-changed events are suppressed during the bulk add. Rows for
                    // switches pending deletion come back as null and are skipped.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        var poeSwitch = PoESwitch.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (poeSwitch != null)
                            Add(poeSwitch);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
    }
}
