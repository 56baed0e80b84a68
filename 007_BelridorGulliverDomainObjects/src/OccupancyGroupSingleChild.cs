/*
 * Holds the single occupancy group of a sensor: it loads the group linked to the sensor from the
 * project database through the group cache, or creates a fresh one with the default name, and
 * stores it with the base class's Set.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class OccupancyGroupSingleChild : DomainObjectSingleChildBase<OccupancyGroup, Sensor>
    {
        internal OccupancyGroupSingleChild(Sensor parent, string defaultName) : base(parent, defaultName)
		{
		}

        public override void Fetch()
        {
            if (!Owner.IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_OccupancyGroupsInObject"))
                {
                    dbProvider.Add("@ObjectID", Owner.Id);

                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    Owner.SuppressListChangedEvent = true;

                    // Only the first row is used, and when the query returns none, no group is
                    // set.
                    if (reader.Read())
                    {
                        OccupancyGroup occupancyGroup = OccupancyGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Set(occupancyGroup);
                    }

                    Owner.SuppressListChangedEvent = false;
                }
            }
        }

        internal OccupancyGroup SetNew()
        {
            // The cast requires the owning sensor to be a ProjectDomainObjectBase, and the new
            // group gets the sensor as its parent.
            OccupancyGroup occupancyGroup = OccupancyGroup.Create(DefaultName, (ProjectDomainObjectBase)Owner);
            Set(occupancyGroup);
            return occupancyGroup;
        }
    }
}
