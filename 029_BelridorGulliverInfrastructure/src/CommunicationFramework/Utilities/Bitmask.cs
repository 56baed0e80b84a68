/*
 * Holds a set of system IDs from 0 to 127 as 128 bits in 16 bytes, with a running count of set
 * bits kept in step with the bytes. The bit for an ID is found by ComputeIndex, which puts lower
 * IDs in the high-order bits of each byte, and the static conversion methods use the same layout,
 * so a mask from ConvertIdListToBitmask reads back through ConvertBitmaskToIdList or SetFrom. Set,
 * Unset, Clear and SetFrom return the same instance so calls can be chained.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities
{
    [BelridorLogging]
    public class Bitmask
    {
        /// <summary>
        /// set up variables for the mask
        /// note we're hardcoding it to 16 bytes currently
        /// </summary>
        byte[] mask;
        /// <summary>
        /// Always equals the number of one bits in the mask; Set and Unset change it only when the
        /// bit actually flips, and SetFrom recounts it.
        /// </summary>
        int count;

        ///<summary>16</summary> 
        const int numBytes = 16;

        private static ILogger<Bitmask> Log => BelridorLogging<Bitmask>.Log;

        ///<summary>Creates a new instance of the Bitmask class
        ///
        ///<para>Modifies:
        ///<list type="bullet">
        ///      <item><term>Byte Mask Array - setup to numBytes size</term></item>
        ///</list>
        ///</para>
        ///</summary>
        public Bitmask()
        {
            // 16 bytes give 128 bits, so valid IDs run from 0 to 127.
            mask = new byte[numBytes];
        }

        public Bitmask(byte[] bytes)
        {
            mask = new byte[numBytes];
            // Throws if bytes is null or not exactly 16 long.
            SetFrom(bytes);
        }

        public Bitmask(IList<byte> bytes)
        {
            mask = new byte[numBytes];
            SetFrom(bytes);
        }

        ///<summary>
        ///Gets a count of the currently set bits
        ///</summary>
        ///<value>int - Returns number of bits set</value>
        ///<returns> Integer of total bits set</returns>
        public int Count { get { return count; } }

        ///<summary>
        ///Clears the mask back to the initial state
        ///<para>Modifies:
        ///<list type="bullet">
        ///<item><term>count - reset to 0</term></item>
        ///<item><term>mask - all bytes set to 0</term></item>
        ///</list>
        ///</para>
        ///</summary>
        ///<returns> Bitmask</returns>
        public Bitmask Clear()
        {
            for (int i = 0; i < numBytes; i++)
            {
                mask[i] = 0;
            }
            count = 0;
            return this;
        }

        ///<summary>Returns a byte array of the mask</summary>
        ///<returns>
        ///<para>A byte array of the bitmask mapping</para>
        ///</returns>
        public byte[] GetMask()
        {
            // Returns a copy, so changes by the caller do not touch the mask or throw count out of
            // step.
            return (byte[])mask.Clone();
        }

        ///<summary>Returns a list of bytes (System Ids) from the mask</summary>
        ///<returns>
        ///<para>A List of System Ids from the byte representation of the bitmask</para>
        ///</returns>
        public IList<byte> GetMaskAsList()
        {
            // IDs come out in ascending order, since bytes are scanned from the first and each
            // byte's bits from high to low ID.
            return ConvertBitmaskToIdList(mask);
        }

        ///<summary>
        ///Sets the bit value to 1
        ///<para>Expects:
        ///<list type="bullet">
        ///<item><term>0 &lt;= value &lt;= 127 - returned from Subscription.GetSubscriberId() or SubscriberIdValue.SubscriberId</term></item>
        ///</list>
        ///</para>
        ///<para>Modifies:
        ///<list type="bullet">
        ///<item><term>count - number of bits set in the mask</term></item>
        ///<item><term>mask - sets the bit value to 1</term></item>
        ///</list>
        ///</para>
        ///</summary>
        ///<param name="value"> byte - value to set in the mask (0-127)</param>
        ///<returns> Bitmask</returns>
        ///<exception>ArgumentOutOfRangeException</exception>
        public Bitmask Set(byte value)
        {
            // mask.Length * 8 is 128, so 128 and above throw ArgumentOutOfRangeException.
            if (value >= (mask.Length * 8))
            {
                throw new ArgumentOutOfRangeException("value");
            }
            int byteIndex = 0;
            byte bit = 0;
            ComputeIndex(value, ref byteIndex, ref bit);
            // Setting a bit that is already set leaves count unchanged, so duplicate IDs are
            // counted once.
            if ((mask[byteIndex] & bit) == 0)
            {
                mask[byteIndex] |= bit;
                count++;
            }
            return this;
        }

        ///<summary>
        ///Sets the bit value to 0
        ///<para>Expects:
        ///<list type="bullet">
        ///<item><term>0 &lt;= value &lt;= 127 - returned from Subscription.GetSubscriberId() or SubscriberIdValue.SubscriberId</term></item>
        ///</list>
        ///</para>
        ///<para>Modifies:
        ///<list type="bullet">
        ///<item><term>count - number of bits set in the mask</term></item>
        ///<item><term>mask - sets the bit value to 0</term></item>
        ///</list>
        ///</para>
        ///</summary>
        ///<param name="value"> byte - value to set in the mask (0-127)</param>
        ///<returns> Bitmask</returns>
        ///<exception>ArgumentOutOfRangeException</exception>
        public Bitmask Unset(byte value)
        {
            if (value >= (mask.Length * 8))
            {
                throw new ArgumentOutOfRangeException("value");
            }
            int byteIndex = 0;
            byte bit = 0;
            ComputeIndex(value, ref byteIndex, ref bit);
            if ((mask[byteIndex] & bit) != 0)
            {
                // Clears only the target bit by masking with its complement; unsetting an ID that
                // is not set changes nothing.
                mask[byteIndex] &= (byte)~bit;
                count--;
            }
            return this;
        }

        ///<summary>
        ///Sets the bitmask to the value of an array of bytes
        ///<para>Expects:
        ///<list type="bullet">
        ///<item><term>bytes.Length == numBytes - the number of bytes initialized in the construtor, currently 16</term></item>
        ///</list>
        ///</para>
        ///<para>Modifies:
        ///<list type="bullet">
        ///<item><term>mask - copies the values pass into the array to the Mask array</term></item>
        ///<item><term>count - number of bits recounted from the mask</term></item>
        ///</list>
        ///</para>
        ///</summary>
        ///<param name="bytes"> byte[] - value to retrieve the bitmask from</param>
        ///<returns> Bitmask</returns>
        ///<exception>BelridorInvalidArgumentException</exception>
        public Bitmask SetFrom(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Arg_NullParam, "bytes");
            }

            // The array must hold exactly 16 bytes; a shorter or longer one is rejected before the
            // mask is touched.
            if (bytes.Length != numBytes)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.BitMask_Invalid_Input);
            }

            // Each byte is copied and its eight bits are tested one by one, from value 1 up to
            // 128, adding to count for each one bit.
            count = 0;
            for (int i = 0; i < numBytes; i++)
            {
                mask[i] = bytes[i];
                byte bit = 1;
                for (int j = 0; j < 8; j++)
                {
                    if ((mask[i] & bit) != 0)
                    {
                        count++;
                    }
                    bit = (byte)(bit << 1);
                }
            }
            return this;
        }

        ///<summary>
        ///Sets the bitmask to the value of an array of bytes
        ///<para>Expects:
        ///<list type="bullet">
        ///<item><term>ids != null - list of System Ids to that you wish the Bitmask to represent</term></item>
        ///</list>
        ///</para>
        ///<para>Modifies:
        ///<list type="bullet">
        ///<item><term>mask - copies the values pass into the array to the Mask array</term></item>
        ///<item><term>count - number of bits recounted from the mask</term></item>
        ///</list>
        ///</para>
        ///</summary>
        ///<param name="ids"> IList&lt;byte&gt; - System Ids to set in the bitmask</param>
        ///<returns> Bitmask</returns>
        ///<exception>ArgumentOutOfRangeException</exception>
        public Bitmask SetFrom(IList<byte> ids)
        {
            // The mask is cleared first, so a null or empty list leaves an empty mask rather than
            // the previous contents.
            Clear();

            if (ids == null || ids.Count == 0)
            {
                return this;
            }

            foreach (byte value in ids)
            {
                // An ID of 128 or more throws partway through, leaving the IDs set before it in
                // the mask.
                Set(value);
            }

            return this;
        }

        /// <summary>
        /// Converts a Belridor List of System Ids to corresponding bitmask representation
        /// </summary>
        /// <param name="ids">List of byte representing a System id</param>
        /// <returns>bitmask representing system Ids</returns>
        public static byte[] ConvertIdListToBitmask(IList<byte> ids)
        {
            // Builds a fresh 16-byte mask without a Bitmask instance or count; duplicate IDs just
            // set the same bit again.
            byte[] mask = new byte[numBytes];

            for(int index = 0; index < ids.Count; index++)
            {
                var value = ids[index];

                // IDs of 128 or more throw ArgumentOutOfRangeException and no mask is returned.
                if (value >= (mask.Length * 8))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                int byteIndex = 0;
                byte bit = 0;
                ComputeIndex(value, ref byteIndex, ref bit);
                if ((mask[byteIndex] & bit) == 0)
                {
                    mask[byteIndex] |= bit;
                }
            }
            return mask;
        }

        /// <summary>
        /// Converts a Belridor Mask to a List of one byte SystemIDs
        /// </summary>
        /// <param name="mask">byte[] :a belridor mask to represent system ids in bytes</param>
        /// <returns>List of system ids in byte</returns>
        public static IList<byte> ConvertBitmaskToIdList(byte[] mask)
        {
            // Works on any length of mask, not only 16 bytes.
            var systemIds = new List<byte>();

            for(int i=0; i < mask.Length; i++)
            {
                byte bit = 1;
                for (int j = 0; j < 8; j++)
                {
                    if ((mask[i] & bit) != 0)
                    {
                        // Bit j holds value 1 << j, which ComputeIndex gives to ID offset 7 - j;
                        // for example byte 1 with bit value 0x20 (j = 5) gives ID 8 + 2 = 10.
                        systemIds.Add((byte)(i*8+(7-j)));
                    }
                    bit = (byte)(bit << 1);
                }
            }

            return systemIds;
        }

        /// <summary>
        /// Splits an ID into a byte index and a single-bit mask with the lowest ID of each byte in
        /// the highest bit; for example 10 gives byte 10 / 8 = 1 and bit 1 &lt;&lt; (7 - 2) = 0x20,
        /// and 0 gives byte 0 and bit 0x80.
        /// </summary>
        private static void ComputeIndex(byte value, ref int byteIndex, ref byte bit)
        {
            byteIndex = value / 8;
            bit = (byte)(1 << 7 - (value % 8));
        }

    }
}
