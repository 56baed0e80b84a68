/*
 * Holds an optional minimum and maximum of a value type T, exposes them to XML and JSON, and
 * offers a Range<T> view to callers. Both bounds are nullable fields. Each setter checks the new
 * value against the other bound through Validate, which rejects a minimum that is not strictly
 * below the maximum. The Specified flags report an unset bound, and the JSON properties then
 * return default(T), which EmitDefaultValue = false drops. Clone goes through Range, so it copies
 * both bounds or gives an empty range.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.RangeRepresentation
{
    /// <summary>
    /// Contains a range of values.
    /// 
    /// This holds a maximum and minimum value for a range.
    /// </summary>
    [XmlType(TypeName = "RangeForSerialization")]
    [DataContract(Name="RangeForSerialization")]
    public class RangeForSerialization<T> : ProtocolDataContractBase where T:struct, IComparable<T>
    {
        /// <summary>
        /// Null until assigned; the Maximum getter reads .Value, so callers check
        /// MaximumForSerializationSpecified first, since reading while it is null throws
        /// InvalidOperationException.
        /// </summary>
        private T? maximum;
        /// <summary>
        /// The max value for the range.
        /// The maxium value must be greater than the minimum value.
        /// </summary>
        [XmlElement(ElementName = "Maximum")]
        public T Maximum
        {
            get { return maximum.Value; }
            set
            {
                // Checked against the current minimum; while no minimum is set, any value is
                // accepted.
                Validate(minimum, value);
                maximum = value;
            }
        }

        [XmlIgnore]
        public bool MaximumForSerializationSpecified
        {
            get
            {
                return maximum != null;
            }
        }

        [XmlIgnore]
        [DataMember(Name="Maximum", EmitDefaultValue=false)]
        public T MaximumForJsonSerializer
        {
            get
            {
                // new T() is default(T), for example 0 for int, which EmitDefaultValue = false
                // leaves out of the JSON.
                return MaximumForSerializationSpecified ? Maximum : new T();
            }
            set
            {
                Maximum = value;
            }
        }

        private T? minimum;
        /// <summary>
        /// The min value for the range.
        /// The minimum value must be less than the maximum value.
        /// </summary>
        [XmlElement(ElementName = "Minimum")]
        public T Minimum
        {
            get { return minimum.Value; }
            set
            {
                // For example, with a maximum of 10, setting 10 throws and 9 is accepted; with no
                // maximum, any value passes.
                Validate(value, maximum);
                minimum = value;
            }
        }

        [XmlIgnore]
        public bool MinimumForSerializationSpecified
        {
            get
            {
                return minimum != null;
            }
        }

        [XmlIgnore]
        [DataMember(Name="Minimum", EmitDefaultValue = false)]
        public T MinimumForJsonSerializer
        {
            get
            {
                return MinimumForSerializationSpecified ? Minimum : new T();
            }
            set
            {
                Minimum = value;
            }
        }

        /// <summary>
        /// The range that this object describes.
        /// When accessing this property, a read on Range will
        /// create a new Range object. This object will not be
        /// connected to this object and changes made to it
        /// or this object will not get reflected to the other
        /// unless they are done by re-assigning Range.
        /// </summary>
        [XmlIgnore]
        public Range<T> Range
        {
            get
            {
                if (HasData)
                {
                    // Range<T> takes the maximum first, then the minimum.
                    return new Range<T>(Maximum, Minimum);
                }
                return null;
            }
            set
            {
                // A null range is ignored and leaves both bounds unchanged; otherwise Maximum is
                // set before Minimum, each validated against the other's current value.
                if (value != null)
                {
                    Maximum = value.Maximum;
                    Minimum = value.Minimum;
                }
            }
        }


        public RangeForSerialization()
        {
        }

        public RangeForSerialization(Range<T> range) :
            this(range.Maximum, range.Minimum)
        {

        }

        public RangeForSerialization(T maximum, T minimum)
        {
            // Maximum is assigned while minimum is still null, so only the Minimum assignment
            // below is validated.
            Maximum = maximum;
            Minimum = minimum;
        }

        public override bool HasData
        {
            get
            {
                // True when the base has data or either bound alone is set.
                return base.HasData ||
                       minimum != null ||
                       maximum != null;
            }
        }

        public override object Clone()
        {
            var range = Range;
            return range == null ? new RangeForSerialization<T>() : new RangeForSerialization<T>(range);
        }
        
        /// <summary>
        /// Validate that the min is less than max.
        /// </summary>
        private static void Validate(T? minimum, T? maximum)
        {
            if (maximum != null && minimum != null)
            {
                // Equal bounds fail too: a minimum of 5 and a maximum of 5 give CompareTo 0 and
                // throw.
                if(minimum.Value.CompareTo((T)maximum) >= 0)
                {
                    throw new ArgumentOutOfRangeException("The Minimum must be smaller than Maximum of a Range.");
                }
            }
        }
    }
}
