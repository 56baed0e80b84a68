/*
 * Carries one light level as a string in the base dictionary under PropertyType.Level. JSON uses
 * the Level property itself. XML uses LevelForJsonSerializer, which writes a Level element despite
 * its name. An empty string counts as absent for both serializers and for HasData.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    [XmlType]
    [DataContract]
    public class LightLevelParameters : PropertyValueObjectBase
    {
        #region CONTSTRUCTOR

        public LightLevelParameters()
        {
        }

        public LightLevelParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        #endregion CONTSTRUCTOR

        #region PROPERTIES

        #region Level

        /// <summary>
        /// Only JSON sees this property; it is left out when null. XmlSerializer ignores it and
        /// uses the member below.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public string Level
        {
            get { return GetValue<string>(PropertyType.Level); }
            set { UpdateValue(PropertyType.Level, value); }
        }

        [XmlIgnore]
        public bool LevelSpecified
        {
            // An empty string counts as absent, the same as null.
            get { return !string.IsNullOrEmpty(Level); }
        }

        // There is a limitation to [XmlElement(IsNullable="true")] so that 
        // we are using the Optional design pattern: 
        // property-specified value for Serialization
        [XmlElement(ElementName = "Level")]
        public string LevelForJsonSerializer
        {
            // XmlSerializer leaves out null string elements, so returning null for an empty Level
            // keeps the Level element out of the XML.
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

        #endregion PROPERTIES

        #region OVERRIDES

        public override bool HasData
        {
            get
            {
                if (base.HasData)
                {
                    return true;
                }
                // A non-empty Level is the only value of this class that counts as data.
                if (LevelSpecified)
                {
                    return true;
                }
                return false;
            }
        }

        public override object Clone()
        {
            // The copy is set through an object initializer after the parameterless constructor
            // runs. string.Clone returns the same instance, which is harmless because strings
            // cannot be changed in place.
            return new LightLevelParameters { Level = Level == null ? null : (string)Level.Clone() };
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.Level,
            };
        }

        #endregion OVERRIDES
    }
}
