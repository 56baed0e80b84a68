/*
 * Collects per-quote analytics flags in one shared instance and turns them into two logged events.
 * Quote code sets the flags and lists as the user edits panel IDs and custom devices, then calls
 * SendAnalyticsForPanelID or SendAnalyticsForCustomDevices; each sends nothing unless its own gate
 * flag is set. Both events carry the project's processor families from GetQuoteSystemTypes and the
 * current user type. OnCleanUp returns everything to its empty state for the next quote.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Quotes
{
    public class QuoteAnalyticsManager : Singleton<QuoteAnalyticsManager>
    {
        /// <summary>
        /// Private, so code outside the class can't create one with new. The collections start
        /// empty rather than null, so the send methods and OnCleanUp can call Any and Clear on them
        /// directly.
        /// </summary>
        private QuoteAnalyticsManager()
        {
            CustomDevice_DeviceTypes = new List<string>();
            PanelID_DeviceTypes = new List<string>();
            PanelIDsInArea = new Dictionary<uint, List<string>>();                    
        }

        public bool PanelID_IsSameAsName { get; set; }
        public Dictionary<uint, List<string>> PanelIDsInArea { get; set; }
        public bool PanelID_IsDuplicateInArea { get; set; }
        public List<string> PanelID_DeviceTypes { get; set; }
        public List<string> CustomDevice_DeviceTypes { get; set; }
        public bool CustomDevice_IsAutoCustomDescription { get; set; }
        public bool CustomDevice_IsCustomDescriptionEntered { get; set; }
        public bool HasCustomDevices { get; set; }
        public bool IsPanelIdEntered { get; set; }
        public string UserType
        {
            get
            {
                // Read fresh from the current user on every call, so it needs no reset in
                // OnCleanUp.
                return UserManager.Instance.GetCurrentUser().IsBelridorUser ? "QTT" : "Rep";
            }
        }

        public void SendAnalyticsForPanelID()
        {
            // This flag alone decides whether an event is sent. The other panel flags are reported
            // as the strings Yes or No, and the device types are joined with a bare comma, which
            // gives an empty string when the list is empty.
            if (IsPanelIdEntered)
            { 
                DaldeVoUtilities.LogAppCenterEvent("Panel ID Saved", new Dictionary<string, string>()
                {
                    {"Is Same As Name", PanelID_IsSameAsName ? "Yes" : "No"},
                    {"Is Duplicate In Area", PanelID_IsDuplicateInArea ? "Yes" : "No" },
                    {"Device Type", PanelID_DeviceTypes.Any() ? string.Join(",", PanelID_DeviceTypes) : string.Empty },
                    {"System Type", GetQuoteSystemTypes() },
                    {"User Type", UserType }
                });
            }
        }

        public void SendAnalyticsForCustomDevices()
        {
            if (HasCustomDevices)
            {
                DaldeVoUtilities.LogAppCenterEvent("Has Custom Devices", new Dictionary<string, string>
                {
                    {"Device Type", CustomDevice_DeviceTypes.Any() ? string.Join(",", CustomDevice_DeviceTypes) : string.Empty},
                    {"Is Third Party", "No" }, //As of release 1(Sept2023) Third Party devices are not available
                    {"Is Auto Custom Description", CustomDevice_IsAutoCustomDescription ? "Yes" : "No" },
                    {"Is Custom Description Entered", CustomDevice_IsCustomDescriptionEntered ? "Yes" : "No" },
                    {"System Type", GetQuoteSystemTypes() },
                    {"User Type", UserType }
                }
                );
            }
        }
         
        /// <summary>
        /// Checks four processor families in a fixed order and joins the matches with a comma and a
        /// space, unlike the comma-only device lists. If only the first and third checks pass,
        /// those two names come out in that order; with no match the result is the empty string.
        /// </summary>
        public string GetQuoteSystemTypes()
        {
            string quoteSystemTypes = string.Empty;
            var quoteProcessorTypes = new List<string>();

            if (QuantumLicenseManager.Instance.DoesProjectContainAthenaProcessor)
                quoteProcessorTypes.Add("Athena");

            if (QuantumLicenseManager.Instance.IsProjectContainsQuantumProcessor)
                quoteProcessorTypes.Add("Quantum");

            if (QuantumLicenseManager.Instance.IsProjectContainsViveProcessor)
                quoteProcessorTypes.Add("Vive");

            if(QuantumLicenseManager.Instance.IsProjectContainsMyRoomProcessor)
                quoteProcessorTypes.Add("myRoom");

            if (quoteProcessorTypes.Any())
                quoteSystemTypes = string.Join(", ", quoteProcessorTypes);

            return quoteSystemTypes;
        }

        /// <summary>
        /// Clears the lists and the dictionary in place instead of replacing them, so any reference
        /// already taken to them also sees the empty state.
        /// </summary>
        protected override void OnCleanUp()
        {
            PanelID_IsSameAsName = false;
            PanelID_IsDuplicateInArea = false;
            PanelID_DeviceTypes.Clear();
            CustomDevice_DeviceTypes.Clear();
            CustomDevice_IsAutoCustomDescription = false;
            CustomDevice_IsCustomDescriptionEntered = false;
            PanelIDsInArea.Clear();
            HasCustomDevices = false;
            IsPanelIdEntered = false;

            base.OnCleanUp();
        }
    }
}
