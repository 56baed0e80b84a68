/*
 * Holds an optional minimum light level and its type for a switch leg, keeping both in the base
 * property dictionary under two keys. Each value has separate shapes for the two serialisers. The
 * type goes out as a string to both XML and JSON. The level is a nullable int for JSON and a plain
 * int guarded by a Specified flag for XML. An unset value is therefore left out of either output
 * rather than written as empty or nil.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation
{
    /// <summary>
    /// value object for use with ResourceCommuniqueBody
    /// </summary>
    [XmlType, DataContract]
    public class MinimumLightLevelAndType : PropertyValueObjectBase
    {
        #region Constructors

        public MinimumLightLevelAndType() : base(){}
        public MinimumLightLevelAndType(PropertyValueDictionary values) : base(values){}
        /// <summary>
        /// Sends both arguments through the property setters, so they land in the same dictionary
        /// keys that later assignments use.
        /// </summary>
        public MinimumLightLevelAndType(MinimumLightLevelType? minimumLightLevelType, int? level)
        {
            MinimumLightLevelType = minimumLightLevelType;
            Level = level;
        }

        #endregion Constructors

        #region Properties

        [XmlIgnore]
        public MinimumLightLevelType? MinimumLightLevelType
        {
            get { return GetValue<MinimumLightLevelType?>(PropertyType.MinimumLightLevelType); }
            set { UpdateValue(PropertyType.MinimumLightLevelType, value); }
        }

        [XmlElement(ElementName = "MinimumLightLevelType")]
        [DataMember(Name = "MinimumLightLevelType", EmitDefaultValue = false)]
        public string MinimumLightLevelTypeForSerialization
        {
            // Returns null when no type is set, so JSON (EmitDefaultValue off) and XML both leave
            // the MinimumLightLevelType element out.
            get
            {
                if (!MinimumLightLevelType.HasValue)
                    return null;

                return MinimumLightLevelType.Value.ToIntegrationString();
            }
            set
            {
                // Null or empty text clears the type instead of being parsed, so an empty element
                // read back leaves MinimumLightLevelType unset.
                if (String.IsNullOrEmpty(value))
                {
                    MinimumLightLevelType = null;
                    return;
                }

                MinimumLightLevelType = value.ParseIntegrationString<MinimumLightLevelType>();
            }
        }

        /// <summary>
        /// JSON carries the level through this nullable member; XML ignores it and uses
        /// LevelForXmlSerializer instead.
        /// </summary>
        [XmlIgnore, DataMember(EmitDefaultValue = false)]
        public int? Level
        {
            get { return GetValue<int?>(PropertyType.MinimumLightLevel); }
            set { UpdateValue(PropertyType.MinimumLightLevel, value); }
        }

        [XmlElement(ElementName = "Level")]
        public int LevelForXmlSerializer
        {
            // Reading Value would throw when Level is null, but the XML serialiser skips this
            // getter whenever LevelForXmlSerializerSpecified is false. Example: Level 40 writes a
            // Level element of 40, while a null Level writes no element.
            get { return Level.Value; }
            set { Level = value; }
        }

        /// <summary>
        /// There is no setter; after reading XML the flag becomes true because the
        /// LevelForXmlSerializer setter assigned Level.
        /// </summary>
        [XmlIgnore]
        public bool LevelForXmlSerializerSpecified
        {
            get { return Level.HasValue; }
        }

        #endregion Properties

        #region Protected/Public methods

        /// <summary>
        /// A level of 0 still counts as data, since only HasValue is tested.
        /// </summary>
        public override bool HasData
        {
            get 
            {
                return 
                    base.HasData || 
                    MinimumLightLevelType.HasValue || 
                    Level.HasValue; 
            }
        }

        /// <summary>
        /// Both values are nullable value types, so the copy shares no state with the original for
        /// these two properties.
        /// </summary>
        public override object Clone()
        {
            return new MinimumLightLevelAndType(MinimumLightLevelType, Level);
        }
        
        /// <summary>
        /// Lists the two keys the property accessors read and write; a new property needs its key
        /// added here as well.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] 
            { 
                PropertyType.MinimumLightLevelType, 
                PropertyType.MinimumLightLevel 
            };
        }

        #endregion Protected/Public methods
    }
}
