namespace Belridor.Gulliver.Infrastructure
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Project price data returned by the service for a BOM revision
    /// </summary>
    [DataContract]
    public class ProjectPriceDto : QTTDtoBase
    {
        /// <summary>
        /// The project id
        /// </summary>
        [DataMember]
        public int ProjectId { get; set; }

        /// <summary>
        /// The Quote number
        /// </summary>
        [DataMember]
        public int QuoteNumber { get; set; }

        /// <summary>
        /// The Revision number
        /// </summary>
        [DataMember]
        public int RevisionNumber { get; set; }

        /// <summary>
        /// Total amount
        /// </summary>
        [DataMember]
        public decimal TotalAmount { get; set; }
    }
}
