/*
 * Plain serializable shapes for an address and a product version. The version maps each property
 * to a named XML element and derives a System.Version from its numeric parts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
    /// <summary>
    /// None of these properties carry attributes, so their XML element names come from the property
    /// names.
    /// </summary>
    public class AddressDetails
    {
        public string City { get; set; }

        public string Country { get; set; }

        public string State { get; set; }

        public string Street { get; set; }

        public string ZipCode { get; set; }
    }

    public class ProductVersion
    {
        [XmlElement(ElementName = "Major")]
        public Int16 Major { get; set; }

        [XmlElement(ElementName = "Minor")]
        public Int16 Minor { get; set; }

        /// <summary>
        /// IsNullable makes a missing Build or Revision serialize as an explicit nil element
        /// instead of being left out.
        /// </summary>
        [XmlElement(ElementName = "Build", IsNullable = true)]
        public Int16? Build { get; set; }

        [XmlElement(ElementName = "Revision", IsNullable = true)]
        public Int16? Revision { get; set; }

        [XmlElement(ElementName = "DownloadPath")]
        public string DownloadPath { get; set; }

        /// <summary>
        /// Serialized as a Features element that wraps one Feature element per item.
        /// </summary>
        [XmlArray(ElementName = "Features"), XmlArrayItem("Feature")]
        public List<Feature> Features { get; set; }

        [XmlElement(ElementName = "ReleaseNotePath")]
        public string ReleaseNotePath { get; set; }

        [XmlElement(ElementName = "InstallForcefully")]
        public bool InstallForcefully { get; set; }

        /// <summary>
        /// Computed on every read and excluded from both serializers. Revision counts only when
        /// Build is present, so Major 2, Minor 1, no Build and Revision 5 gives 2.1. A negative
        /// Major, Minor, Build or Revision makes the Version constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public Version TotalVersion
        {
            get
            {
                Version version = null;

                if (Build.HasValue)
                {
                    if (Revision.HasValue)
                    {
                        version = new Version(Major, Minor, Build.Value, Revision.Value);
                    }
                    else
                    {
                        version = new Version(Major, Minor, Build.Value);
                    }
                }
                else
                {
                    version = new Version(Major, Minor);
                }

                return version;
            }
        }
    }
}
