/*
 * Gives each resolver instance one RoomTypeCollectionImplementation, created with the resolver,
 * and returns that same instance on every call.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>RoomType collection resolver which resolves the IRoomTypeCollection to the single instance of this resolver. The user must hold their own single reference to this resolver.</summary>
    public class SingletonRoomTypeCollectionResolver : IRoomTypeCollectionResolver
    {
        public IRoomTypeCollection ResolveRoomTypeCollection()
        {
            // Each resolver instance has its own collection, so two resolvers yield two separate
            // collections.
            return this.roomTypeCollectionImplementation;
        }

        private readonly RoomTypeCollectionImplementation roomTypeCollectionImplementation = new RoomTypeCollectionImplementation();
    }
}
