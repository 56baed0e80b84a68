/*
 * Converts values read from the database into nullable unsigned integers, and converts nullable
 * unsigned values back into the signed types written to the database. Null maps to null in both
 * directions. The 32-bit and 64-bit pairs reinterpret bits between signed and unsigned, so in an
 * unchecked context a value round-trips through a signed column unchanged.
 */
using System;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// Holds only static members, and the private constructor keeps it from being instantiated.
    /// </summary>
    internal class DBTypeConversion
    {
        /// <summary>
        /// Default private constructor so this class can only be used as a
        /// static object
        /// </summary>
        private DBTypeConversion()
        {
        }

        /// <summary>
        /// Converts the databaes UInt16 value into the 
        /// service type associated with the UInt16/System.Uint16 Type
        /// </summary>
        /// <param name="fieldValue">Value to convert from the database to a Servie Value</param>
        /// <returns>Service Type</returns>
        static public ushort? GetUInt16FromDatabase(object fieldValue)
        {
            ushort? returnValue = null;

            if (fieldValue != null)
            {
                // The comparison is made as Int32, so a value above 65535 raises the localized
                // maximum exception rather than an OverflowException. A negative value passes this
                // test, and Convert.ToUInt16 then throws OverflowException.
                if (Convert.ToInt32(fieldValue) > Convert.ToInt32(ushort.MaxValue))
                {
                    throw new BelridorException(
                        I18NStringKey.ExceptionMessageValueExceedsAllowedMaximum,
                        ApplicationLayer.BusinessTransaction, 
                        ExceptionSeverity.Error, 
                        new[] { ushort.MaxValue.ToString(CultureInfo.InvariantCulture) });
                }
                returnValue = Convert.ToUInt16(fieldValue);
            }

            return returnValue;
        }

        /// <summary>
        /// Converts the databaes UInt32 value into the 
        /// service type associated with the UInt32/System.Uint32 Type
        /// </summary>
        /// <param name="fieldValue">Value to convert from the database to a Servie Value</param>
        /// <returns>Service Type</returns>
        static public uint? GetUInt32FromDatabase(object fieldValue)
        {
            uint? returnValue = null;

            if (fieldValue != null)
            {
                // An Int32 is reinterpreted bit for bit in an unchecked context, so -1 becomes
                // 4294967295, undoing the uint overload below. Other types go through
                // Convert.ToUInt32, which throws OverflowException for negative values.
                if (Type.GetTypeCode(fieldValue.GetType()) == TypeCode.Int32)
                {
                    returnValue = (uint)(int)fieldValue;
                }
                else
                {
                    returnValue = Convert.ToUInt32(fieldValue);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Converts the databaes UInt64 value into the 
        /// service type associated with the UInt64/System.Uint64 Type
        /// </summary>
        /// <param name="fieldValue">Value to convert from the database to a Servie Value</param>
        /// <returns>Service Type</returns>
        static public ulong? GetUInt64FromDatabase(object fieldValue)
        {
            ulong? returnValue = null;

            if (fieldValue != null)
            {
                // Same as the 32-bit case, for Int64: -1 becomes 18446744073709551615. Other types
                // go through Convert.ToUInt64.
                if (Type.GetTypeCode(fieldValue.GetType()) == TypeCode.Int64)
                {
                    returnValue = (ulong)(long)fieldValue;
                }
                else
                {
                    returnValue = Convert.ToUInt64(fieldValue);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Converts the UInt16/System.UInt16 into typical application
        /// type for the type UInt16/System.UInt16 Type
        /// </summary>
        /// <param name="parameterValue">Value to convert from type UInt16/System.UInt16</param>
        /// <returns>Application type</returns>
        static public int? ConvertBusinessObjectDataTypeToDBDataType(ushort? parameterValue)
        {
            // Every ushort fits in an int, so this conversion never changes a value.
            return (parameterValue == null) ? null : (int?) parameterValue;
        }

        /// <summary>
        /// Converts the UInt32/System.UInt32 into typical application
        /// type for the type UInt32/System.UInt32 Type
        /// </summary>
        /// <param name="parameterValue">Value to convert from type UInt32/System.UInt32</param>
        /// <returns>Application type</returns>
        static public int? ConvertBusinessObjectDataTypeToDBDataType(uint? parameterValue)
        {
            // In an unchecked context 4294967295 becomes -1, and GetUInt32FromDatabase turns that
            // back into 4294967295.
            return (parameterValue == null) ? null : (int?)parameterValue;
        }

        /// <summary>
        /// Converts the UInt64/System.UInt64 into typical application
        /// type for the type UInt64/System.UInt64 Type
        /// </summary>
        /// <param name="parameterValue">Value to convert from type UInt64/System.UInt64</param>  
        /// <returns>Application type</returns>
        static public long? ConvertBusinessObjectDataTypeToDBDataType(ulong? parameterValue)
        {
            // The same bit reinterpretation for 64 bits: values above long.MaxValue come out
            // negative.
            return (parameterValue == null) ? null : (long?)parameterValue;
        }
    }
}
