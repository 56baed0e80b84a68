namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This Interface is used to resolve roomtype
    /// </summary>
    public interface IRoomTypeCollectionResolver
    {
        /// <summary>
        /// Allows to Resolve RoomTypeCollection
        /// </summary>
        /// <returns>IRoomTypeCollection</returns>
        IRoomTypeCollection ResolveRoomTypeCollection();
    }
}
