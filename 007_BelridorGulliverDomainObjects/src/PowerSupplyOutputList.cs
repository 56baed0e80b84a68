/*
 * Keeps the list of power supply outputs owned by one device and fills it on demand. Fetch
 * re-reads the owner through the fetch method for its object type, then loads the outputs: from
 * the cache when it already has a load status for the owner's PowerSupplyOutput children,
 * otherwise from the project database by owner id. A new owner skips the database, so its list
 * stays as it is. AddNew builds one output with a generated name and appends it.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class PowerSupplyOutputList : DomainObjectListBase<PowerSupplyOutput, DomainDeviceBase>
    {
        public PowerSupplyOutputList(DomainDeviceBase parent, string listName) : base(parent, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey._Load, null);
        }
        public override void Fetch()
        {
            // Fetch needs an owner and throws before any lookup when there is none.
            if (OwnerOfTheList == null)
            {
                throw new BelridorException(I18NStringKey._Unexpectedinitializeerrorofdomainobjectcache);
            }

            // The id is read before the owner is replaced, so the re-fetched owner comes from the
            // same id; other object types keep the current owner.
            uint parentSystemId = this.OwnerOfTheList.Id;

            switch (this.OwnerOfTheList.ObjectType)
            {
                // Interface devices fall through and are fetched through ControlStationDevice.
                case ObjectType.InterfaceDevice:
                case ObjectType.ControlStationDevice:
                    OwnerOfTheList = ControlStationDevice.Fetch(parentSystemId);
                    break;
                case ObjectType.EnclosureDevice:
                    OwnerOfTheList = EnclosureDevice.Fetch(parentSystemId);
                    break;
                case ObjectType.Processor:
                    OwnerOfTheList = Processor.FetchProcessor(parentSystemId);
                    break;
            }
            FetchVariableList(parentSystemId);
        }
        private void FetchVariableList(uint parentSystemId)
        {
            CacheGetAllChildrenResult getAllChildrenFromCacheResult = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ObjectType.PowerSupplyOutput);
            // Any status other than AllObjectsNotLoaded builds the list from memory with no database call.
            if (getAllChildrenFromCacheResult.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                this.CreateListFromMemory(getAllChildrenFromCacheResult, new ObjectType[] { ObjectType.PowerSupplyOutput }, true);
            }
            else
            {
                // A new owner has no rows in the database, so nothing is queried.
                if (OwnerOfTheList.IsNew == false)
                {
                    using (IDBProvider powerSupplyPortProvider = DataAccessManager.NewProjectProvider("sel_PowerSupplyOutputsInParent"))
                    {
                        powerSupplyPortProvider.Add("@OutputParentID", new uint?(parentSystemId));

                        IBelridorDataReader reader = powerSupplyPortProvider.ExecuteReader();
                        while (reader.Read())
                        {
                            // Each row goes through the cache lookup, so an output already in
                            // memory is reused rather than created twice.
                            PowerSupplyOutput powerSupplyOutput = PowerSupplyOutput.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            Add(powerSupplyOutput);
                        }
                    }
                }
            }
        }
        public PowerSupplyOutput AddNew(ushort outputNumber)
        {
            // The name comes from GetNextObjectName with argument 3, and the new output's owner is
            // the list's owner.
            PowerSupplyOutput powerSupplyOutput = PowerSupplyOutput.Create(GetNextObjectName(3), OwnerOfTheList, outputNumber);
            Add(powerSupplyOutput);
            return powerSupplyOutput;
        }
    }
}
