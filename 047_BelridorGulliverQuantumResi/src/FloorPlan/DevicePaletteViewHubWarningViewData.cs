/*
 * Holds one warning line for the popup, with a message looked up from a string key when it is
 * constructed. Dismissing it turns off the warning flag on every ETP hub template in the project,
 * then redraws the ETP hub enclosure devices on the floor plan so their shapes reflect the change.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using System.Linq;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Create warning data for the Hub
    /// </summary>
    public class DevicePaletteViewHubWarningViewData : IDevicePaletteViewWarningViewData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DevicePaletteViewHubWarningViewData"/> class.
        /// </summary>
        /// <param name="showWarning">Boolean value to show warning or not</param>
        /// <param name="messageStringKey">Warning message string key</param>
        internal DevicePaletteViewHubWarningViewData(bool? showWarning, I18NStringKey messageStringKey)
        {
            this.ShowWarning = showWarning;
            // The message is resolved once, at construction, through the localization manager, and
            // the text is stored rather than looked up again.
            this.WarningMessage = VisualIdManager.GetManager().GetString(messageStringKey);
        }

        /// <summary>
        /// Gets a value indicating whether to show the warning or not
        /// </summary>
        public bool? ShowWarning { get; private set; }

        /// <summary>
        /// Gets a value indicating the warning message
        /// </summary>
        public string WarningMessage { get; private set; }

        /// <summary>
        /// To dismiss a warning
        /// </summary>
        public void DismissWarning()
        {
            // Runs the same way whatever message this instance holds, and leaves this instance's
            // own ShowWarning unchanged; the effect is on the project templates, so the next
            // rebuild creates the ETP hub entry hidden.
            Project.Fetch().ObservableDeviceTemplates.OfType<DeviceTemplateBase>().Where(dt => dt.ModelInfo.IsETPHub()).ForEach((viveTemplate) => viveTemplate.ShowWarning = false);

            this.RefreshDeviceShape();
        }

        /// <summary>
        /// To refresh the device shape in floorplan category
        /// </summary>
        private void RefreshDeviceShape()
        {
            Project.Fetch().GetRootArea().GetAllEnclosureDevices().ForEach((device) =>
            {
                // Devices with no default graphical object are skipped, since they have no shape
                // on the floor plan to update.
                if (device.ModelInfo.IsETPHub() && device.DefaultAssignedGraphicalObject != null)
                {
                    device.DefaultAssignedGraphicalObject.UpdateGraphicalData(true);
                }
            });
        }
    }
}
