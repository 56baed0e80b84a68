using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Defines Type of PlugIn Device.
    /// </summary>
    public enum PlugInDeviceType
    {
        /// <summary>
        /// Unknown plugIn device.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// PlugIn dimmer.
        /// </summary>
        [I18NInformation(12594)]
        PlugInDimmer = 1,

        /// <summary>
        /// PlugIn switch.
        /// </summary>
        [I18NInformation(12595)]
        PlugInSwitch = 2
    }
}
