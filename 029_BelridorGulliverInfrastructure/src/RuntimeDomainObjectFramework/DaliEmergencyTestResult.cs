/*
 * Holds the outcome of the latest function test and duration test of an emergency light, and
 * converts it to and from a fixed 10-byte record. Each test has an optional timestamp and a
 * flag-set result. The record holds month, day and a two-byte year for the function test, the same
 * four bytes for the duration test, then one result byte per test. A missing test is written as
 * 0xFF date bytes and a zero result byte, and reads back as a null timestamp with result Unknown.
 * Every query ignores a test's result bits while its timestamp is null, so the timestamp marks
 * that the test has run.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public class DaliEmergencyTestResult
    {
        /// <summary>
        /// Stores the values as given, with no check that ties a result to its timestamp.
        /// </summary>
        public DaliEmergencyTestResult(DateTime? functionTestTimeStamp, DateTime? durationTestTimeStamp, DaliEmergencyTestResultType testResultFunction, DaliEmergencyTestResultType testResultDuration)
        {
            FunctionTestTimeStamp = functionTestTimeStamp;
            DurationTestTimeStamp = durationTestTimeStamp;
            FunctionTestResult = testResultFunction;
            DurationTestResult = testResultDuration;
        }

        /// <summary>
        /// The setters are public, so values can change after construction, and Equals compares
        /// whatever is current at the time of the call.
        /// </summary>
        public DateTime? DurationTestTimeStamp { get; set; }
        public DaliEmergencyTestResultType DurationTestResult { get; set; }
        public DateTime? FunctionTestTimeStamp { get; set; }
        public DaliEmergencyTestResultType FunctionTestResult { get; set; }

        /// <summary>
        /// Null means no function test is recorded. Otherwise the value is true exactly when the
        /// FunctionTestFailed bit is set, whatever other failure bits are present.
        /// </summary>
        public bool? IsLastFunctionTestFailed
        {
            get
            {
                if (FunctionTestTimeStamp.HasValue)
                    return (FunctionTestResult & DaliEmergencyTestResultType.FunctionTestFailed) == DaliEmergencyTestResultType.FunctionTestFailed;
                return null;
            }
        }

        /// <summary>
        /// Null when no duration test is recorded. Otherwise the value is true exactly when the
        /// DurationTestFailed bit is set in the duration result.
        /// </summary>
        public bool? IsLastDurationTestFailed
        {
            get
            {
                if (DurationTestTimeStamp.HasValue)
                    return (DurationTestResult & DaliEmergencyTestResultType.DurationTestFailed) == DaliEmergencyTestResultType.DurationTestFailed;
                return null;
            }
        }

        /// <summary>
        /// Merges the four hardware failure bits (circuit, battery duration, battery, lamp) from
        /// both tests into one list with no duplicates, function-test bits first. Example: a
        /// function result with BatteryFailure and a duration result with BatteryFailure and
        /// CircuitFailure gives [BatteryFailure, CircuitFailure]. The FunctionTestFailed and
        /// DurationTestFailed bits are never added, and the list is empty when neither test has a
        /// timestamp.
        /// </summary>
        public List<DaliEmergencyTestResultType> GetListOfFailureReasons()
        {
            List<DaliEmergencyTestResultType> list = new List<DaliEmergencyTestResultType>();
            if (FunctionTestTimeStamp.HasValue)
            {
                if ((FunctionTestResult & DaliEmergencyTestResultType.CircuitFailure) == DaliEmergencyTestResultType.CircuitFailure)
                    list.Add(DaliEmergencyTestResultType.CircuitFailure);
                if ((FunctionTestResult & DaliEmergencyTestResultType.BatteryDurationFailure) == DaliEmergencyTestResultType.BatteryDurationFailure)
                    list.Add(DaliEmergencyTestResultType.BatteryDurationFailure);
                if ((FunctionTestResult & DaliEmergencyTestResultType.BatteryFailure) == DaliEmergencyTestResultType.BatteryFailure)
                    list.Add(DaliEmergencyTestResultType.BatteryFailure);
                if ((FunctionTestResult & DaliEmergencyTestResultType.EmergencyLampFailure) == DaliEmergencyTestResultType.EmergencyLampFailure)
                    list.Add(DaliEmergencyTestResultType.EmergencyLampFailure);
            }
            // Each Contains check stops a reason already taken from the function test from being
            // added a second time.
            if (DurationTestTimeStamp.HasValue)
            {
                if (!list.Contains(DaliEmergencyTestResultType.CircuitFailure) && (DurationTestResult & DaliEmergencyTestResultType.CircuitFailure) == DaliEmergencyTestResultType.CircuitFailure)
                    list.Add(DaliEmergencyTestResultType.CircuitFailure);
                if (!list.Contains(DaliEmergencyTestResultType.BatteryDurationFailure) && (DurationTestResult & DaliEmergencyTestResultType.BatteryDurationFailure) == DaliEmergencyTestResultType.BatteryDurationFailure)
                    list.Add(DaliEmergencyTestResultType.BatteryDurationFailure);
                if (!list.Contains(DaliEmergencyTestResultType.BatteryFailure) && (DurationTestResult & DaliEmergencyTestResultType.BatteryFailure) == DaliEmergencyTestResultType.BatteryFailure)
                    list.Add(DaliEmergencyTestResultType.BatteryFailure);
                if (!list.Contains(DaliEmergencyTestResultType.EmergencyLampFailure) && (DurationTestResult & DaliEmergencyTestResultType.EmergencyLampFailure) == DaliEmergencyTestResultType.EmergencyLampFailure)
                    list.Add(DaliEmergencyTestResultType.EmergencyLampFailure);
            }
            return list;
        }

        /// <summary>
        /// Reduces the function-test result to one reason by fixed priority: circuit, then lamp,
        /// then battery, then the generic FunctionTestFailed bit. Example: CircuitFailure set
        /// together with BatteryFailure yields CircuitFailure. Returns Unknown when there is no
        /// timestamp or when none of the checked bits is set.
        /// </summary>
        public DaliEmergencyTestResultType GetFunctionTestFailureReasons()
        {
            DaliEmergencyTestResultType result = DaliEmergencyTestResultType.Unknown;
            if (FunctionTestTimeStamp.HasValue)
            {
                if ((FunctionTestResult & DaliEmergencyTestResultType.CircuitFailure) == DaliEmergencyTestResultType.CircuitFailure)
                {
                    result = DaliEmergencyTestResultType.CircuitFailure;
                }
                else if ((FunctionTestResult & DaliEmergencyTestResultType.EmergencyLampFailure) == DaliEmergencyTestResultType.EmergencyLampFailure)
                {
                    result = DaliEmergencyTestResultType.EmergencyLampFailure;
                }
                else if ((FunctionTestResult & DaliEmergencyTestResultType.BatteryFailure) == DaliEmergencyTestResultType.BatteryFailure)
                {
                    result = DaliEmergencyTestResultType.BatteryFailure;
                }
                else if ((FunctionTestResult & DaliEmergencyTestResultType.FunctionTestFailed) == DaliEmergencyTestResultType.FunctionTestFailed)
                {
                    result = DaliEmergencyTestResultType.FunctionTestFailed;
                }
                else if ((FunctionTestResult & DaliEmergencyTestResultType.DurationTestFailed) == DaliEmergencyTestResultType.DurationTestFailed
                    || (FunctionTestResult & DaliEmergencyTestResultType.BatteryDurationFailure) == DaliEmergencyTestResultType.BatteryDurationFailure)
                {
                    // Reached only when no function-specific bit matched, so a result carrying
                    // only DurationTestFailed or BatteryDurationFailure is reported as
                    // BatteryFailure.
                    result = DaliEmergencyTestResultType.BatteryFailure;
                }
            }
            return result;
        }

        /// <summary>
        /// Works like the function-test version but for the duration test: circuit, then lamp, then
        /// battery duration, then DurationTestFailed. Example: EmergencyLampFailure set with
        /// BatteryDurationFailure yields EmergencyLampFailure. Returns Unknown when there is no
        /// timestamp or no matching bit.
        /// </summary>
        public DaliEmergencyTestResultType GetDurationTestFailureReasons()
        {
            DaliEmergencyTestResultType result = DaliEmergencyTestResultType.Unknown;
            if (DurationTestTimeStamp.HasValue)
            {
                if ((DurationTestResult & DaliEmergencyTestResultType.CircuitFailure) == DaliEmergencyTestResultType.CircuitFailure)
                {
                    result = DaliEmergencyTestResultType.CircuitFailure;
                }
                else if ((DurationTestResult & DaliEmergencyTestResultType.EmergencyLampFailure) == DaliEmergencyTestResultType.EmergencyLampFailure)
                {
                    result = DaliEmergencyTestResultType.EmergencyLampFailure;
                }
                else if ((DurationTestResult & DaliEmergencyTestResultType.BatteryDurationFailure) == DaliEmergencyTestResultType.BatteryDurationFailure)
                {
                    result = DaliEmergencyTestResultType.BatteryDurationFailure;
                }
                else if ((DurationTestResult & DaliEmergencyTestResultType.DurationTestFailed) == DaliEmergencyTestResultType.DurationTestFailed)
                {
                    result = DaliEmergencyTestResultType.DurationTestFailed;
                }
                else if ((DurationTestResult & DaliEmergencyTestResultType.FunctionTestFailed) == DaliEmergencyTestResultType.FunctionTestFailed
                    || (DurationTestResult & DaliEmergencyTestResultType.BatteryFailure) == DaliEmergencyTestResultType.BatteryFailure)
                {
                    // Reached only when no duration-specific bit matched, so FunctionTestFailed or
                    // BatteryFailure alone is reported as BatteryDurationFailure.
                    result = DaliEmergencyTestResultType.BatteryDurationFailure;
                }
            }
            return result;
        }

        #region Object Overrides

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + FunctionTestTimeStamp.GetHashCode();
                hash = hash * 31 + DurationTestTimeStamp.GetHashCode();
                hash = hash * 31 + FunctionTestResult.GetHashCode();
                hash = hash * 31 + DurationTestResult.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// Two results are equal only when both timestamps match, null against null included, and
        /// both raw result flag values match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is DaliEmergencyTestResult))
                return false;

            DaliEmergencyTestResult objToCompareTo = (DaliEmergencyTestResult)obj;
            if (FunctionTestTimeStamp != objToCompareTo.FunctionTestTimeStamp)
                return false;
            if (DurationTestTimeStamp != objToCompareTo.DurationTestTimeStamp)
                return false;

            if (FunctionTestResult != objToCompareTo.FunctionTestResult)
                return false;
            if (DurationTestResult != objToCompareTo.DurationTestResult)
                return false;

            return true;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Expects exactly 10 bytes. Any other length gives an object with both timestamps null and
        /// both results Unknown, without throwing.
        /// </summary>
        public static DaliEmergencyTestResult CreateFromByteArray(byte[] bytes)
        {
            DateTime? functionTimeStamp;
            DaliEmergencyTestResultType functionTestResults;
            DateTime? durationTimeStamp;
            DaliEmergencyTestResultType durationTestResults;
            // 6 * sizeof(byte) + 2 * sizeof(ushort) is 6 + 4 = 10. That covers the two month
            // bytes, two day bytes, two result bytes and two two-byte years.
            if (bytes.Length != (6 * sizeof(byte)) + (2 * sizeof(ushort)))
            {
                functionTimeStamp = default(DateTime?);
                functionTestResults = DaliEmergencyTestResultType.Unknown;
                durationTimeStamp = default(DateTime?);
                durationTestResults = DaliEmergencyTestResultType.Unknown;
            }
            else
            {
                byte functionMonth = bytes[0];
                byte functionDay = bytes[1];
                // The year is stored high byte first. Swapping the two bytes before BitConverter
                // reads them gives the right value on a little-endian host. Example: stream bytes
                // 0x01, 0x02 give year 0x0102, which is 258.
                ushort functionYear = BitConverter.ToUInt16(new byte[] { bytes[3], bytes[2] }, 0);
                byte durationMonth = bytes[4];
                byte durationDay = bytes[5];
                ushort durationYear = BitConverter.ToUInt16(new byte[] { bytes[7], bytes[6] }, 0);
                // 0xFF in the month, in the day, or in both year bytes marks the function test as
                // never run, and the result byte at index 8 is then ignored.
                if (bytes[0] == 0xFF || bytes[1] == 0xFF || (bytes[2] == 0xFF && bytes[3] == 0xFF))
                {
                    functionTimeStamp = default(DateTime?);
                    functionTestResults = DaliEmergencyTestResultType.Unknown;
                }
                else
                {
                    // Month and day must form a valid date in that year. Otherwise the DateTime
                    // constructor throws ArgumentOutOfRangeException, for example for a month byte
                    // of 0.
                    functionTimeStamp = new DateTime(functionYear, functionMonth, functionDay);
                    // The whole result byte is cast to the flag enum, so every bit the device sent
                    // is kept.
                    functionTestResults = (DaliEmergencyTestResultType)bytes[8];
                }
                // The same sentinel rule applies to the duration test, whose result byte is at
                // index 9.
                if (bytes[4] == 0xFF || bytes[5] == 0xFF || (bytes[6] == 0xFF && bytes[7] == 0xFF))
                {
                    durationTimeStamp = default(DateTime?);
                    durationTestResults = DaliEmergencyTestResultType.Unknown;
                }
                else
                {
                    durationTimeStamp = new DateTime(durationYear, durationMonth, durationDay);
                    durationTestResults = (DaliEmergencyTestResultType)bytes[9];
                }
            }

            return new DaliEmergencyTestResult(functionTimeStamp, durationTimeStamp, functionTestResults, durationTestResults);
        }

        /// <summary>
        /// Reverses CreateFromByteArray and uses the same 10-byte layout. A null timestamp is
        /// written as four 0xFF bytes, so reading the record back restores null.
        /// </summary>
        public static byte[] ConvertToByteArray(DaliEmergencyTestResult daliEmergencyTestResult)
        {
            byte[] byteArray = new byte[6 * sizeof(byte) + 2 * sizeof(ushort)];

            if (daliEmergencyTestResult.FunctionTestTimeStamp != null)
            {
                DateTime? functionTestTimeStamp = daliEmergencyTestResult.FunctionTestTimeStamp;
                byteArray[0] = (byte)functionTestTimeStamp.Value.Month;
                functionTestTimeStamp = daliEmergencyTestResult.FunctionTestTimeStamp;
                byteArray[1] = (byte)functionTestTimeStamp.Value.Day;
                functionTestTimeStamp = daliEmergencyTestResult.FunctionTestTimeStamp;
                // On a little-endian host, index 1 of BitConverter.GetBytes is the high byte, so
                // the year goes out high byte first to match the reader.
                byteArray[2] = BitConverter.GetBytes((ushort)functionTestTimeStamp.Value.Year)[1];
                functionTestTimeStamp = daliEmergencyTestResult.FunctionTestTimeStamp;
                byteArray[3] = BitConverter.GetBytes((ushort)functionTestTimeStamp.Value.Year)[0];
            }
            else
            {
                byteArray[0] = 0xFF;
                byteArray[1] = 0xFF;
                byteArray[2] = 0xFF;
                byteArray[3] = 0xFF;
            }

            if (daliEmergencyTestResult.DurationTestTimeStamp != null)
            {
                DateTime? durationTestTimeStamp = daliEmergencyTestResult.DurationTestTimeStamp;
                byteArray[4] = (byte)durationTestTimeStamp.Value.Month;
                durationTestTimeStamp = daliEmergencyTestResult.DurationTestTimeStamp;
                byteArray[5] = (byte)durationTestTimeStamp.Value.Day;
                durationTestTimeStamp = daliEmergencyTestResult.DurationTestTimeStamp;
                byteArray[6] = BitConverter.GetBytes((ushort)durationTestTimeStamp.Value.Year)[1];
                durationTestTimeStamp = daliEmergencyTestResult.DurationTestTimeStamp;
                byteArray[7] = BitConverter.GetBytes((ushort)durationTestTimeStamp.Value.Year)[0];
            }
            else
            {
                byteArray[4] = 0xFF;
                byteArray[5] = 0xFF;
                byteArray[6] = 0xFF;
                byteArray[7] = 0xFF;
            }

            // Without a function timestamp the result byte is written as 0, so flags held in
            // FunctionTestResult do not reach the record.
            if (daliEmergencyTestResult.FunctionTestTimeStamp != null)
                byteArray[8] = (byte)daliEmergencyTestResult.FunctionTestResult;
            else
                byteArray[8] = 0;

            if (daliEmergencyTestResult.DurationTestTimeStamp != null)
                byteArray[9] = (byte)daliEmergencyTestResult.DurationTestResult;
            else
                byteArray[9] = 0;

            return byteArray;
        }

        #endregion
    }
}
