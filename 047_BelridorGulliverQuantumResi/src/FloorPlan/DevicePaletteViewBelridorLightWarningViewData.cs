/*
 * Holds one warning line built from a flag and a message, which is either looked up from a string
 * key or passed in as text. Its DismissWarning does nothing, so dismissing the popup leaves the
 * underlying condition unchanged and the next rebuild creates the same entry.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Create warning data for the belridor light
    /// </summary>
    public class DevicePaletteViewBelridorLightWarningViewData : IDevicePaletteViewWarningViewData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DevicePaletteViewBelridorLightWarningViewData"/> class.
        /// </summary>
        /// <param name="showWarning">Boolean value to show warning or not</param>
        /// <param name="messageStringKey">Warning message string key</param>
        internal DevicePaletteViewBelridorLightWarningViewData(bool? showWarning, I18NStringKey messageStringKey)
        {
            this.ShowWarning = showWarning;
            // The text is looked up once at construction and stored, not read again later.
            this.WarningMessage = VisualIdManager.GetManager().GetString(messageStringKey);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicePaletteViewBelridorLightWarningViewData"/> class.
        /// </summary>
        /// <param name="showWarning">Boolean value to show warning or not</param>
        /// <param name="message">message string</param>
        internal DevicePaletteViewBelridorLightWarningViewData(bool? showWarning, string message)
        {
            this.ShowWarning = showWarning;
            // The text is stored exactly as given, with no key lookup.
            this.WarningMessage = message;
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
        }
    }
}
