/*
 * Written for the build, not part of the first commit: names that the runtime server's files use and
 * that no part declares.
 * - The string keys R, ExceptionStringKeys, I18NStringKeys and BelridorI18NErrorCode: each key is its
 *   own name, as in 040's I18NStringKey; the text behind a key comes from the culture's string table.
 * - The client applications that ServiceLocator and MonitorClientLifeManager single out, which 029's
 *   GulliverApplicationId does not list: their ids are bits that no GulliverApplicationId uses, so no
 *   client of 029's applications is taken for them.
 * - The device status codes that DeviceResponseStateCalculator reads as a failed output and the
 *   property number that AggregationCalculator reads as the current percent power: the processor
 *   protocol of 029 holds neither, so each takes a value that no code or property of 029 uses.
 * - DefaultInstance, the object id under which the server reports its own activities.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.RuntimeServer
{
    internal static class R
    {
        public static readonly I18NStringKey K989 = I18NStringKey.Get(nameof(K989));
        public static readonly I18NStringKey K9296 = I18NStringKey.Get(nameof(K9296));
    }

    internal static class ExceptionStringKeys
    {
        public static readonly I18NStringKey MONITOR_ID_INVALID = I18NStringKey.Get(nameof(MONITOR_ID_INVALID));
        public static readonly I18NStringKey UNSUPPORTED_METHODS = I18NStringKey.Get(nameof(UNSUPPORTED_METHODS));
    }

    internal static class I18NStringKeys
    {
        public static readonly I18NStringKey MethodNotImplementedErrorMsg = I18NStringKey.Get(nameof(MethodNotImplementedErrorMsg));
    }

    internal static class BelridorI18NErrorCode
    {
        public static readonly I18NStringKey MethodNotImplementedErrorMsg = I18NStringKeys.MethodNotImplementedErrorMsg;
    }

    internal static class ApplicationType
    {
        public const GulliverApplicationId GulliverBackup = (GulliverApplicationId)0x40;
    }

    internal enum Application
    {
        DeviceControllerFirmware = 0x8000
    }

    internal enum DefaultInstance : uint
    {
        Runtime
    }

    internal static class GulliverConstants
    {
        internal enum ProtocolConstants : ushort
        {
            TB_DALI_SET_OUTPUT_FAILED = 0xFFF0,
            TB_SWITCHED_SET_OUTPUT_FAILED = 0xFFF1,
            DALI_LOAD_SHORTCIRCUIT = 0xFFF2
        }
    }

    internal static class PropertyNumber
    {
        public const ushort CURRENT_PERCENT_POWER = 0x10B0;
    }

    internal static class RuntimeServerExtensions
    {
        // A cached parameter value read as the type its property holds.
        public static T As<T>(this object value) => (T)value;

        // The controllers whose alert counts AlertModerator keeps under SWLCAlertCount.
        public static bool IsAlertSupportedAtController(this ObjectType objectType) =>
            objectType == ObjectType.SwitchLegController || objectType == ObjectType.DALI_DEVICE_CHASSIS;
    }
}
