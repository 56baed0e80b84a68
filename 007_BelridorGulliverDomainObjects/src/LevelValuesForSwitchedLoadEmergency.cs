using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// An enumeration of Level Values for Switched Loads Emergency.
    /// </summary>
    public enum LevelValuesForSwitchedLoadEmergency
    {
        /// <summary>
        /// Defines 'No' for Switched Load in case of Emergecny.
        /// </summary>
        [I18NInformation(19498)]
        No = -1,

        /// <summary>
        /// Defines Value For Levels For Switched Load 'Off'
        /// </summary>
        [I18NInformation(1004)]
        Off = 0x00,

        /// <summary>
        /// Defines Value For Levels For Switched Load 'On'
        /// </summary>
        [I18NInformation(1003)]
        On = 0x64,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Error = 0x65,
        High = 0x66
    }
}
