namespace Belridor.Gulliver.Infrastructure
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Country List Dto which holds the country object from LCS
    /// </summary>
    [DataContract]
    public class CountryListDto : QTTDtoBase
    {
        /// <summary>
        /// Countries array
        /// </summary>
        [DataMember(Name = "CountryName")]
        public string[] Countries { get; set; }
    }
}
