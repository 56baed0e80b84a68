namespace Belridor.Gulliver.Infrastructure
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Product class for BOM data transfer object
    /// </summary>
    [DataContract]
    public class ProductDto
    {
        /// <summary>
        /// Product type
        /// </summary>
        [DataMember(Name = "ProductType")]
        public QTTItemType ItemType { get; set; }

        /// <summary>
        /// Product name
        /// </summary>
        [DataMember(Name = "ProductName")]
        public string ItemName { get; set; }

        /// <summary>
        /// Product quantity
        /// </summary>
        [DataMember]
        public int Quantity { get; set; }

        /// <summary>
        /// Line mark
        /// </summary>
        [DataMember]
        public string LineMark { get; set; }

        /// <summary>
        /// Panel Id
        /// </summary>
        [DataMember]
        public string PanelId { get; set; }
    }
}
