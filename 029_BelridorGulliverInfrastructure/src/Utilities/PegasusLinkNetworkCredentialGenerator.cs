/*
 * Produces random network credentials for a Pegasus Link: a 2-byte PAN ID, an 8-byte extended PAN
 * ID and a 16-byte network master key. Each is filled with nonzero bytes from the platform's
 * cryptographic random generator. The PAN ID and the master key are drawn again while they equal
 * an excluded byte pattern. GenerateLinkDetails bundles the three values into one object, and a
 * process-wide switch records whether credentials should be generated at all.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// Utility class to help generate PAN ID and Link key that will be used by Pegasus Link to create a network.
    /// All the attributes are static.
    /// </summary>
    public static class PegasusLinkNetworkCredentialGenerator
    {
        /// <summary>
        /// The generate credential on link creation is kept as static to ensure that the visibility of this property 
        /// applies to all the instances of the running project in the same process. Default value is to always generate PAN ID and Link Key
        /// before sending it to the Pegasus Link.
        /// The user can always continue to use the hardcoded or Pegasus Link generated PAN ID and LINK Key by setting GenerateCredentialOnLinkCreation
        /// to false before creating a link. 
        /// </summary>
        public static bool GenerateCredentialOnLinkCreation
        {
            get
            {
                return generateCredentialOnLinkCreation;
            }
            set
            {
                generateCredentialOnLinkCreation = value;
            }
        }

        /// <summary>
        /// Returns an anonymous object with members panID (ushort), extendedPanId (8 bytes) and
        /// networlorneRenKey (16 bytes); these member names are what readers of the object look up,
        /// so renaming them changes its shape.
        /// </summary>
        public static dynamic GenerateLinkDetails()
        {
            // The two random bytes are combined in the machine's byte order, so on little-endian
            // Windows the bytes {0x34, 0x12} give 0x1234.
            ushort panId = BitConverter.ToUInt16(GenerateCryptographicallyRandomByteArrayForPanID(), 0);
            byte[] extendedPanId = GenerateCryptographicallyRandomByteArrayForExtendedPanId();
            /* To avoid the Pegasus Link returning the existing link, where the Network Master Key used is same as the incrementing Sequence * 
             * Pegasus link returns existing link, if it has a link with the same Network Master Key exists and the incrementing sequence * 
             * And the extended panId is not the same.
             * To avoid the above mentioned unwanted behavior of pegasus link, we are ensuring that the Master Key generated is not the Incrementing sequence * 
             * Which is 00 11 22 33 44 55 66 77 88 99 aa bb cc dd ee ff.
             */
            byte[] networlorneRenKey = GenerateCryptographicallyRandomByteArrayForNetworlorneRenKey();
            return new { panID = panId, extendedPanId, networlorneRenKey };
        }

        private static byte[] GenerateCryptographicallyRandomByteArrayForPanID()
        {
            bool allZero = false;
            byte[] panId = new byte[panIdByteSize];

            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                // The flag becomes true once the bytes differ from the reserved pattern, so the
                // loop repeats only while a draw equals it; with nonzero bytes, about one draw in
                // 65,025 (255 × 255) does.
                while (allZero == false)
                {
                    generator.GetNonZeroBytes(panId);
                    allZero = panId.SequenceEqual(fullPanIdByteArray) == false;
                }
            }

            return panId;
        }

        private static byte[] GenerateCryptographicallyRandomByteArrayForNetworlorneRenKey()
        {
            bool sameAsIncrementingBytes = false;
            byte[] networlorneRenKey = new byte[networlorneRenKeyByteSize];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                // This works like the PAN ID loop: the flag turns true once the key differs from
                // the incrementing sequence, and that ends the loop.
                while (sameAsIncrementingBytes == false)
                {
                    generator.GetNonZeroBytes(networlorneRenKey);
                    sameAsIncrementingBytes = networlorneRenKey.SequenceEqual(incrementalNetworlorneRenKeyByteArray) == false;
                }
            }

            return networlorneRenKey;
        }

        private static byte[] GenerateCryptographicallyRandomByteArrayForExtendedPanId()
        {
            var array = new byte[extendedPanIdByteSize];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                // The extended PAN ID has no excluded pattern, so a single draw of eight nonzero
                // bytes is used.
                generator.GetNonZeroBytes(array);
            }

            return array;
        }

        private static readonly int panIdByteSize = 2;
        private static readonly int extendedPanIdByteSize = 8;
        private static readonly int networlorneRenKeyByteSize = 16;
        private static readonly byte[] incrementalNetworlorneRenKeyByteArray = new byte[] { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF };

        /// <summary> The full PAN ID byte array is also a reserved value. Therefore it cannot be used as a PAN ID </summary>
        private static readonly byte[] fullPanIdByteArray = new byte[] { 0xFF, 0xFF };

        private static bool generateCredentialOnLinkCreation = true;
    }
}
