using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// Specifies the TYPE of input string associated with a given
    /// quick test
    /// </summary>
    public enum QuickTestInputStringType
    {
        /// <summary>
        /// Indicates the QuickTestInputStringType is unknown, so it will be handled like a button press
        /// </summary>
        [I18NInformation(14410)]
        Unknown,

        /// <summary>
        /// Indicates that this type is 'Button Pressed'
        /// </summary>
        [I18NInformation(28953)]
        ButtonPressed,

        /// <summary>
        /// Indicates that this type is 'Sensor tripped'
        /// </summary>
        [I18NInformation(28954)]
        SensorTripped,

        /// <summary>
        /// Indicates that this type is 'Closure opened'
        /// </summary>
        [I18NInformation(28955)]
        ClosureOpened,

        /// <summary>
        /// Indicates that this type is 'Closure closed'
        /// </summary>
        [I18NInformation(28967)]
        ClosureClosed
    }
}
