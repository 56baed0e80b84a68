namespace Belridor.Gulliver.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// This is a Project BOM Data, which contains the information about BOM Products and Backslot Information
    /// </summary>
    [DataContract]
    public class ProjectBOMDto
    {
        /// <summary>
        /// Represents System category 
        /// </summary>
        [DataMember]

        public readonly String SystemCategory = "Commercial";
        /// <summary>
        /// The project name
        /// </summary>
        [DataMember]
        public string ProjectName { get; set; }

        /// <summary>
        /// The project id
        /// </summary>
        [DataMember]
        public int ProjectId { get; set; }

        /// <summary>
        /// The Quote Name
        /// </summary>
        [DataMember]
        public string QuoteName { get; set; }

        /// <summary>
        /// The Quote number
        /// </summary>
        [DataMember]
        public int QuoteNumber { get; set; }

        /// <summary>
        /// The Revision id
        /// </summary>
        [DataMember]
        public int RevisionId { get; set; }

        /// <summary>
        /// The Project location text
        /// </summary>
        [DataMember]
        public string City { get; set; }

        /// <summary>
        /// Project location state
        /// </summary>
        [DataMember]
        public string State { get; set; }

        /// <summary>
        /// Project location country
        /// </summary>
        [DataMember]
        public string Country { get; set; }

        /// <summary>
        /// List of all BOM products
        /// </summary>
        [DataMember]
        public List<ProductDto> ProductList { get; set; }

        /// <summary>
        /// Currency
        /// </summary>
        [DataMember]
        public string Currency = "USD";

        /// <summary>
        /// User Id
        /// </summary>
        [DataMember]
        public string UserId { get; set; }

        /// <summary>
        /// The Sales Force Opportunity Id
        /// </summary>
        [DataMember]
        public string Opportunity_SFDC_ID { get; set; }

        /// <summary>
        /// Gets or sets the design option_ ID.
        /// </summary>
        /// <value>
        /// The design option_ ID.
        /// </value>
        [DataMember]
        public Guid? DesignOption_ID { get; set; }
    }
}
