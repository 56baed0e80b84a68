/*
 * Holds the empty load wiring report control and the per-row data it uses. LoadWiringReportData
 * takes one report row, reads its map of slot numbers to enclosure IDs, and builds a map from
 * wiring report configuration to enclosure model view. The first enclosure decides the path. A
 * PNLKits enclosure gives one configuration per slot and records those slots as highlighted, while
 * any other enclosure gives one configuration per enclosure ID, taken from its first device.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for LoadWiringReportContent.xaml
    /// </summary>
    public sealed partial class LoadWiringReportContent : UserControl 
    {
        #region Constructor

        public LoadWiringReportContent()
        {
            InitializeComponent();
        }

        #endregion
    }

    public class LoadWiringReportData
    {
        /// <summary>
        /// This column must hold a non-empty Dictionary&lt;int, uint&gt; of slot number to
        /// enclosure ID; otherwise the cast or the [0] index fails.
        /// </summary>
        private const string enclosureSlotMap = "EnclosureSlotMap";
        private DataRow reportDataRow;

        private List<int> highLightedSlotNumbers;
        private IDictionary<LoadWiringReportConfiguration, EnclosureModelView> loadWiringEnclosureModelViewMap;

        public LoadWiringReportData(DataRow rowItem)
        {
            this.reportDataRow = rowItem;
            var enclosureSlots = (rowItem[enclosureSlotMap] as Dictionary<int, uint>);
            var enclosureIDs = enclosureSlots.Values.ToList();

            // Only the first enclosure's appearance is checked; the other IDs are used only on the
            // non-PNLKits path.
            uint slaveEnclID = enclosureIDs[0];
            EnclosureModelView slaveEnclosure = ModelViewCache.GetModelView(slaveEnclID, typeof(EnclosureModelView)) as EnclosureModelView;
            if (slaveEnclosure.ModelAppearance is ModelAppearanceType.PNLKits)
                FillConfigurationAndEnclosureIDForRPM(enclosureSlots.Keys.ToList(), slaveEnclosure);
            else
                FillEnclosureIDForDPM(enclosureIDs);
        }

        /// <summary>
        /// Null when the row took the per-enclosure path, since only the slot path sets it.
        /// </summary>
        public List<int> HighLightedSlotNumbers
        {
            get { return highLightedSlotNumbers; }
        }

        public IDictionary<LoadWiringReportConfiguration, EnclosureModelView> LoadWiringEnclosureModelViewMap
        {
            get { return loadWiringEnclosureModelViewMap; }
        }

        private void FillConfigurationAndEnclosureIDForRPM(List<int> slotNumbers, EnclosureModelView enclosureModelView)
        {
            this.highLightedSlotNumbers = slotNumbers;
            this.loadWiringEnclosureModelViewMap = new Dictionary<LoadWiringReportConfiguration, EnclosureModelView>();
            foreach (int slotID in slotNumbers)
            {
                // A slot matches the device whose Position, converted to long, equals the slot
                // number. A slot with no matching device still gets a configuration built from the
                // slot and the enclosure.
                var enclosureDevice = enclosureModelView.DeviceModelViewCollection
                    .FirstOrDefault(p => (long)(ulong)(p as EnclosureDeviceModelView).Position == slotID) as EnclosureDeviceModelView;
                if (enclosureDevice != null)
                {
                    // Add throws if two slots produce equal configuration keys.
                    this.loadWiringEnclosureModelViewMap.Add(DeviceModelViewBase.GetWiringReportConfiguration(enclosureDevice), enclosureModelView);
                }
                else
                {
                    this.loadWiringEnclosureModelViewMap.Add(DeviceModelViewBase.GetWiringReportConfiguration(null, slotID, enclosureModelView), enclosureModelView);
                }
            }
        }

        private void FillEnclosureIDForDPM(List<uint> enclosureIDs)
        {
            this.loadWiringEnclosureModelViewMap = new Dictionary<LoadWiringReportConfiguration, EnclosureModelView>();
            foreach (uint enclID in enclosureIDs)
            {
                EnclosureModelView enclosureModelView = ModelViewCache.GetModelView(enclID, typeof(EnclosureModelView)) as EnclosureModelView;

                // Each enclosure is keyed by the configuration of its first device, so every
                // listed enclosure needs at least one device.
                this.loadWiringEnclosureModelViewMap.Add(DeviceModelViewBase.GetWiringReportConfiguration(enclosureModelView.DeviceModelViewCollection[0]), enclosureModelView);
            }
        }
    }
}
