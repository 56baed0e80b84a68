/*
 * Supplies the DXF layer settings shared by every control intent device decorator through a single
 * instance; only the Device layer is kept.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// Configuration provider for control intent drawing
    /// </summary>
    public class ControlIntentDxfConfigurationProvider : Singleton<ControlIntentDxfConfigurationProvider>, IDxfConfigurationProvider
    {
        private const string DeviceLayerName = "Device";

        private System.Collections.Generic.IEnumerable<DxfLayerInfo> layersToKeep;

        /// <summary>
        /// Private constructor to prevent instantiation from outside
        /// </summary>
        private ControlIntentDxfConfigurationProvider()
        {
            // A fixed list with one entry; callers can read it, but this class never changes it.
            layersToKeep = new List<DxfLayerInfo>()
            {
                new DxfLayerInfo(DeviceLayerName),
            };
        }

        public IEnumerable<DxfLayerInfo> LayersToKeep
        {
            get
            {
                return layersToKeep;
            }
        }

        /// <summary>
        /// Stays null until a caller sets it, because nothing in this class fills it.
        /// </summary>
        public IEnumerable<string> RequiredSubComponents { get; set; }
    }
}
