/*
 * Lets a GrayscalePatternType produce its drawing brush directly by handing the work to
 * GrayscaleStyleFactory.
 */
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// This is class is used to get the corresponding Grayscale pattern brush
    /// </summary>
    public static class GrayscalePatternTypeExtenstionMethods
    {
        /// <summary>
        /// This method is used to get the corresponding Grayscale pattern brush for the given pattern type
        /// </summary>
        /// <param name="grayscalePatternType"></param>
        /// <returns>Grayscale pattern brush</returns>
        public static Brush GetPatternBrush(this GrayscalePatternType grayscalePatternType)
        {
            // No caching or null handling happens here; the Brush returned is whatever
            // GenerateGrayscaleBrush gives for this pattern type.
            return Singleton<GrayscaleStyleFactory>.Instance.GenerateGrayscaleBrush(grayscalePatternType);
        }
    }
}
