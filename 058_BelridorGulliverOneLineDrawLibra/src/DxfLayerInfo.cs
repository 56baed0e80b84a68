/*
 * Describes one named DXF layer: whether it is drawn, with an optional color and catalog key.
 */
using System.Drawing;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public class DxfLayerInfo
    {
        public DxfLayerInfo(string name)
        {
            this.LayerName = name;
            this.IsEnabled = true;
        }

        public string LayerName { get; private set; }

        public bool IsEnabled { get; set; }

        public Color? LayerColor { get; set; }

        public string SourceCatalogKey { get; set; }
    }
}
