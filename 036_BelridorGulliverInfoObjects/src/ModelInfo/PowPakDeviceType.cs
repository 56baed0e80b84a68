using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    ///  Defines Type of PowPak Device.
    /// </summary>
    public enum PowPakDeviceType
    {
        /// <summary>
        /// Unknown PowPak device.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// RfRelay Module.
        /// </summary>
        [I18NInformation(12642)]
        RFRelayModule = 1,
        /// <summary>
        /// 0v to 10v Device
        /// </summary>
        [I18NInformation(24206)]
        ZeroToTenVolt = 2,
        /// <summary>
        /// CCO Module.
        /// </summary>
        [I18NInformation(24197)]
        CCOModule = 3
    }
}
