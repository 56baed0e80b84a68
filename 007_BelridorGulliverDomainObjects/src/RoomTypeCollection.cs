/*
 * Returns the room type collection from a replaceable static resolver, which defaults to a
 * SingletonRoomTypeCollectionResolver.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary> This class is a static reference to a resolver interface. This resolver interface can then be used to get actual roomtype collection.</summary>
    public static class RoomTypeCollection
    {
        public static IRoomTypeCollection GetCollection()
        {
            return RoomTypeCollectionResolver.ResolveRoomTypeCollection();
        }

        /// <summary>
        /// Nothing is cached here, so replacing the resolver changes what every later GetCollection
        /// call returns.
        /// </summary>
        public static IRoomTypeCollectionResolver RoomTypeCollectionResolver { get; set; } = new SingletonRoomTypeCollectionResolver();
    }
}
