/*
 * Extension methods on SerialNumberState: one decides whether a state counts as valid, and the
 * other turns a state into localized text for display in the report culture.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Text;

namespace Belridor.Gulliver.DomainObjects
{
    public static class SerialNumberStateExtensionMethods
    {
        /// <summary>
        /// Only Verified and EnteredButNotVerified count as valid; VerificationNeeded and
        /// ActivatedWithNoSerialNumber return false, even though ActivatedWithNoSerialNumber shares
        /// the verified display text.
        /// </summary>
        public static bool IsValid(this SerialNumberState serialNumberState)
        {
            return serialNumberState == SerialNumberState.Verified ||
                   serialNumberState == SerialNumberState.EnteredButNotVerified;
        }


        /// <summary>
        /// Returns a localized string which is displayed in UI to indicate the state of the serial number
        /// </summary>
        /// <param name="serialNumberState">State of the serial number</param>
        ///  <returns>Localized form of serial number state</returns>
        public static string GetDisplayString(this SerialNumberState serialNumberState)
        {
            // States come in pairs: EnteredButNotVerified and VerificationNeeded both show the
            // verification-needed text, Verified and ActivatedWithNoSerialNumber both show the
            // verified text, and any other value falls through to the unknown-state text.
            switch (serialNumberState)
            {
                case SerialNumberState.EnteredButNotVerified:
                    return VisualIdManager.GetManager().GetString(I18NStringKey.Verification_Needed_ActivatedWithSerial, ReportUtilities.ReportCultureInfo);

                case SerialNumberState.VerificationNeeded:
                    return VisualIdManager.GetManager().GetString(I18NStringKey.Verification_Needed_ActivatedWithSerial, ReportUtilities.ReportCultureInfo);

                case SerialNumberState.Verified:
                    return VisualIdManager.GetManager().GetString(I18NStringKey.Verified_Activated, ReportUtilities.ReportCultureInfo);

                case SerialNumberState.ActivatedWithNoSerialNumber:
                    return VisualIdManager.GetManager().GetString(I18NStringKey.Verified_Activated, ReportUtilities.ReportCultureInfo);

                default:
                    return VisualIdManager.GetManager().GetString(I18NStringKey.Unknown_State, ReportUtilities.ReportCultureInfo);

            }
        }
    }

}
