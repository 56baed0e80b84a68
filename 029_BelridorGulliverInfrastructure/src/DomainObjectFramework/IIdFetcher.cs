/*
 * Two interfaces hand out object ids. The internal resolver returns the fetcher in use, and the
 * fetcher gives out ids from its range one at a time or in blocks, moves its cursor forward, saves
 * and resets. When the next id is 100, NextId(3) returns 100, the first id of the block 100, 101
 * and 102.
 */

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Because this interface is internal, only code in the same assembly can resolve a fetcher
    /// through it.
    /// </summary>
    internal interface IIdFetcherResolver
    {
        IIdFetcher ResolveIdFetcher();
    }

    /// <summary>
    /// This interface defines an API for an ID Fetcher used to distribute 
    /// id ranges to various aspects of Designer including server, client 
    /// standalone, client online, tools, project import, library import, etc.
    /// </summary>
    public interface IIdFetcher
    {
        /// <summary>
        /// Gets the next sequential id in the range.
        /// </summary>
        uint NextId();

        /// <summary>
        /// Gets the next 'n' id's in the range. The id returned is the first id of the set.
        /// </summary>
        uint NextId(int numberIdsToReturn);

        /// <summary>
        /// Moves the next object ID by the number specified
        /// </summary>
        void MoveNextObjectID(uint noOfUnitsToMove);

        /// <summary>
        /// If the id range needs to be re-issued (ie. in an auto-incrementing scenario
        /// ie: Tools), this method would be called by the id range provider.
        /// </summary>
        void Save();

        /// <summary>
        /// Resets the id fetcher.
        /// </summary>
        void Reset();
    }
}
