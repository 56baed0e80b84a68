/*
 * Extension helpers that treat a SupportedFeatureType as a set of bit flags and report which
 * transforms and which snapping modes a shape allows. Each test masks the value with one flag and
 * compares the result with that flag, so other bits set alongside never change the answer.
 * IsTranfromSupported maps a WPF transform Type, RotateTransform, ScaleTransform or
 * TranslateTransform, to its matching flag. GetAllShapeTransfroms builds the value with all three
 * transform flags set.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System;
    using System.Windows.Media;

    /// <summary>
    /// Contains a set of helper methods that extend the <see cref="SupportedFeatureType" /> functionality.
    /// </summary>
    public static class SupportedFeatureTypeExtensions
    {
        /// <summary>
        /// Checks if the SupportedFeatureType can perfrom any Transfrom operation
        /// </summary>
        /// <param name="featureType">SupportedFeatureType which has to checked with continous flags</param>
        /// <returns>bool</returns>
        public static bool HasAnyTransfrom(this SupportedFeatureType featureType)
        {
            // True when at least one of the scale, translate or rotate flags is set. For example,
            // a value with only RotateTransform returns true, and a value with only snapping flags
            // returns false. With the (x & f) == f form, a flag that spans several bits counts
            // only when all of its bits are set.
            return (featureType & SupportedFeatureType.ScaleTransform) == SupportedFeatureType.ScaleTransform
                || (featureType & SupportedFeatureType.TranslateTransform) == SupportedFeatureType.TranslateTransform
                || (featureType & SupportedFeatureType.RotateTransform) == SupportedFeatureType.RotateTransform;
        }

        /// <summary>
        /// Checks if the <see cref="SupportedFeatureType"/> has a scale and transform transformation set.
        /// </summary>
        /// <param name="featureType">The <see cref="SupportedFeatureType" /> to test.</param>
        /// <returns>True if the <see cref="SupportedFeatureType"/> has a scale and transform transformation set, otherwise returns False.</returns>
        public static bool HasScaleAndTranslateTransfrom(this SupportedFeatureType featureType)
        {
            // Both scale and translate must be set, and rotate is ignored. So scale plus translate
            // alone returns true, while scale plus rotate returns false.
            return
                (featureType & SupportedFeatureType.ScaleTransform) == SupportedFeatureType.ScaleTransform
                && (featureType & SupportedFeatureType.TranslateTransform) == SupportedFeatureType.TranslateTransform;
        }

        /// <summary>
        /// Checks if the Feature Type has a rotate transform value set.
        /// </summary>
        /// <param name="featureType">The Feature Type that has to be checked for a rotate transform.</param>
        /// <returns>True if the Feature Type has a rotate transform, otherwise returns False</returns>
        public static bool HasRotateTransfrom(this SupportedFeatureType featureType)
        {
            // The same single-flag mask test that IsTranfromSupported reuses for its first check.
            return (featureType & SupportedFeatureType.RotateTransform) == SupportedFeatureType.RotateTransform;
        }

        /// <summary>
        /// Gets all Transform supported by the Shape.
        /// </summary>
        /// <returns>the combined transformTypes </returns>
        public static SupportedFeatureType GetAllShapeTransfroms()
        {
            // The result has all three transform bits, so HasAnyTransfrom,
            // HasScaleAndTranslateTransfrom and HasRotateTransfrom all return true for it.
            return SupportedFeatureType.RotateTransform | SupportedFeatureType.ScaleTransform | SupportedFeatureType.TranslateTransform;
        }

        /// <summary>
        /// This method will check for the particular transfrom operation
        /// </summary>
        /// <param name="featureType">SupportedFeatureType on which the Transfrom operation will be performed</param>
        /// <param name="transformType">Transfrom Type which has to be performed on the  SupportedFeatureType</param>
        /// <returns>bool</returns>
        public static bool IsTranfromSupported(this SupportedFeatureType featureType, Type transformType)
        {
            // Each check tests the flag before reading transformType, so transformType is touched
            // only once a matching flag is set. With no transform flags at all, the method returns
            // false without reading transformType.
            if (featureType.HasRotateTransfrom() && transformType.Equals(typeof(RotateTransform)))
            {
                return true;
            }

            // This is reached when rotate did not match. For example, a value with ScaleTransform
            // set and typeof(ScaleTransform) returns true here, while the same value with
            // typeof(RotateTransform) has already returned false from the first check and falls
            // through.
            if ((featureType & SupportedFeatureType.ScaleTransform) == SupportedFeatureType.ScaleTransform && transformType.Equals(typeof(ScaleTransform)))
            {
                return true;
            }

            // The Type comparison is exact equality, so only typeof(TranslateTransform) matches
            // this check.
            if ((featureType & SupportedFeatureType.TranslateTransform) == SupportedFeatureType.TranslateTransform && transformType.Equals(typeof(TranslateTransform)))
            {
                return true;
            }

            // Any other Type, such as MatrixTransform or TransformGroup, returns false even when
            // every transform flag is set.
            return false;
        }

        /// <summary>
        /// Returns if the SupportedFeatureType can perform any snapping operations.
        /// </summary>
        /// <param name="featureType">Feature which will be perfomring the snapping operation.</param>
        /// <returns>returns if it supports the snapping.</returns>
        public static bool IsSupportedFeatureTypeSnapping(this SupportedFeatureType featureType)
        {
            // True when either EdgeSnapping or MiddleCenterSnapping is set. Transform flags play
            // no part in the result.
            return (featureType & SupportedFeatureType.EdgeSnapping) == SupportedFeatureType.EdgeSnapping
                 || (featureType & SupportedFeatureType.MiddleCenterSnapping) == SupportedFeatureType.MiddleCenterSnapping;
        }
    }
}
