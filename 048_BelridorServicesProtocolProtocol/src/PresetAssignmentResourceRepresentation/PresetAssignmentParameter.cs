/*
 * Holds a single name/value parameter of a preset assignment: an optional ParameterType enum and a
 * free-text ParameterValue. Both are kept in the property-value store. The enum travels as a
 * string surrogate, and the value is written only when it is non-empty. HasData is true as soon as
 * either one is present. Clone builds a new instance from the two values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.PresetAssignmentResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class PresetAssignmentParameter : PropertyValueObjectBase
    {
        #region constructors
        public PresetAssignmentParameter()
        {
        }
        public PresetAssignmentParameter(PropertyValueDictionary values) : base(values)
        {
        }
        /// <summary>
        /// Chains through the dictionary constructor with a null dictionary, then applies both
        /// values through their setters.
        /// </summary>
        public PresetAssignmentParameter(ParameterType? parameterType, string parameterValue)
            : this((PropertyValueDictionary) null)
        {
            ParameterType = parameterType;
            ParameterValue = parameterValue;
        }
        #endregion constructors

        #region properties
        [XmlIgnore]
        public ParameterType? ParameterType   {
            get { return GetValue<ParameterType?>(PropertyType.ParameterType); }
            set{UpdateValue(PropertyType.ParameterType, value);}
        }
        /// <summary>
        /// Unset becomes null, which both serializers omit. A null or empty string read from input
        /// clears the type instead of being parsed.
        /// </summary>
        [XmlElement(ElementName = "ParameterType")]
        [DataMember(Name = "ParameterType", EmitDefaultValue = false)]
        public string ParameterTypeForSerialization
        {
            get { return ParameterType.HasValue ? ParameterType.Value.ToIntegrationString() : null; }
            set 
            {
                if (string.IsNullOrEmpty(value))
                {
                    ParameterType = null;
                }
                else
                {
                    ParameterType = value.ParseIntegrationString<ParameterType>();
                }
            }
        }


        [XmlElement]
        public string ParameterValue
        {
            get { return GetValue<string>(PropertyType.ParameterValue); }
            set { UpdateValue(PropertyType.ParameterValue, value); }
        }
        /// <summary>
        /// The empty string counts as absent here, so a parameter whose value is "" produces no
        /// ParameterValue element or member.
        /// </summary>
        [XmlIgnore]
        public bool ParameterValueSpecified
        {
            get { return ((!string.IsNullOrEmpty(ParameterValue))); }
        }
        [XmlIgnore]
        [DataMember(Name = "ParameterValue", EmitDefaultValue = false)]
        public string ParameterValueForJsonSerializer
        {
            get { return (ParameterValueSpecified) ? ParameterValue : null; }
            set { ParameterValue = value; }
        }

        /// <summary>
        /// For example, a parameter with only ParameterType set has data, even when its value is
        /// "".
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData || ParameterType.HasValue || ParameterValueSpecified;
            }
        }
        #endregion properties

        #region methods
        public override object Clone()
        {
            // Both values are immutable, as an enum and a string, so passing them straight to the
            // constructor already gives an independent copy.
            return new PresetAssignmentParameter(ParameterType, ParameterValue);
        }
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // This list replaces the base's allowed keys rather than extending them, so only these
            // two keys are accepted.
            return new PropertyType[] { PropertyType.ParameterType, PropertyType.ParameterValue };
        }
        #endregion methods
    }
}
