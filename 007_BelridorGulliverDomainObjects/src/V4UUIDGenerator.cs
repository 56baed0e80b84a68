/*
 * Produces random version 4 UUIDs as byte arrays from one RandomBasedGenerator, created once in
 * the static constructor and shared across calls.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Vlingo.Xoom.UUID;

    /// <summary>
    /// This class generates the v4 UUID which is a random key
    /// </summary>
    public static class V4UUIDGenerator
    {
        /// <summary>
        ///Random based generator instance
        /// </summary>
        private static RandomBasedGenerator RandomBasedGeneratorInstance;

        /// <summary>
        /// Initializes static members of the <see cref="V4UUIDGenerator"/> class.
        /// </summary>
        static V4UUIDGenerator()
        {
            RandomBasedGeneratorInstance = new RandomBasedGenerator();
        }

        /// <summary>
        /// Generates GUID as byte array
        /// </summary>
        /// <returns>GUID in byte array</returns>
        public static byte[] GenerateGuidInByteArray()
        {
            // The Guid is converted with the library's GuidExtensions.ToActuallyOrderedBytes
            // rather than Guid.ToByteArray.
            return GuidExtensions.ToActuallyOrderedBytes(RandomBasedGeneratorInstance.GenerateGuid());
        }
    }
}
