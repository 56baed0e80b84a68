/*
 * Names the kinds of target a device can control, numbered explicitly from 1, with 0 kept for an
 * unknown kind.
 */
using Belridor.Gulliver.Infrastructure;

#region SIVOIA_QS_Specific
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Enumeration that defines the Controllable types
    /// </summary>
    public enum DeviceControllableType
    {
        /// <summary>
        /// A field of this type that is never assigned holds 0, so it reads as this member.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Indicates device controllable device type for shade and lighting devices
        /// </summary>
        LightingAreas =1,
  
        /// <summary>
        /// Indicates device controllable device type for lighting zones
        /// </summary>
        LightingZones =2,
        // members named by 007, written here; numbers not in the first commit
        EyeInput = 3
    }
}
#endregion SIVOIA_QS_Specific
