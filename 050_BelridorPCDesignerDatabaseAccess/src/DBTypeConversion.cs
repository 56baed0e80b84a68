/*
 * Maps unsigned business values onto the signed integer types the database stores, and back again.
 * A ushort widens to int, while uint and ulong are cast to an int or long of the same width, so
 * large values are stored as negatives and the read methods cast them back to the original
 * unsigned value. The read methods return null for a null field and otherwise rely on Convert, so
 * a field outside the unsigned range ends in an OverflowException.
 */
using System;

namespace Belridor.PCDesigner.DatabaseAccessServices
{
    /// <summary>
    /// Converts the business object type to Database type
    /// </summary>
    internal class DBTypeConversion
    {
        /// <summary>
        /// Prevents a default instance of the <see cref="DBTypeConversion"/> class from being created.
        /// </summary>
        private DBTypeConversion()
        {
        }

        /// <summary>
        /// Converts the uint16 to int32 database type.
        /// </summary>
        /// <param name="parameterValue">The uint16 value.</param>
        /// <returns>Database Type</returns>
        public static int? ConvertBusinessObjectDataTypeToDBDataType(ushort? parameterValue)
        {
            // Every ushort fits in int, so the implicit widening keeps the value, and a null input
            // stays null.
            return parameterValue;
        }

        /// <summary>
        /// Converts the uint32 to int32 database type.
        /// </summary>
        /// <param name="parameterValue">The uint32 value.</param>
        /// <returns>Database Type</returns>
        public static int? ConvertBusinessObjectDataTypeToDBDataType(uint? parameterValue)
        {
            // The cast keeps all 32 bits, so in an unchecked context a value above int.MaxValue
            // turns negative: 3000000000 becomes -1294967296, and GetUInt32FromDatabase turns it
            // back.
            return (int?)parameterValue;
        }

        /// <summary>
        /// Converts the ulong to long database type.
        /// </summary>
        /// <param name="parameterValue">The ulong value.</param>
        /// <returns>Database Type</returns>
        public static long? ConvertBusinessObjectDataTypeToDBDataType(ulong? parameterValue)
        {
            // This is the same bit-keeping cast as the uint overload: ulong.MaxValue is stored as
            // -1, and GetUInt64FromDatabase restores it.
            return (long?)parameterValue;
        }

        /// <summary>
        /// Gets the uint16 value from database.
        /// </summary>
        /// <param name="fieldValue">The database field value.</param>
        /// <returns>uint16 value</returns>
        /// <exception cref="System.OverflowException">The value is too large.</exception>
        public static ushort? GetUInt16FromDatabase(object fieldValue)
        {
            ushort? value = null;

            if (fieldValue != null)
            {
                // Rejects anything above 65535, such as 70000; a negative value passes here, but
                // Convert.ToUInt16 below throws OverflowException for it.
                if (Convert.ToInt32(fieldValue) > Convert.ToInt32(ushort.MaxValue))
                {
                    throw new OverflowException("Data cannot exceed " + fieldValue + ".");
                }

                value = Convert.ToUInt16(fieldValue);
            }

            return value;
        }

        /// <summary>
        /// Gets the uint32 value from database.
        /// </summary>
        /// <param name="fieldValue">The database field value.</param>
        /// <returns>uint32 value</returns>
        /// <exception cref="System.OverflowException">The value is too large.</exception>
        public static uint? GetUInt32FromDatabase(object fieldValue)
        {
            uint? value = null;

            if (fieldValue != null)
            {
                // An Int32 field is read as the bit pattern written by the uint overload, so -1
                // comes back as 4294967295; the type-code check makes the unboxing cast valid.
                if (Type.GetTypeCode(fieldValue.GetType()) == TypeCode.Int32)
                {
                    value = (uint)((int)fieldValue);
                }
                else
                {
                    // Other numeric types go through Convert, which throws OverflowException for a
                    // negative value or one above uint.MaxValue.
                    value = Convert.ToUInt32(fieldValue);
                }
            }

            return value;
        }

        /// <summary>
        /// Gets the uint64 value from database.
        /// </summary>
        /// <param name="fieldValue">The database field value.</param>
        /// <returns>uint64 value</returns>
        /// <exception cref="System.OverflowException">The value is too large.</exception>
        public static ulong? GetUInt64FromDatabase(object fieldValue)
        {
            ulong? value = null;

            if (fieldValue != null)
            {
                // Int64 fields reverse the ulong-to-long cast, so -1 becomes ulong.MaxValue; other
                // types use Convert and overflow when negative.
                if (Type.GetTypeCode(fieldValue.GetType()) == TypeCode.Int64)
                {
                    value = (ulong)((long)fieldValue);
                }
                else
                {
                    value = Convert.ToUInt64(fieldValue);
                }
            }

            return value;
        }
    }
}
