/*
 * An immutable description of a third-party HVAC device model: voltage, country lists, operating
 * and fan modes, setpoint types, communication modes and manufacturer. The constructor takes
 * communication modes as one flags value and expands it into a list of enum members. Callers read
 * that list through a read-only wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public struct ThirdPartyHvacDeviceInfo
    {
        /// <summary>
        /// Only the full constructor creates this list. On a default-constructed struct it is null,
        /// so SupportedCommunicationModes needs an instance built with the constructor. Copies of
        /// the struct share one list.
        /// </summary>
        private List<ThirdPartyHvacDevices.CommunicationMode> supportedCommunicationMode;

        public uint ModelId { get; private set; }

        public uint VoltageTypeListId { get; private set; }

        public uint? CountryListId { get; private set; }

        public string Description { get; private set; }

        public bool DoesSupportHalfDegreeCelsius { get; private set; }

        public bool DoesSupportDrift { get; private set; }

        public ThirdPartyHvacDevices.OperatingModes ValidOperatingModes { get; private set; }

        public ThirdPartyHvacDevices.FanSpeeds ValidFanSpeeds { get; private set; }

        public bool IsObsolete { get; private set; }

        public ThirdPartyHvacDevices.SetpointTypes ValidSetPointTypes { get; private set; }

        public ReadOnlyCollection<ThirdPartyHvacDevices.CommunicationMode> SupportedCommunicationModes
        {
            // AsReadOnly wraps the existing list, so every caller sees the same entries and none
            // can change them.
            get { return this.supportedCommunicationMode.AsReadOnly(); }
        }

        public uint DeviceType { get; private set; }

        public ThirdPartyHvacDevices.ThirdPartyHVACControllerManufacturerType ManufacturerType { get; private set; }

        public ThirdPartyHvacDeviceInfo(uint modelId, uint voltageTypeListid, bool doesSupportHalfDegreeCelsius,
                                        bool doesSupportDrift, ThirdPartyHvacDevices.OperatingModes validOperatingModes,
                                        ThirdPartyHvacDevices.FanSpeeds validFanSpeeds, bool isObsolete,
                                        ThirdPartyHvacDevices.SetpointTypes validSetpointTypes,
                                        ThirdPartyHvacDevices.CommunicationMode supportedCommunicationMode,
                                        uint deviceType, byte manufacturerTypeId, uint? countryListId, string description)
            : this()
        {
            this.supportedCommunicationMode = new List<ThirdPartyHvacDevices.CommunicationMode>();

            this.ModelId = modelId;
            this.VoltageTypeListId = voltageTypeListid;
            this.CountryListId = countryListId;
            this.DoesSupportHalfDegreeCelsius = doesSupportHalfDegreeCelsius;
            this.DoesSupportDrift = doesSupportDrift;
            this.ValidOperatingModes = validOperatingModes;
            this.ValidFanSpeeds = validFanSpeeds;
            this.IsObsolete = isObsolete;
            this.ValidSetPointTypes = validSetpointTypes;
            this.DeviceType = deviceType;
            this.Description = description;

            // Expands the flags argument. Every enum member that shares at least one bit with it
            // is added, in Enum.GetValues order. For example, a mask with two single-bit members
            // set adds both, plus any combined member that covers either bit. A zero-valued member
            // is never added.
            foreach (ThirdPartyHvacDevices.CommunicationMode communicationModeTypeId in
            Enum.GetValues(typeof(ThirdPartyHvacDevices.CommunicationMode))
            )
            {
                if ((communicationModeTypeId &
                     supportedCommunicationMode) != 0
                )
                {
                    this.supportedCommunicationMode.Add(communicationModeTypeId);
                }
            }

            // The byte is cast to the enum with no check, so an unknown id is kept as a raw value.
            this.ManufacturerType = (ThirdPartyHvacDevices.ThirdPartyHVACControllerManufacturerType)manufacturerTypeId;
        }
    }
}
