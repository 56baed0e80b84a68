/*
 * Describes a shade level to send or receive: a level in hundredths of a percent and an
 * IsHyperionEnable flag. Both are nullable and stored in the base class's keyed store. Each has a
 * nullable property used for JSON and a non-nullable XML twin guarded by a Specified companion, so
 * unset values are dropped from both formats. ShadeGroupStatus uses it for the level a timed
 * transition will reach.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class ShadeLevel : PropertyValueObjectBase
    {
        public ShadeLevel()
        {
        }

        public ShadeLevel(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Assigns through the setters, so both values land in the keyed store the getters read.
        /// </summary>
        public ShadeLevel(int? level, bool? isHyperionEnable)
        {
            Level = level;
            IsHyperionEnable = isHyperionEnable;
        }

        /// <summary>
        /// Represents the shade level being sent or received. This is a value from 0 to 10,000 that represents shade level in a 0.01% resolution
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public int? Level
        {
            // Worked example: 7,550 stands for 75.50% and 10,000 for 100%. The setter makes no
            // range check, so callers keep the value within 0 to 10,000.
            get { return GetValue<int?>(PropertyType.Level); }
            set { UpdateValue(PropertyType.Level, value); }
        }

        //******************************************************************
        // XmlSerializer XmlElement property for Level, the XmlSerializer always serializes XmlElements for required parameters
        // have to create an extra property with different name and an XmlIgnore attribute.
        //******************************************************************
        [XmlElement(ElementName = "Level")]
        public int LevelForXmlSerializer
        {
            // Reached during XML serialization only when LevelForXmlSerializerSpecified is true,
            // so Value is read only while Level is set.
            get { return Level.Value; }
            set { Level = value; }
        }

        [XmlIgnore]
        public bool LevelForXmlSerializerSpecified
        {
            get { return Level.HasValue; }
        }

        /// <summary>
        /// Status the Hyperion Enable state in the ShadeLevel
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public bool? IsHyperionEnable
        {
            get { return GetValue<bool?>(PropertyType.IsHyperionEnable); }
            set { UpdateValue(PropertyType.IsHyperionEnable, value); }
        }

        //******************************************************************
        // XmlSerializer XmlElement property for IsHyperionEnable, the XmlSerializer always serializes XmlElements for required parameters
        // have to create an extra property with different name and an XmlIgnore attribute.
        //******************************************************************
        [XmlElement(ElementName = "IsHyperionEnable")]
        // ReSharper disable InconsistentNaming
        public Boolean isValidForXmlSerializer
        {
            // The XML element is named IsHyperionEnable even though the property name differs.
            // XmlSerializer pairs this property with isValidForXmlSerializerSpecified by name, so
            // renaming one alone would let an unset flag reach Value and throw.
            get { return IsHyperionEnable.Value; }
            set { IsHyperionEnable = value; }
        }
        // ReSharper restore InconsistentNaming

        [XmlIgnore]
        // ReSharper disable InconsistentNaming
        public bool isValidForXmlSerializerSpecified
        {
            get { return IsHyperionEnable.HasValue; }
        }
        // ReSharper restore InconsistentNaming

        public override bool HasData
        {
            // Either value alone is enough. For example, Level = 0 with no flag still has data,
            // because the test is for null and not for zero.
            get { return base.HasData || (Level != null || IsHyperionEnable != null); }
        }

        public override Object Clone()
        {
            // Both values are nullable value types, so the copy is fully independent of the
            // original.
            return new ShadeLevel( Level ,IsHyperionEnable);
        }
        
        protected override  IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new List<PropertyType>()
                   {
                       PropertyType.Level,
                       PropertyType.IsHyperionEnable,
                   };
        }
    }
}
