/*
 * Describes a floor plan background layer that carries its own opacity, with child layer states
 * always combined using And.
 */
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public class BackgroundLayerInfo : LayerInfo
    {       
        /// <summary>
        /// Opacity is stored exactly as given, with no range check.
        /// </summary>
        public BackgroundLayerInfo(string name, LayerType type, double layerOpacity) : base(name, type, ChildLayerStateOperation.And)
        {
            this.LayerOpacity = layerOpacity;
        }

        /// <summary>
        /// Gets or sets the opacity of only this layer Id
        /// </summary>
        public double LayerOpacity { get; set; }
    }
}
