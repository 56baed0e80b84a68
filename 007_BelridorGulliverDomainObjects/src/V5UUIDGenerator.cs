/*
 * Produces name-based version 5 UUIDs as byte arrays. One shared SHA-1 NameBasedGenerator hashes a
 * namespace Guid together with an ObjectID string, so the same pair always yields the same bytes.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using Vlingo.Xoom.UUID;

    /// <summary>
    /// This class generates the V5 UUID which is a random key but by using a namespace and a unique name input
    /// </summary>
    public static class V5UUIDGenerator
    {
        /// <summary>
        /// name based generator instance
        /// </summary>
        private static NameBasedGenerator NameBasedGeneratorInstance;

        /// <summary>
        /// Initializes static members of the <see cref="V5UUIDGenerator"/> class.
        /// </summary>
        static V5UUIDGenerator()
        {
            NameBasedGeneratorInstance = new NameBasedGenerator(HashType.SHA1);
        }

        /// <summary>
        /// Generates GUID as byte array
        /// </summary>
        /// <param name="guid">guid to be taken as namespace </param>
        /// <param name="ObjectID">ObjectID to be taken as Name</param>
        /// <returns>GUID in byte array</returns>
        public static byte[] GenerateGuidInByteArray(Guid guid, string ObjectID)
        {
            // Converted with the library's GuidExtensions.ToActuallyOrderedBytes, the same
            // conversion V4UUIDGenerator uses, so both generators return their bytes in one
            // layout.
            return GuidExtensions.ToActuallyOrderedBytes(NameBasedGeneratorInstance.GenerateGuid(guid, ObjectID));
        }
    }
}
