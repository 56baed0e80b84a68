/*
 * Describes which way a shade group's panels face, as a compass number and a name, both held in
 * the base class's keyed store. Direction reaches XML through an int wrapper guarded by its
 * Specified flag, and reaches JSON through its own DataMember. Name goes to XML directly and to
 * JSON through a wrapper that yields null when the name is null or empty. HasData and Clone are
 * built from the same two values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    /// <summary>
    ///     Represents a direction which can be used to denote a direction that the 
    ///     window shade panels are facing with respect to the location of the light.
    /// </summary>
    [XmlType]
    [DataContract]
    public class FacingDirection : PropertyValueObjectBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="FacingDirection" /> class.
        /// </summary>
        public FacingDirection()
        {

        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FacingDirection" /> class.
        /// </summary>
        /// <param name="values">values for entity</param>
        public FacingDirection(PropertyValueDictionary values) : base(values)
        {

        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FacingDirection" /> class.
        /// </summary>
        /// <param name="name">name of the facing direction</param>
        /// <param name="direction">direction of the facing direction</param>
        public FacingDirection(string name, int? direction)
        {
            Direction = direction;
            Name = name;
        }

        /// <summary>
        ///     Gets the numerical value that represents the direction to which the shade panels are facing.
        ///     A value of 0 represents North, 90 represents East, 180 represents South, and 270 represents West.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Direction 
        {
            // JSON takes the number straight from here; XML reads it through
            // DirectionForXmlSerializer.
            get { return GetValue<int?>(PropertyType.Direction); }
            set { UpdateValue(PropertyType.Direction, value); }
        }

        /// <summary>
        /// XML face of Direction. XmlSerializer checks DirectionForXmlSerializerSpecified before
        /// reading, so .Value is read only when a direction is set, and 0 is written rather than
        /// dropped.
        /// </summary>
        [XmlElement(ElementName = "Direction")]
        public int DirectionForXmlSerializer
        {
            get { return Direction.Value; }
            set { Direction = value; }
        }

        [XmlIgnore]
        public bool DirectionForXmlSerializerSpecified
        {
            get
            {
                // Only HasValue is tested, so a direction of 0 still counts as specified.
                return Direction.HasValue;
            }
        }

        /// <summary>
        ///     Gets the string that represents facing direction.
        ///     Valid options for this string are: 
        ///     "North", "East", "South", and "West".
        /// </summary>
        [XmlElement]
        public string Name 
        {
            get { return GetValue<string>(PropertyType.Name); }
            set { UpdateValue(PropertyType.Name, value); }
        }

        [XmlIgnore]
        public bool NameSpecified
        {
            get
            {
                // An empty name counts as absent, so "" is left out of XML and JSON and does not
                // make HasData true.
                return !string.IsNullOrEmpty(Name);
            }
        }

        [XmlIgnore]
        [DataMember(Name = "Name", EmitDefaultValue = false)]
        public string NameForJsonSerializer
        {
            get
            {
                // Null for a null or empty name lets EmitDefaultValue = false drop Name from JSON.
                return NameSpecified ? Name : null;
            }
            set
            {
                Name = value;
            }
        }

        public override bool HasData
        {
            get
            {
                // For example, FacingDirection("", 90) has data through Direction alone, while
                // FacingDirection(null, null) has none unless base.HasData says so.
                return base.HasData || NameSpecified || Direction.HasValue;
            }
        }

        public override object Clone()
        {
            // A string cannot be changed and int? is a value type, so building a new instance from
            // the two values gives a copy that shares nothing that can be changed.
            return new FacingDirection(Name, Direction);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only these two keys belong to this type, matching the two values checked in HasData
            // and copied in Clone.
            return new[] { PropertyType.Name, 
                           PropertyType.Direction };
        }
    }
}
