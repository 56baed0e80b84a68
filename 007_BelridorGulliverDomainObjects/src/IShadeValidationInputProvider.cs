using Belridor.Common.DTO;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Gets shade validation input (ShadeValidationInput) for the given source receiving a shade routing; this information obtained will be consumed by the shade rule engine for validating shade interface assignment.
    /// </summary>
    internal interface IShadeValidationInputProvider
    {
        /// <summary>
        /// To get the shade validation input for given shade "switch" leg.
        /// </summary>
        /// <param name="shadeSwitchLeg">The switch leg for which shade validation input has to be obtained.</param>
        ShadeValidationInput GetShadeValidationInput(ShadeSwitchLeg shadeSwitchLeg);
    }
}
