/*
 * Data contracts for a version check. The request carries the product type, the installed version
 * and optional login details. The response says whether the server holds a newer version and
 * describes that version.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
    [DataContract]
    public class ApplicationInfoDto
    {
        [DataMember]
        public string ProductType { get; set; }

        [DataMember]
        public ProductVersion Version { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public bool IsLoginRequired { get; set; }
    }

    [DataContract]
    public class ApplicationInfoResponseDto
    {
        [DataMember]
        public bool IsNewVersionAvailable{ get; set; }

        [DataMember]
        public string ProductType { get; set; }

        /// <summary>
        /// The version object carries its own XML element names, and its derived TotalVersion is
        /// kept out of the data contract.
        /// </summary>
        [DataMember]
        public ProductVersion LatestVersionOnServer { get; set; }
    }
}
