/*
 * Hands out object ids that are reserved from the project database in blocks. Each derived
 * singleton supplies the stored procedure through GetDBProvider. NextId serves ids from a local
 * queue and reserves more only when the queue is empty. PreCreateIds tops the queue up ahead of a
 * bulk operation, and ResetApplication empties it. The queue and block size are per singleton and
 * are shared by every caller.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System.Collections.Generic;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;

    /// <summary>
    /// Base class for IdFetchers.  Don't instantiate this directly, as it doesn't know what sproc to use to reserve new range of Ids.
    /// </summary>
    internal abstract class IdFetcherBase<T> : Singleton<T> where T : IdFetcherBase<T>
    {
        #region Fields

        /// <summary>
        /// The reserve size for Id block
        /// </summary>
        protected int idBlockReserveSize = 1;

        /// <summary>
        /// The available ids
        /// </summary>
        protected Queue<uint> availableIds = new Queue<uint>();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Prevents a default instance of the <see cref="IdFetcherBase{T}"/> class from being created. 
        /// </summary>
        protected IdFetcherBase()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Gets the db provider.
        /// </summary>
        /// <returns>Database provider.</returns>
        protected abstract IDBProvider GetDBProvider();

        /// <summary>
        /// Tops the queue up to at least the requested count: with 3 ids queued and 10 requested,
        /// RequestIds(7) is called. A count at or below the queue length, including zero or a
        /// negative count, reserves nothing.
        /// </summary>
        public void PreCreateIds(int numberOfIdsToCreate)
        {
            if (numberOfIdsToCreate > this.availableIds.Count)
            {
                this.RequestIds(numberOfIdsToCreate - this.availableIds.Count);
            }
        }

        /// <summary>
        /// Returns the next valid id
        /// </summary>
        /// <returns></returns>
        public uint NextId()
        {
            // An empty queue triggers a reservation of idBlockReserveSize ids, which is 1 unless a
            // derived class changes it.
            if (this.availableIds.Count == 0)
            {
                this.RequestIds(this.idBlockReserveSize);
            }

            return this.availableIds.Dequeue();
        }

        /// <summary>
        /// Resets the application.
        /// </summary>
        internal void ResetApplication()
        {
            // Queued ids are dropped without telling the database, so later calls reserve a fresh
            // block.
            this.availableIds.Clear();
        }

        /// <summary>
        /// Gets a new block of ids and stores them in available ids
        /// </summary>
        /// <param name="numberOfIdsToReserve">The number of ids to reserve.</param>
        protected virtual void RequestIds(int numberOfIdsToReserve)
        {
            // The scalar is taken as the first id of a consecutive block: a result of 500 for 3
            // ids queues 500, 501 and 502.
            int requestResult = 0;
            using (IDBProvider dbProvider = this.GetDBProvider())
            {
                dbProvider.Add("@NumberOfIDsToReserve", (uint)numberOfIdsToReserve);
                requestResult = dbProvider.ExecuteInt32Scalar();
            }

            for (int effectiveId = requestResult; effectiveId < (requestResult + numberOfIdsToReserve); effectiveId++)
            {
                this.availableIds.Enqueue((uint)effectiveId);
            }
        }

        #endregion Methods
    }
}
