/*
 * Written for the build (the first commit calls it and lacks it): the opacity that
 * UtilityFunctions.ShowingModalDialog gives the adorner layer over a window for each AdornerOpacity:
 * none, full, or half for the grey veil.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    public static class AdornerOpacityExtensions
    {
        public static double GetAdornerOpacityValue(this AdornerOpacity adornerOpacity) => adornerOpacity switch
        {
            AdornerOpacity.Transparent => 0.0,
            AdornerOpacity.Opaque => 1.0,
            AdornerOpacity.Gray => 0.5,
            _ => throw new ArgumentOutOfRangeException(nameof(adornerOpacity), adornerOpacity, null)
        };
    }
}
