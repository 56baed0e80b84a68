using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// An enumeration of Level Values for Switched Loads.
    /// </summary>
    public enum LevelValuesForSwitchedLoad
    {
        /// <summary>
        /// Defines Value For Levels For Switched Load 'Off'
        /// </summary>
        [I18NInformation(1004)]
        Off = 0x00,

        /// <summary>
        /// Defines Value For Levels For Switched Load 'On'
        /// </summary>
        [I18NInformation(1003)]
        On = 0x64
    }
}
