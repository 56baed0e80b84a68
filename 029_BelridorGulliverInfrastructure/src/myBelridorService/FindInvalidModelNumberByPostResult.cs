namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a class that will hold data from find Invalid Model Number post call
    /// </summary>
    [DataContract]
    public class FindInvalidModelNumberByPostResult
    {
        /// <summary>
        /// Get or Sets Data object containing the list of invalid model numbers
        /// </summary>
        [DataMember(Name = "Data")]
        public string[] Data { get; set; }

        /// <summary>
        /// Get or Sets Error DTO object
        /// </summary>
        [DataMember(Name = "ErrorDetail")]
        public SpecSheetServiceErrorDto ErrorDetail { get; set; }

        /// <summary>
        /// Get or Sets bool object to indicate if there's an error in the post call
        /// </summary>
        [DataMember(Name = "HasError")]
        public bool HasError { get; set; }
    }
}
