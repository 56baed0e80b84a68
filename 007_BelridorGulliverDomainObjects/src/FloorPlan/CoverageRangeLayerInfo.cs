/*
 * Layer description that passes its name, type and optional preference type to LayerInfo and adds
 * no state of its own.
 */
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    /// <summary>
    /// Shows the the ripple coverage lines, predictive control, oblania colors etc
    /// </summary>
    public class CoverageRangeLayerInfo : LayerInfo
    {
        /// <summary>
        /// The preference type defaults to Undefined.
        /// </summary>
        public CoverageRangeLayerInfo(string name, LayerType type, PreferenceInfoType prefInfoType = PreferenceInfoType.Undefined)
            : base(name, type, prefInfoType) 
        {
        }
    }
}
