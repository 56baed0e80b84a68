using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents metadata container for contact information.
    /// Facilitates data serialization/deserialization (JSON).
    /// </summary>
    public class ContactInformationMetaData
    {
        /// <summary>
        /// Gets or sets the unique user ID associated with the contact.
        /// </summary>
        [JsonProperty]
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets the email address of the contact.
        /// </summary>
        [JsonProperty]
        public string EmailAddress { get; set; }

        /// <summary>
        /// Gets or sets the physical address of the contact.
        /// </summary>
        [JsonProperty]
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets the primary phone number.
        /// </summary>
        [JsonProperty]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets the name of the contact's company or organization.
        /// </summary>
        [JsonProperty]
        public string Company { get; set; }

        /// <summary>
        /// Gets or sets the cell phone number.
        /// </summary>
        [JsonProperty]
        public string CellNumber { get; set; }

        /// <summary>
        /// Gets or sets the website URL of the company.
        /// </summary>
        [JsonProperty]
        public string URL { get; set; }

        /// <summary>
        /// Gets or sets the specific contact person's name within the company.
        /// </summary>
        [JsonProperty]
        public string CompanyContactName { get; set; }

        /// <summary>
        /// Gets or sets the emergency phone number.
        /// </summary>
        [JsonProperty]
        public string EmergencyPhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets the emergency email address.
        /// </summary>
        [JsonProperty]
        public string EmergencyEmailAddress { get; set; }

        /// <summary>
        /// Gets or sets the name of the contact.
        /// </summary>
        [JsonProperty]
        public string ContactName { get; set; }

        /// <summary>
        /// Gets or sets the job title or position of the contact person.
        /// </summary>
        [JsonProperty]
        public string CompanyContactJobTitle { get; set; }

        /// <summary>
        /// Gets or sets the associated project name.
        /// </summary>
        [JsonProperty]
        public string ProjectName { get; set; }

        /// <summary>
        /// Gets or sets additional notes or remarks.
        /// </summary>
        [JsonProperty]
        public string Notes { get; set; }
    }
}
