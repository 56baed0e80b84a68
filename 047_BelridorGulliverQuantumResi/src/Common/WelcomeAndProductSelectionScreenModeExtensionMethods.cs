/*
 * Decides whether a welcome-screen mode counts as place-first. The answer is true only for
 * None (the place-first view, as SwitchToPlaceFirstView sets it) and CreateNewProjectInPlaces,
 * and only when the configured product is not MaviSystem.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    using Belridor.Gulliver.Infrastructure.Configuration;

    /// <summary>
    /// WelcomeAndProductSelectionScreenModeExtensionMethods Class
    /// </summary>
    public static class WelcomeAndProductSelectionScreenModeExtensionMethods
    {
        /// <summary>
        /// Determines whether mode is project opened from place first.
        /// WelcomeAndProductSelectionScreenModeExtensionMethods IsProjectOpenedFromPlaceFirstMode
        /// </summary>
        /// <param name="screenMode">The screen mode.</param>
        /// <returns><c>true</c> if mode is project opened from place first; otherwise, <c>false</c>.</returns>
        public static bool IsProjectOpenedFromPlaceFirstMode(this WelcomeAndProductSelectionScreenMode screenMode)
        {
            bool result = false;
            // For MaviSystem the result is always false, whatever the mode.
            if (GulliverConfiguration.Instance.ProductType != ProductType.MaviSystem)
            {
                // Every other mode yields false.
                if (screenMode == WelcomeAndProductSelectionScreenMode.None || screenMode == WelcomeAndProductSelectionScreenMode.CreateNewProjectInPlaces)
                {
                    result = true;
                }
            }

            return result;
        }
    }
}
