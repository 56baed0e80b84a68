/*
 * Collects one activatable device's activation details into a JSON-serializable record. ForError
 * creates the record on failure, capturing the GUID, the device class and the prior serial-number
 * state. AppendError accumulates later errors and SetSwapNotes replaces the notes.
 * UpdateAfterActivation fills in the serial number, the new state, the hardware revision and the
 * device class reported by the processor. All setters are private, so these methods are the only
 * ways to change a record.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.Gulliver.DomainObjects.CcxActivation
{
    /// <summary>
    /// Data that can be sent for analytics, analysis, and general debugging
    /// </summary>
    public class ActivatableObjectAnalyticsData
    {
        public Guid Guid { get; private set; }

        public string SerialNumber { get; private set; }

        /// <summary>
        /// StringEnumConverter writes these states as enum names rather than numbers.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public SerialNumberState OldSerialNumberState { get; private set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public SerialNumberState NewSerialNumberState { get; private set; }

        public uint HardwareRevision { get; private set; }

        public string DeviceClass { get; private set; }

        public string DeviceClassFromProcessor { get; private set; }

        /// <summary>
        /// When null, this property is left out of the JSON entirely. Only Error and Notes behave
        /// this way.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Error { get; private set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Notes { get; private set; }

        /// <summary>
        /// Creates instance of ActivatableObjectAnalyticsData representing the state of the object that errored
        /// </summary>
        public static ActivatableObjectAnalyticsData ForError(IBleapActivatableObject activatableObject, SerialNumberState oldSerialNumberState, string error)
        {
            // DeviceClass is derived from the device class type and the hardware revision,
            // formatted as eight-digit hex. The serial number and new-state fields stay at
            // defaults until UpdateAfterActivation runs.
            return new ActivatableObjectAnalyticsData
            {
                Guid = activatableObject.Guid,
                DeviceClass = ToHex(DomainUtilityFunctions.GetDeviceClassForProcessor((uint)activatableObject.DeviceClassType, activatableObject.HardwareRevision)),
                OldSerialNumberState = oldSerialNumberState,
                Error = error
            };
        }

        /// <summary>
        /// Appends the error to the existing error string with a newline if the object already has an error
        /// </summary>
        public void AppendError(string error)
        {
            // A null or whitespace-only Error is replaced outright; otherwise errors accumulate
            // one per line. For example, appending "A" and then "B" gives "A", a newline, then
            // "B".
            Error = string.IsNullOrWhiteSpace(Error) ? error : Error + Environment.NewLine + error;
        }

        /// <summary>
        /// Sets the swap notes. If the object has already has swap notes, clobber them
        /// </summary>
        public void SetSwapNotes(string notes)
        {
            // Replaces any earlier notes. Passing null removes Notes from the JSON.
            Notes = notes;
        }

        /// <summary>
        /// Updates the analytics data after an activation
        /// </summary>
        public void UpdateAfterActivation(IBleapActivatableObject activatableObject, uint? deviceClassFromProcessor)
        {
            SerialNumber = ToHex(activatableObject.SerialNumber);
            NewSerialNumberState = activatableObject.SerialNumberState;
            HardwareRevision = activatableObject.HardwareRevision;
            // A null processor device class yields a null string here, which is still written to
            // JSON as null.
            DeviceClassFromProcessor = ToHex(deviceClassFromProcessor);
        }

        private static string ToHex(uint value)
        {
            // X8 gives uppercase hex padded to eight digits, for example 255 becomes 000000FF.
            return value.ToString("X8");
        }

        /// <summary>
        /// Returns null when no value is given, otherwise delegates to the uint overload.
        /// </summary>
        private static string ToHex(uint? value)
        {
            if (!value.HasValue)
            {
                return null;
            }

            return ToHex(value.Value);
        }
    }
}
