/*
 * Adds a test on the communique type enum that picks out five plain request kinds.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    /// <summary>
    /// Extension methods for the <see cref="TypeOfCommunique"/> enum.
    /// </summary>
    public static class TypeOfCommuniqueExtensions
    {
        /// <summary>
        /// Checks whether the given TypeOfCommunique is a general request (e.g. not a sub request)
        /// </summary>
        /// <param name="typeOfCommunique">The type of communique being checked.</param>
        /// <returns>True if it is a general request, otherwise false.</returns>
        public static bool IsRequest(this TypeOfCommunique typeOfCommunique)
        {
            // Only create, delete, metadata, read and update requests count. Subscribe and
            // unsubscribe requests, all responses and every other value return false.
            switch (typeOfCommunique)
            {
                case TypeOfCommunique.CreateRequest:
                case TypeOfCommunique.DeleteRequest:
                case TypeOfCommunique.MetaDataRequest:
                case TypeOfCommunique.ReadRequest:
                case TypeOfCommunique.UpdateRequest:
                    return true;
                default:
                    return false;
            }
        }
    }
}
