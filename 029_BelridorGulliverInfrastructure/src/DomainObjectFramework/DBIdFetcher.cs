/*
 * Hands out object ids from an in-memory queue that is refilled by reserving a block of
 * consecutive ids through the database procedure sel_NextObjectID. A lock around the queue lets
 * several threads draw ids without getting the same one. MoveNextObjectID advances the database
 * counter directly and then empties the queue.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public class DBIdFetcher : IIdFetcher
    {
        private const int idBlockReserveSize = 5;
        private Queue<uint> availableIds = new Queue<uint>();
        private object idQueueLock = new object();

        #region Public Methods
        public uint NextId()
        {
            return NextId(idBlockReserveSize);
        }

        /// <summary>
        /// numberIdsToReturn sets the block size only when the queue is empty; otherwise the next
        /// queued id is returned. Example: with an empty queue, the default size 5 and a database
        /// answer of 100, ids 100 to 104 are enqueued and 100 is returned.
        /// </summary>
        public uint NextId(int numberIdsToReturn)
        {
            lock (idQueueLock)
            {
                if(availableIds.Count == 0)
                {
                    RequestIds(numberIdsToReturn);
                }
                return availableIds.Dequeue();
            }
        }

        public void MoveNextObjectID(uint noOfUnitsToMove)
        {
            if (noOfUnitsToMove > 0)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_NextObjectID"))
                {
                    provider.Add("@NumberOfIDsToReserve", (uint?)noOfUnitsToMove);
                    provider.ExecuteInt32Scalar();
                }
            }

            // Queued ids are dropped so that the next NextId reserves a fresh block from the
            // database.
            Reset();
        }

        public void Reset()
        {
            lock (idQueueLock)
            {
                this.availableIds.Clear();
            }
        }

        public void Save()
        {

        }

        private void RequestIds(int numberOfIdsToReserve)
        {
            // Taking the same lock again is allowed because Monitor locks are reentrant for the
            // thread that already holds the lock in NextId.
            lock (idQueueLock)
            {
                int nextIdInDatabase = 0;
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_NextObjectID"))
                {
                    provider.Add("@NumberOfIDsToReserve", (uint?)numberOfIdsToReserve);
                    nextIdInDatabase = provider.ExecuteInt32Scalar();
                }

                for (int i = nextIdInDatabase; i < nextIdInDatabase + numberOfIdsToReserve; i++)
                {
                    this.availableIds.Enqueue((uint)i);
                }
            }
        }
        #endregion
    }
}
