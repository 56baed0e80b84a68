/*
 * Lists the kinds of accessory control, stored as numbers in model data.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum AccessoryControlType
    {
        /// <summary>
        /// Zero, so an unset or default value reads as Unknown.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// RemoteDimmer
        /// </summary>
        RemoteDimmer = 1,
        /// <summary>
        /// Three Way Switch
        /// </summary>
        ThreeWaySwitch = 2,
        /// <summary>
        /// Remote Switch
        /// </summary>
        RemoteSwitch = 3,
        /// <summary>
        /// Remote Dimmer Switch
        /// </summary>
        RemoteDimmerSwitch = 4,
        // members named by 007, written here; numbers not in the first commit
        GrafikTLockout = 5,
        Raise_Lower = 6,
        On_Off = 7,
        // named by 033, written here; numbers not in the first commit
        ForwardPhase = 8,
        ReversePhase = 9
    }
}
