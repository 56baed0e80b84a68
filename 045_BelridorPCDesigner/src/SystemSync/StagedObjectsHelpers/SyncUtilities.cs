/*
 * Static conversions that turn raw staged values (enum numbers, bytes, strings, unsigned processor
 * levels and Q87-format shorts) into domain-object types. Each one returns a value that fits the
 * target or throws PreValidationException. A string truncator and a helper that records a
 * recoverable property error with a leave-as-previous remedy sit alongside them.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.PCDesigner.SystemSync.StagedObjectsHelpers
{
    internal static class SyncUtilities
    {
        internal static IBelridorI18NReaderInstance StringManagerReader => BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Converts an enum value from its staged representation to its corresponding value in the domain objects (DO) enum.
        /// </summary>
        /// <typeparam name="T">The target domain object enum type.</typeparam>
        /// <typeparam name="U">The staged enum type.</typeparam>
        /// <param name="stagedEnumValue">The enum value to convert.</param>
        /// <returns>The converted domain object enum value.</returns>
        /// <exception cref="PreValidationException">Thrown when the value is not defined in the target enum.</exception>
        public static T ConvertStagedEnumToDOEnum<T, U>(U stagedEnumValue) where T : Enum where U : Enum
        {
            // Convert.ToUInt32 reads the enum's underlying number. An enum value that is negative
            // makes it throw OverflowException instead of PreValidationException.
            uint stagedEnumValueLocal = Convert.ToUInt32(stagedEnumValue);

            // Check the staged value in the input enum type exists on the static domain type
            T retVal = (T)Enum.ToObject(typeof(T), stagedEnumValueLocal);
            // Enum.ToObject accepts any number, so this check is what rejects values. With members
            // 0 to 3, a staged 7 yields an unnamed T and throws. Flag combinations that equal no
            // named member are rejected too.
            if (!Enum.IsDefined(typeof(T), retVal))
            {
                throw new PreValidationException($"value {stagedEnumValueLocal} is not defined on enum type {typeof(T).Name}");
            }

            return retVal;
        }

        public static T ConvertByteToDOEnum<T>(byte byteValue) where T : Enum
        {
            byte localByteValue = byteValue;
            T retVal = (T)Enum.ToObject(typeof(T), localByteValue);
            if (!Enum.IsDefined(typeof(T), retVal))
            {
                throw new PreValidationException($"value {localByteValue} is not defined on enum type {typeof(T).Name}");
            }

            return retVal;
        }
        public static T ConvertStringToDOEnum<T>(string stringValue)
            where T : struct, Enum
        {
            if (String.IsNullOrEmpty(stringValue))
            {
                throw new PreValidationException("String value is null or empty for enum type " + typeof(T).Name);
            }

            // Parsing ignores case and also accepts numeric text, so "2" succeeds only if 2 is a
            // named member. Comma-separated names parse to a combination, which IsDefined then
            // rejects unless it equals a named member.
            if (Enum.TryParse(stringValue, true, out T enumValue) && Enum.IsDefined(typeof(T), enumValue))
            {
                return enumValue;
            }

            throw new PreValidationException("String value '" + stringValue + "' is not a valid value for enum type " + typeof(T).Name);
        }

        /// <summary>
        /// Gets a processor level as a 32 bit unsigned integer level (that is used for internal calculations).
        /// It throws a PreValidationException in case the processorLevel is greater than 0xFEFF
        /// </summary>
        internal static uint GetProcessorLevelAsUnsignedIntegerLevel(uint processorLevel)
        {
            // Values above 0xFEFF are rejected before the narrowing cast, so the UInt16 conversion
            // below never drops high bits. The exception message is only the parameter name.
            if (processorLevel > 0xFEFF)
            {
                throw new PreValidationException(nameof(processorLevel));
            }

            return Utilities.GetProcessorLevelAs32BitUnsignedInteger((UInt16)processorLevel).Value;
        }

        /// <summary>
        /// The limit is inclusive, as in the sbyte and ushort variants: 255 returns 255 and 256
        /// throws.
        /// </summary>
        internal static byte GetByteValueFromProperty(uint processorLevel)
        {
            if (processorLevel <= Byte.MaxValue)
            {
                return (byte)processorLevel;
            }

            throw new PreValidationException(nameof(processorLevel));
        }

        /// <summary>
        /// Because the input is unsigned, only 0 to 127 pass. For example, 127 returns 127 while
        /// 128 throws, and a negative sbyte is never produced.
        /// </summary>
        internal static sbyte GetSByteValueFromProperty(uint processorLevel)
        {
            if (processorLevel <= sbyte.MaxValue)
            {
                return (sbyte)processorLevel;
            }

            throw new PreValidationException(nameof(processorLevel));       
        }

        internal static ushort GetShortValueFromProperty(uint processorLevel)
        {
            if (processorLevel <= ushort.MaxValue)
            {
                return (ushort)processorLevel;
            }

            throw new PreValidationException(nameof(processorLevel));
        }

        internal static void AddRecoverableErrorWithLeaveAsPreviousValueRemedy<O, T>(
            this SystemSyncCommon.IDiagnosticCollector diagnosticCollector,
            ObjectSyncCommon.SetPropertyError<O, T> error)
            where O : Gulliver.DomainObjects.ProjectDomainObjectBase
        {
            // The collector receives the error and a LeaveAsPreviousValue remedy built from that
            // same error, and runs the remedy as it records the error.
            diagnosticCollector.AddAndRunRemedyForRecoverableError(
                    error,
                    new ObjectSyncCommon.Recovery.LeaveAsPreviousValue<O, T>(error));
        }

        /// <summary>
        /// The value itself when it lies within the inclusive range, else the nearer bound.
        /// </summary>
        internal static T GetValueWithinRange<T>(T value, (T Min, T Max) range) where T : IComparable<T>
        {
            return value.CompareTo(range.Min) < 0 ? range.Min : value.CompareTo(range.Max) > 0 ? range.Max : value;
        }

        internal static string Truncate(string? input, int maxAllowedLength)
        {
            // Null input stays null, and strings within the limit are returned unchanged. For
            // example, "abcdef" with a limit of 4 gives "abcd".
            return input?.Length > maxAllowedLength ? input.Substring(0, maxAllowedLength) : input;
        }
        public static double? ConvertValueFromQ87FormatToDouble(short? number)
        {
            // A null input gives null. Otherwise the cast to ushort keeps the 16-bit pattern in an
            // unchecked context, so -1 reaches Utilities as 0xFFFF.
            return number is null ? null : Utilities.ConvertValueFromQ87FormatToDouble((ushort)number);
        }

        public static ushort ConvertToQ87Format(short number)
        {
            return Utilities.ConvertToQ87Format(number);
        }
    }

}
