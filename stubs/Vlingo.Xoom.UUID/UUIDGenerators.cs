/*
 * Stand-in for the Vlingo.Xoom.UUID package, which is not served here. It holds only what 007's
 * V4UUIDGenerator and V5UUIDGenerator call: random (version 4) UUIDs, name-based SHA-1 (version 5)
 * UUIDs of a namespace UUID and a name as RFC 4122 section 4.3 describes them (computed by the
 * served UUIDNext package), and the UUID's bytes in RFC 4122 (network) order.
 */
using System;
using UUIDNext;

namespace Vlingo.Xoom.UUID
{
    /// <summary>The hash a name-based generator uses.</summary>
    public enum HashType
    {
        SHA1,
    }

    /// <summary>Makes random (version 4) UUIDs.</summary>
    public class RandomBasedGenerator
    {
        public Guid GenerateGuid()
        {
            return Uuid.NewRandom();
        }
    }

    /// <summary>Makes name-based UUIDs: the same namespace and name always give the same UUID.</summary>
    public class NameBasedGenerator
    {
        private readonly HashType hashType;

        public NameBasedGenerator(HashType hashType)
        {
            this.hashType = hashType;
        }

        public Guid GenerateGuid(Guid namespaceId, string name)
        {
            switch (hashType)
            {
                case HashType.SHA1:
                    // version 5: SHA-1 over the namespace's bytes in network order and the name in UTF-8
                    return Uuid.NewNameBased(namespaceId, name);
                default:
                    throw new NotSupportedException(hashType.ToString());
            }
        }
    }

    public static class GuidExtensions
    {
        /// <summary>The UUID's 16 bytes in the order its text form shows them (RFC 4122 network order).</summary>
        public static byte[] ToActuallyOrderedBytes(this Guid guid)
        {
            return guid.ToByteArray(bigEndian: true);
        }
    }
}
