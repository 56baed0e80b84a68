/*
 * Holds the parameters of a scene command: scene number, level, fade, delay and a dimmed flag,
 * each stored in the base dictionary under a PropertyType key. The nullable int and bool cannot be
 * written as optional XML elements directly. Each therefore has a non-nullable twin plus a
 * Specified flag for XmlSerializer, while the nullable property itself is the JSON member. The
 * string values are plain XML elements whose Specified flags treat empty as absent. Their JSON
 * twins return null for empty strings so the member is left out.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    [XmlType]
    [DataContract]
    public class SceneParameters : PropertyValueObjectBase
    {
        #region CONTSTRUCTOR

        public SceneParameters()
        {
        }

        public SceneParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Chains to the dictionary constructor with null, then stores each argument through its
        /// property.
        /// </summary>
        public SceneParameters(
            int? sceneNumber, string level, string fade, string delay, bool? isDimmed)
            : this(null)
        {
            SceneNumber = sceneNumber;
            Level = level;
            Fade = fade;
            Delay = delay;
            IsDimmed = isDimmed;
        }

        #endregion CONTSTRUCTOR

        #region PROPERTIES

        #region SceneNumber

        /// <summary>
        /// Only JSON sees this property; it is left out when null. XML uses
        /// SceneNumberForXmlSerializer instead.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? SceneNumber
        {
            get { return GetValue<int?>(PropertyType.SceneNumber); }
            set { UpdateValue(PropertyType.SceneNumber, value); }
        }

        // There is a limitation to [XmlElement(IsNullable="true")] so that 
        // we are using the work-around;
        // property-specified value for Serialization
        [XmlElement(ElementName = "SceneNumber")]
        public int SceneNumberForXmlSerializer
        {
            // XmlSerializer reads this getter only when SceneNumberForXmlSerializerSpecified is
            // true. Any other read while SceneNumber is null throws InvalidOperationException.
            get { return SceneNumber.Value; }
            set { SceneNumber = value; }
        }

        [XmlIgnore]
        public bool SceneNumberForXmlSerializerSpecified
        {
            // This flag has no setter, so on deserialization the scene number counts as present
            // once the setter above has stored it.
            get { return SceneNumber != null; }
        }

        #endregion SceneNumber

        #region Level

        [XmlElement]
        public string Level
        {
            get { return GetValue<string>(PropertyType.Level); }
            set { UpdateValue(PropertyType.Level, value); }
        }

        [XmlIgnore]
        public bool LevelSpecified
        {
            // An empty string counts as absent, so XML writes no Level element for an empty string
            // or for null.
            get { return !string.IsNullOrEmpty(Level); }
        }

        // There is a limitation to [XmlElement(IsNullable="true")] so that 
        // we are using the Optional design pattern: 
        // property-specified value for Serialization
        [XmlIgnore]
        [DataMember(Name = "Level", EmitDefaultValue = false)]
        public string LevelForJsonSerializer
        {
            // Returns null for an empty Level, so EmitDefaultValue=false leaves it out of JSON.
            get
            {
                if (LevelSpecified)
                {
                    return Level;
                }
                return null;
            }
            set { Level = value; }
        }

        #endregion Level

        #region Fade

        [XmlElement]
        public string Fade
        {
            get { return GetValue<string>(PropertyType.Fade); }
            set { UpdateValue(PropertyType.Fade, value); }
        }

        [XmlIgnore]
        public bool FadeSpecified
        {
            // Fade uses the same empty-as-absent rule and JSON twin as Level.
            get { return !string.IsNullOrEmpty(Fade); }
        }

        // There is a limitation to [XmlElement(IsNullable="true")] so that 
        // we are using the Optional design pattern: 
        // property-specified value for Serialization
        [XmlIgnore]
        [DataMember(Name = "Fade", EmitDefaultValue = false)]
        public string FadeForJsonSerializer
        {
            get
            {
                if (FadeSpecified)
                {
                    return Fade;
                }
                return null;
            }
            set { Fade = value; }
        }

        #endregion Fade

        #region Delay

        [XmlElement]
        public string Delay
        {
            get { return GetValue<string>(PropertyType.Delay); }
            set { UpdateValue(PropertyType.Delay, value); }
        }

        [XmlIgnore]
        public bool DelaySpecified
        {
            // Delay uses the same empty-as-absent rule and JSON twin as Level.
            get { return !string.IsNullOrEmpty(Delay); }
        }

        // There is a limitation to [XmlElement(IsNullable="true")] so that 
        // we are using the Optional design pattern: 
        // property-specified value for Serialization
        [XmlIgnore]
        [DataMember(Name = "Delay", EmitDefaultValue = false)]
        public string DelayForJsonSerializer
        {
            get
            {
                if (DelaySpecified)
                {
                    return Delay;
                }
                return null;
            }
            set { Delay = value; }
        }

        #endregion Delay

        #region IsDimmed

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? IsDimmed
        {
            get { return GetValue<bool?>(PropertyType.IsDimmed); }
            set { UpdateValue(PropertyType.IsDimmed, value); }
        }

        // There is a limitation to [XmlElement(IsNullable="true")] so that 
        // we are using the work-around;
        // property-specified value for Serialization
        [XmlElement(ElementName = "IsDimmed")]
        public bool IsDimmedForXmlSerializer
        {
            // Like SceneNumberForXmlSerializer, this getter throws if read while IsDimmed is null,
            // and XmlSerializer reads it only when the flag below is true.
            get { return IsDimmed.Value; }
            set { IsDimmed = value; }
        }

        [XmlIgnore]
        public bool IsDimmedForXmlSerializerSpecified
        {
            get { return IsDimmed != null; }
        }

        #endregion IsDimmed

        #endregion PROPERTIES

        public override bool HasData
        {
            get
            {
                if (base.HasData)
                {
                    return true;
                }
                // IsDimmed is checked here too, so an instance with only IsDimmed set reports data
                // even if the base does not.
                if (SceneNumber.HasValue || LevelSpecified || DelaySpecified || FadeSpecified
                    || IsDimmed.HasValue)
                {
                    return true;
                }
                return false;
            }
        }

        #region OVERRIDES

        public override object Clone()
        {
            // All five values are passed through the constructor. The ints and bools are copied by
            // value, and strings cannot be changed in place.
            return new SceneParameters(SceneNumber, Level, Fade, Delay, IsDimmed);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new []
            {
                PropertyType.SceneNumber,
                PropertyType.Level,
                PropertyType.Fade,
                PropertyType.Delay,
                PropertyType.IsDimmed,
            };
        }

        #endregion OVERRIDES
    }
}
