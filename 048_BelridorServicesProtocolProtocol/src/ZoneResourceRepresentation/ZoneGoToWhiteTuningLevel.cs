/*
 * Carries a request to move one zone to a white-tuning level, holding a zone reference and a
 * WhiteTuningLevel in the base class's property store under the Zone and WhiteTuningLevel keys.
 * Each value is exposed three ways: a plain property that XmlSerializer writes as an element, a
 * Specified flag that XmlSerializer checks before writing it, and a ForJson property that
 * DataContractSerializer leaves out when it returns null. Both flags require the nested object to
 * be non-null and to report HasData, so an empty nested object is left out of both formats.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType("ZoneGoToWhiteTuningLevel")]
    [DataContract(Name = "ZoneGoToWhiteTuningLevel")]
    public class ZoneGoToWhiteTuningLevel : PropertyValueObjectBase
    {
        public ZoneGoToWhiteTuningLevel()
        {
        }

        public ZoneGoToWhiteTuningLevel(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Both values are assigned through the property setters, so they end up in the base
        /// property store like any other update.
        /// </summary>
        public ZoneGoToWhiteTuningLevel(ZoneHyperReference zoneHyperReference, WhiteTuningLevel whiteTuningLevel)
        {
            Zone = zoneHyperReference;
            WhiteTuningLevel = whiteTuningLevel;
        }

        [XmlElement]
        public ZoneHyperReference Zone { get { return GetValue<ZoneHyperReference>(PropertyType.Zone); } set { UpdateValue(PropertyType.Zone, value); } }
        [XmlIgnore] public bool ZoneSpecified { get { return Zone != null && Zone.HasData; } }
        [XmlIgnore]
        [DataMember(Name = "Zone", EmitDefaultValue = false)]
        public ZoneHyperReference ZoneForJsonSerializer { get { return ZoneSpecified ? Zone : null; } set { Zone = value; } }

        [Annotation.StatusProperty(true)]
        [XmlElement]
        public WhiteTuningLevel WhiteTuningLevel { get { return GetValue<WhiteTuningLevel>(PropertyType.WhiteTuningLevel); } set { UpdateValue(PropertyType.WhiteTuningLevel, value); } }
        [XmlIgnore] public bool WhiteTuningLevelSpecified { get { return WhiteTuningLevel != null && WhiteTuningLevel.HasData; } }
        [XmlIgnore]
        [DataMember(Name = "WhiteTuningLevel", EmitDefaultValue = false)]
        public WhiteTuningLevel WhiteTuningLevelForJsonSerialization { get { return WhiteTuningLevelSpecified ? WhiteTuningLevel : null; } set { WhiteTuningLevel = value; } }

        public override bool HasData
        {
            get
            {
                return base.HasData || ZoneSpecified || WhiteTuningLevelSpecified;
            }
        }

        /// <summary>
        /// Zone is cloned whenever it is non-null, but the level is cloned only when it has data,
        /// so an empty level becomes null in the copy.
        /// </summary>
        public override object Clone()
        {
            return new ZoneGoToWhiteTuningLevel(
                Zone == null ? null : (ZoneHyperReference)Zone.Clone(),
                WhiteTuningLevelSpecified ? (WhiteTuningLevel)WhiteTuningLevel.Clone() : null
                );
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.Zone, PropertyType.WhiteTuningLevel };
        }
    }
}
