/*
 * Represents one XML-mapped conversion from a source model info id to a target one, with optional
 * version and voltage restrictions kept as raw strings. The ids are written as child elements and
 * the restrictions as attributes. Voltage types are parsed into a cached integer list the first
 * time VoltageTypes is read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Belridor.Gulliver.QuantumConverter
{
    /// <summary>
    /// Mapping of a source model info id to a target model info id
    /// </summary>
    public class ModelInfoMapping
    {
        private readonly List<int> voltageTypes;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelInfoMapping"/> class.
        /// </summary>
        public ModelInfoMapping()
        {
            // XmlSerializer uses the parameterless constructor, which starts the strings empty, so
            // an attribute missing from the XML leaves an empty string rather than null.
            voltageTypes = new List<int>();
            SupportedVoltageTypes = string.Empty;
            SupportedVersions = string.Empty;
            NotSupportedVersions = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelInfoMapping"/> class.
        /// </summary>
        /// <param name="soureModelInfoId">Source model info id</param>
        /// <param name="targetModelInfoId">Target model info id</param>
        /// <param name="supportedVersions">Supported versions</param>
        /// <param name="rawVoltageTypes">Comma separated voltage types</param>
        /// <param name="notSupportedVersions">Not supported versions</param>
        public ModelInfoMapping(uint soureModelInfoId, uint targetModelInfoId, string supportedVersions, string rawVoltageTypes, string notSupportedVersions)
            : this()
        {
            // Chaining to this() first creates the voltage list; the arguments then overwrite the
            // empty strings and may themselves be null.
            SoureModelInfoId = soureModelInfoId;
            TargetModelInfoId = targetModelInfoId;
            SupportedVersions = supportedVersions;
            SupportedVoltageTypes = rawVoltageTypes;
            NotSupportedVersions = notSupportedVersions;
        }

        [XmlElement("SoureModelInfoId")]
        public uint SoureModelInfoId { get; set; }

        [XmlElement("TargetModelInfoId")]
        public uint TargetModelInfoId { get; set; }

        [XmlAttribute("SupportedVersions")]
        public string SupportedVersions { get; set; }

        [XmlAttribute("NotSupportedVersions")]
        public string NotSupportedVersions { get; set; }

        [XmlAttribute("SupportedVoltageTypes")]
        public string SupportedVoltageTypes { get; set; }

        /// <summary>
        /// The parsed supported voltage types
        /// </summary>
        public List<int> VoltageTypes
        {
            get
            {
                // Parsing runs only while the cached list is empty. After the first successful
                // parse, a later change to SupportedVoltageTypes is not reflected, and a null or
                // empty string gives an empty list.
                if (!string.IsNullOrEmpty(SupportedVoltageTypes) && !voltageTypes.Any())
                {
                    InitializeVoltageTypes();
                }
                return voltageTypes;
            }
        }

        /// <summary>
        /// The not supported versions, or an empty string
        /// </summary>
        public string NotSupportedQuantumVersions
        {
            get
            {
                // Turns a null NotSupportedVersions into an empty string and returns any other
                // value unchanged.
                if (!string.IsNullOrEmpty(NotSupportedVersions))
                {
                    return NotSupportedVersions;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Parses the comma separated voltage types
        /// </summary>
        private void InitializeVoltageTypes()
        {
            foreach (string voltageType in SupportedVoltageTypes.Split(','))
            {
                // Each comma-separated part is trimmed and parsed, so "1, 2" yields [1, 2]. A part
                // that is not an integer, including the empty one in "1,,2", makes int.Parse throw
                // FormatException.
                voltageTypes.Add(int.Parse(voltageType.Trim()));
            }
        }
    }
}
