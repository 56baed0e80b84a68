/*
 * Holds the LTE modem warning, whose message is assembled from the project's modem state at
 * construction. The message can hold the missing-modem text, the stale-modem text or both on
 * separate lines, and dismissing it has no effect.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using System;
    using System.Text;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Create warning data for the LTE Modem
    /// </summary>
    public class DevicePaletteViewLTEModemWarningViewData : IDevicePaletteViewWarningViewData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DevicePaletteViewLTEModemWarningViewData"/> class.
        /// </summary>
        /// <param name="showWarning">Boolean value to show warning or not</param>
        internal DevicePaletteViewLTEModemWarningViewData(bool? showWarning)
        {
            this.ShowWarning = showWarning;
            // The message reflects project state at construction time and is not recomputed if
            // that state changes while the popup is open.
            this.WarningMessage = this.GetWarningString();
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

        /// <summary>
        /// To get warning body
        /// </summary>
        /// <returns>Warning body string</returns>
        private string GetWarningString()
        {
            // Starts as null, so when neither condition holds the method returns null rather than
            // an empty string.
            StringBuilder warningBodyString = null;

            if (Project.Fetch().EnableWarningForLTEModem)
            {
                warningBodyString = new StringBuilder($"{VisualIdManager.GetManager().GetString(I18NStringKey.MissingLTEModem)}");
            }

            // Example: with the project flag on and one modem required, the result is the
            // missing-modem text, a newline, then the stale-modem text; with only the requirement,
            // it is the stale-modem text alone.
            if (DomainObjectUtilities.RequiredNumberOfLTEModemsInProject() > 0)
            {
                if (warningBodyString == null)
                {
                    warningBodyString = new StringBuilder($"{VisualIdManager.GetManager().GetString(I18NStringKey.StaleLTEModemWarningMessage)}");
                }
                else
                {
                    warningBodyString.Append(Environment.NewLine);
                    warningBodyString.Append($"{VisualIdManager.GetManager().GetString(I18NStringKey.StaleLTEModemWarningMessage)}");
                }
            }

            return warningBodyString?.ToString();
        }
    }
}
