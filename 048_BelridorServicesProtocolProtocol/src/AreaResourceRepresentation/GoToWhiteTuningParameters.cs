/*
 * Carries a target white tuning level and a fade for moving an area to that level. Both are stored
 * in the base property dictionary. Each one is written as an XML element only when its Specified
 * flag holds, and reaches JSON through a twin property that returns null otherwise. Fade is a
 * string that counts as present only when non-empty. The level counts only when it is non-null and
 * reports data.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [XmlType(TypeName = "GoToWhiteTuningParameters")]
    [DataContract(Name = "GoToWhiteTuningParameters")]
    public class GoToWhiteTuningParameters : PropertyValueObjectBase
    {
        public GoToWhiteTuningParameters()
        {
        }

        public GoToWhiteTuningParameters(PropertyValueDictionary values) : base(values)
        {
        }

        public GoToWhiteTuningParameters(WhiteTuningLevel whiteTuningLevel, string fade) : this(null)
        {
            WhiteTuningLevel = whiteTuningLevel;
            Fade = fade;
        }

        [XmlElement]
        public string Fade
        {
            get { return GetValue<string>(PropertyType.Fade); }
            set { UpdateValue(PropertyType.Fade, value); }
        }

        [XmlIgnore]
        public bool FadeSpecified
        {
            // An empty string is treated like null, so it is neither serialized nor counted by
            // HasData.
            get { return !string.IsNullOrEmpty(Fade);  }
        }

        [XmlIgnore]
        [DataMember(Name = "Fade", EmitDefaultValue = false)]
        public string FadeForJsonSerializer
        {
            get { return FadeSpecified ? Fade : null; }
            set { Fade = value; }
        }

        [StatusProperty(true)]
        [XmlElement]
        public WhiteTuningLevel WhiteTuningLevel
        {
            get { return GetValue<WhiteTuningLevel>(PropertyType.WhiteTuningLevel); }
            set { UpdateValue(PropertyType.WhiteTuningLevel, value); }
        }
        
        [XmlIgnore]
        public bool WhiteTuningLevelSpecified
        {
            get { return WhiteTuningLevel != null && WhiteTuningLevel.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "WhiteTuningLevel", EmitDefaultValue = false)]
        public WhiteTuningLevel WhiteTuningLevelForJsonSerialization
        {
            get
            {
                // Null keeps the member out of JSON because EmitDefaultValue is false.
                return WhiteTuningLevelSpecified ? WhiteTuningLevel : null;
            }
            set
            {
                WhiteTuningLevel = value;
            }
        }

        public override bool HasData
        {
            get { return base.HasData || FadeSpecified || WhiteTuningLevelSpecified; }
        }

        public override object Clone()
        {
            // A level without data becomes null in the copy instead of being cloned. Fade is an
            // immutable string and is passed through unchanged.
            return new GoToWhiteTuningParameters(WhiteTuningLevelSpecified ? (WhiteTuningLevel) WhiteTuningLevel.Clone() : null,
                Fade
                );
        }

        protected override
            IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                              {
                                  PropertyType.WhiteTuningLevel, 
                                  PropertyType.Fade
                              };
        }
    }
}
