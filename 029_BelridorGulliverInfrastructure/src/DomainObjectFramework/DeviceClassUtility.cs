/*
 * Turns device class codes, given as hex text or as a number, into DeviceClass values and answers
 * membership questions about a class. Both string parsers run RemoveHexPrefix and then parse. Each
 * falls back to DeviceClass.Unknown when the text does not parse or the value has no named enum
 * member. The masked variants keep the upper 16 bits and force the low 16 bits to 0x0101. That is
 * the same low half DeviceInfo.DeviceClassType builds for non-processor devices, so codes that
 * differ only in their low two bytes resolve to one class.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public static class DeviceClassUtility
    {
        /// <summary>
        /// Parses the full 32-bit code unchanged; e.g. "01020101" parses to 0x01020101, which is
        /// returned only if DeviceClass names that exact value.
        /// </summary>
        public static DeviceClass GetDeviceClassType(string deviceClassInHexFormat)
        {
            var deviceClass = DeviceClass.Unknown;
            deviceClassInHexFormat = StringUtilities.RemoveHexPrefix(deviceClassInHexFormat);

            var deviceClassInt = 0;
            if (int.TryParse(deviceClassInHexFormat, System.Globalization.NumberStyles.HexNumber, null, out deviceClassInt)
                && Enum.IsDefined(typeof(DeviceClass), deviceClassInt))
            {
                deviceClass = (DeviceClass)deviceClassInt;
            }
            return deviceClass;
        }

        /// <summary>
        /// Same as GetDeviceClassType, but the value is masked before the enum check; e.g.
        /// "01020304" parses to 0x01020304 and is checked as 0x01020101.
        /// </summary>
        public static DeviceClass GetMaskedDeviceClassType(string deviceClassInHexFormat)
        {
            var deviceClass = DeviceClass.Unknown;
            deviceClassInHexFormat = StringUtilities.RemoveHexPrefix(deviceClassInHexFormat);

            uint deviceClassInt = 0;
            if (uint.TryParse(deviceClassInHexFormat, System.Globalization.NumberStyles.HexNumber, null, out deviceClassInt))
            {
                var maskedDeviceClass = MaskDeviceClass(deviceClassInt);
                if (Enum.IsDefined(typeof(DeviceClass), unchecked((int)maskedDeviceClass)))
                {
                    deviceClass = (DeviceClass)maskedDeviceClass;
                }
            }
            return deviceClass;
        }

        /// <summary>
        /// Casts the masked value without an IsDefined check, so the result can be a number that
        /// has no named DeviceClass member rather than Unknown.
        /// </summary>
        public static DeviceClass GetMaskedDeviceClassType(uint deviceClass)
        {
            return (DeviceClass)MaskDeviceClass(deviceClass);
        }

        /// <summary>
        /// Example: 0x12345678 becomes 0x12340000 after the AND and 0x12340101 after the OR; the
        /// input's low 16 bits never survive.
        /// </summary>
        private static uint MaskDeviceClass(uint deviceClass)
        {
            deviceClass = deviceClass & 0xFFFF0000; // get the upper 16 bits
            deviceClass |= 0x0101; // mask DevcieClass to indicate everything other than processors is for version 1 

            return deviceClass;
        }

        /// <summary>
        /// True for every class for which IsJanusProcessorCommercial is false.
        /// </summary>
        public static bool IsRepeatersAllowed(this DeviceClass deviceClass)
        {
            return !deviceClass.IsJanusProcessorCommercial();
        }

        /// <summary>
        /// Written here (LinkNode asks it of a device's class): the classes of the battery-powered shades,
        /// as 036's ShadeType form lists them (BatteryRoller has no device class of its own).
        /// </summary>
        public static bool IsBatteryPoweredShade(this DeviceClass deviceClass)
        {
            return deviceClass == DeviceClass.PalladiomWireFreeShade || deviceClass == DeviceClass.AvisShade;
        }

        public static bool IsVingCardPico(this DeviceClass deviceClass)
        {
            return deviceClass == DeviceClass.VingCardPico;
        }

        public static bool IsWirelessTransmitter(this DeviceClass deviceClassType)
        {
            return (deviceClassType == DeviceClass.OccupancyTransmitter) || (deviceClassType == DeviceClass.DaylightTransmitter);
        }

        public static bool IsAthenaProcessor(this DeviceClass deviceClassType)
        {
            return (deviceClassType == DeviceClass.Quantum_1L2E_PhoenixProcessor) ||
                   (deviceClassType == DeviceClass.Quantum_2L1E_PhoenixProcessor) ||
                   (deviceClassType == DeviceClass.Quantum_2L2E_PhoenixProcessor) ||
                   (deviceClassType == DeviceClass.Quantum_PegasusLink_PhoenixProcessor) ||
                   (deviceClassType == DeviceClass.Quantum_PegasusLink_PhoenixProcessor_ETSI) ||
                   (deviceClassType == DeviceClass.JanusProcessorCommercial) ||
                   (deviceClassType == DeviceClass.JanusProcessorCommercial_UK_EU) ||
                   (deviceClassType == DeviceClass.JanusProcessorCommercialIndia) ||
                   (deviceClassType == DeviceClass.JanusProcessorCommercial_SG) ||
                   (deviceClassType == DeviceClass.JanusProcessorCommercial_Asia);
        }

        public static bool IsMyRoomHydraProcessor(this DeviceClass deviceClassType)
        {
            return (deviceClassType == DeviceClass.MyRoom_1Link_PhoenixProcessor) ||
                   (deviceClassType == DeviceClass.MyRoom_2Link_PhoenixProcessor) ||
                   (deviceClassType == DeviceClass.MyRoom_Hotel_Integration_Appliance) ||
                   (deviceClassType.IsJanusProcessorMyRoomXC());
        }
    }
}
