/*
 * Decides which DXF layers are kept when a device block is inserted into the riser drawing. The
 * constructor reads the installer preference for I/O details once. The device layer is always
 * kept; the wiring, loop, link, Ethernet, I/O and detail layers are kept only when that preference
 * is Generic. Callers can then adjust the list per device with OverrideLayers, using the static
 * helpers that return fixed groups of layer names, so each device needs its own provider instance.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.OneLineDrawLibrary;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserDxfConfigurationProvider : IDxfConfigurationProvider
    {
        private const string DeviceLayerName = "Device";
        private const string WiringLayerName = "Belridor_Wiring";
        private const string EcosystemLoopWiringLayerName = "Belridor - EcoSystem Loop Wiring";
        private const string QSLinkWiringLayerName = "Belridor - QS Link Wiring";
        private const string EthernetLayerName = "Belridor_Ethernet";
        private const string HubLinkLayerName = "Belridor_Hub_Link";
        private const string IODetailsLayerName = "Belridor_Designer";
        private const string DALIDetailsLayerName = "Belridor - DALI Loop Wiring";
        private const string OblaniaDetailsLayerName = "Belridor_Designer_Oblania";

        /// <summary>
        /// Built in the constructor and changed only by OverrideLayers; LayersToKeep exposes this
        /// same list.
        /// </summary>
        IList<DxfLayerInfo> layersToKeep;

        public RiserDxfConfigurationProvider()
        {
            layersToKeep = GetLayersToKeep();
        }

        public IEnumerable<DxfLayerInfo> LayersToKeep => layersToKeep;

        private IList<DxfLayerInfo> GetLayersToKeep()
        {
            IList<DxfLayerInfo> layersToKeep = new List<DxfLayerInfo>();
            // The preference value is cast to RiserIODetails; any value other than Generic leaves
            // only the device layer.
            bool riserDetailsIncludesIO = (RiserIODetails)Singleton<PreferenceManager>.Instance.
                GetPreferenceValue(PreferenceInfoType.PreferencePanelSystemSpecIncludeIODetails, PreferenceTypes.InstallerPreference) ==
                 RiserIODetails.Generic;

            layersToKeep.Add(new DxfLayerInfo(DeviceLayerName));
            if (riserDetailsIncludesIO)
            {
                layersToKeep.Add(new DxfLayerInfo(WiringLayerName));
                layersToKeep.Add(new DxfLayerInfo(EcosystemLoopWiringLayerName));
                layersToKeep.Add(new DxfLayerInfo(QSLinkWiringLayerName));
                layersToKeep.Add(new DxfLayerInfo(HubLinkLayerName));
                layersToKeep.Add(new DxfLayerInfo(EthernetLayerName));
                layersToKeep.Add(new DxfLayerInfo(IODetailsLayerName));
                layersToKeep.Add(new DxfLayerInfo(DALIDetailsLayerName));
                layersToKeep.Add(new DxfLayerInfo(OblaniaDetailsLayerName));
            }
            return layersToKeep;
        }

        public IEnumerable<string> RequiredSubComponents { get; set; }

        internal void OverrideLayers(bool isEnabled, string[] layerNames)
        {
            foreach (var layerName in layerNames)
            {
                // Layers are matched by exact, case-sensitive name.
                var layerToReplace = layersToKeep.FirstOrDefault(l => l.LayerName == layerName);

                if(layerToReplace != null)
                {
                    // The existing entry is removed first, so enabling a layer that is already
                    // present leaves no duplicate.
                    layersToKeep.Remove(layerToReplace);  
                }

                // Disabling only drops the layer. Enabling adds it even if it was not kept before,
                // for example turning on the Ethernet layer when the preference is not Generic.
                if (isEnabled)
                {
                    layersToKeep.Add(new DxfLayerInfo(layerName));
                }
            }
        }

        /// <summary>
        /// Returns the wiring and I/O designer layers, which the device view drops together when
        /// the device asks to override I/O directions.
        /// </summary>
        internal static string[] GetIODirectionlayers()
        {
            return new string[] { WiringLayerName, IODetailsLayerName };
        }

        internal static string[] GetOblaniaWiringLayer()
        {
            return new string[] { OblaniaDetailsLayerName };
        }

        internal static string[] GetIOWiringLayer()
        {
            return new string[] { IODetailsLayerName };
        }  
    }
}
