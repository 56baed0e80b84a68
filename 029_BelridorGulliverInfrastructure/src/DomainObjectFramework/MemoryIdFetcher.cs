/*
 * Hands out object IDs from an in-memory counter. The counter is read from the project database
 * through sel_NextObjectID the first time it is needed, and after that it is only incremented
 * locally. Save writes the current counter back through upd_NextObjectID. Reset drops the cached
 * value, so the next request reloads it from the database.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Memory based ID assigner.  The NextId function no longer hits the DB each
    /// time for optimization reasons.  Instead the ID is pulled from the DB on first
    /// use and only incremented locally after that.  By not
    /// going to the DB each time a new object ID is requested, the performance is
    /// vastly improved.
    /// </summary>
    public class MemoryIdFetcher : IIdFetcher
    {
        /// <summary>
        /// Null means not yet loaded; the NextIdToUse getter fills it lazily on first read.
        /// </summary>
        private uint? nextIdToUse;

        private uint NextIdToUse
        {
            get
            {
                if (nextIdToUse.HasValue == false)
                {
                    nextIdToUse = Load();
                }
                return nextIdToUse.Value;
            }

            set { nextIdToUse = value; }
        }

        /// <summary>
        /// Gets next object ID
        /// </summary>
        /// <returns>the uint current ID, then increments the NextIdToUse variable</returns>
        public uint NextId()
        {
            // Returns the value before incrementing: with the counter at 100, this call returns
            // 100 and leaves 101 for the next caller. The ++ goes through the property getter and
            // setter, so on the very first call the counter is loaded before it is read.
            uint NextId = NextIdToUse;
            ++NextIdToUse;
            return NextId;
        }

        /// <summary>
        /// Add the passed in value to add the current next Id.  Used to increment local
        /// NextIdToUse after upon return of successful insert of objects of free ids.
        /// </summary>
        public void MoveNextObjectID(uint noOfUnitsToMove)
        {
            // A zero count is skipped, which also avoids the getter triggering a database load for
            // no change.
            if (noOfUnitsToMove > 0)
            {
                NextIdToUse += noOfUnitsToMove;
            }
        }

        /// <summary>
        /// Stores the current NextID in the database.
        /// </summary>
        public void Save()
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("upd_NextObjectID"))
            {
                // Reading the property here loads the counter first if it was never used, so Save
                // after Reset writes back the value just read.
                provider.Add("@NextObjectID", this.NextIdToUse);
                provider.ExecuteNonQuery();
            }
        }

        private uint Load()
        {
            // Picking up the exist object id from database
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_NextObjectID"))
            {
                // Asks the procedure to reserve zero IDs, so the call only reads the stored next
                // ID.
                provider.Add("@NumberOfIDsToReserve", (byte)0);
                return (uint)provider.ExecuteInt32Scalar();
            }
        }

        /// <summary>
        /// The requested count is ignored: one ID is returned and the counter moves by one.
        /// </summary>
        public uint NextId(int numberIdsToReturn)
        {
            return NextId();
        }

        public void Reset()
        {
            // Clears only the cached value; anything not yet written with Save is discarded, and
            // the next NextId reloads from the database.
            nextIdToUse = null;
        }
    }
}
