/*
 * Records one logged change to a Hyperion parameter: the values before and after, the kind of
 * object it applied to, which parameter changed, and when. The two integers and two enums are kept
 * in the property dictionary under the keys from GetAllowablePropertyTypes, while TimeStamp is a
 * plain auto-property. Each value has its own serialization route. The nullable integers go to
 * JSON directly and to XML through non-nullable attribute shadows with Specified flags. The enums
 * use integration-string shadows for both formats. The timestamp uses a Specified flag plus a JSON
 * shadow.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Belridor.Core.Utils;
    using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;

    [XmlType]
    [DataContract]
    public class HyperionChangeHistoricalValue : PropertyValueObjectBase
    {
        #region Constructors

        public HyperionChangeHistoricalValue()
        {
        }

        public HyperionChangeHistoricalValue(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Every argument is stored as given, nulls included; the timestamp object is assigned by
        /// reference, not cloned.
        /// </summary>
        public HyperionChangeHistoricalValue(int? appliedValue, ProtocolObjectType? associatedObjectType, HyperionParameterType? hyperionParameterType, int? previousValue, DateTimeForSerialization timeStamp)
        {
            this.AppliedValue = appliedValue;
            this.AssociatedObjectType = associatedObjectType;
            this.HyperionParameterType = hyperionParameterType;
            this.PreviousValue = previousValue;
            this.TimeStamp = timeStamp;
        }
        #endregion

        /// <summary> 
        /// Hyperion applied value 
        /// </summary> 
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? AppliedValue
        {
            // In JSON the nullable value itself is the data member and is left out when null; XML
            // ignores it and uses AppliedValueForXmlSerializer instead.
            get { return GetValue<int?>(PropertyType.AppliedValue); }
            set { UpdateValue(PropertyType.AppliedValue, value); }
        }

        /// <summary> 
        /// Hyperion applied value 
        /// </summary> 
        [XmlAttribute(AttributeName = "AppliedValue")]
        public int AppliedValueForXmlSerializer
        {

            // Reading .Value on a null AppliedValue throws InvalidOperationException, so this
            // getter holds a value only while AppliedValueForXmlSerializerSpecified is true.
            get { return AppliedValue.Value; }
            set { AppliedValue = value; }
        }

        [XmlIgnore]
        public bool AppliedValueForXmlSerializerSpecified
        {
            // XmlSerializer writes the AppliedValue attribute only when this is true, that is,
            // only when a value is set.
            get { return AppliedValue != null; }
        }

        /// <summary> 
        /// Protocol object type of the object or room for which the change was captured. 
        /// </summary> 
        [XmlIgnore]
        public ProtocolObjectType? AssociatedObjectType
        {
            get { return GetValue<ProtocolObjectType?>(PropertyType.AssociatedObjectType); }
            set { UpdateValue(PropertyType.AssociatedObjectType, value); }
        }

        /// <summary> 
        /// Protocol object type of the object or room for which the change was captured 
        /// </summary> 
        [XmlAttribute(AttributeName = "AssociatedObjectType")]
        [DataMember(Name = "AssociatedObjectType", EmitDefaultValue = false)]
        public string AssociatedObjectTypeForSerialization
        {
            // A null enum yields null, so both the XML attribute and the JSON member are dropped;
            // the setter turns null or empty input back into null instead of parsing it.
            get { return AssociatedObjectType == null ? null : AssociatedObjectType.Value.ToIntegrationString(); }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    AssociatedObjectType = null;
                }
                else
                {
                    AssociatedObjectType = value.ParseIntegrationString<ProtocolObjectType>();
                }
            }
        }

        /// <summary> 
        /// Hyperion parameter type model object associated with the change 
        /// </summary> 
        [XmlIgnore]
        public HyperionParameterType? HyperionParameterType
        {
            get { return GetValue<HyperionParameterType?>(PropertyType.HyperionParameterType); }
            set { UpdateValue(PropertyType.HyperionParameterType, value); }
        }

        /// <summary> 
        /// Hyperion parameter type model object associated with the change 
        /// </summary> 
        [XmlAttribute(AttributeName = "HyperionParameterType")]
        [DataMember(Name = "HyperionParameterType", EmitDefaultValue = false)]
        public string HyperionParameterTypeForSerialization
        {
            // This uses the same null and empty mapping as AssociatedObjectTypeForSerialization,
            // applied to the parameter type.
            get { return HyperionParameterType == null ? null : HyperionParameterType.Value.ToIntegrationString(); }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    HyperionParameterType = null;
                }
                else
                {
                    HyperionParameterType = value.ParseIntegrationString<HyperionParameterType>();
                }
            }
        }

        /// <summary> 
        /// Hyperion previous value 
        /// </summary> 
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? PreviousValue
        {
            // Like AppliedValue, this is emitted directly as a JSON member and reaches XML only
            // through its integer shadow.
            get { return GetValue<int?>(PropertyType.PreviousValue); }
            set { UpdateValue(PropertyType.PreviousValue, value); }
        }

        /// <summary> 
        /// Hyperion previous value. 
        /// </summary> 
        [XmlAttribute(AttributeName = "PreviousValue")]
        public int PreviousValueForXmlSerializer
        {

            // The precondition matches AppliedValueForXmlSerializer: this getter holds a value
            // only while PreviousValue is set, which PreviousValueForXmlSerializerSpecified
            // reports.
            get { return PreviousValue.Value; }
            set { PreviousValue = value; }
        }

        [XmlIgnore]
        public bool PreviousValueForXmlSerializerSpecified
        {
            get { return PreviousValue != null; }
        }

        /// <summary> 
        /// Timestamp at which the change was captured 
        /// </summary> 
        [XmlElement]
        public DateTimeForSerialization TimeStamp { get; set; }

        /// <summary>
        /// TimeStamp is an auto-property rather than a dictionary entry, and its key is not among
        /// those in GetAllowablePropertyTypes; it counts as specified only when it is non-null and
        /// its HasData is true.
        /// </summary>
        [XmlIgnore]
        public bool TimeStampSpecified
        {
            get
            {
                return TimeStamp != null && TimeStamp.HasData;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "TimeStamp", EmitDefaultValue = false)]
        public DateTimeForSerialization TimeStampForJsonSerialization
        {
            // A timestamp with no data comes back as null, and EmitDefaultValue = false then drops
            // it from JSON.
            get
            {
                return TimeStampSpecified
                    ? TimeStamp
                    : null;
            }

            set
            {
                TimeStamp = value;
            }
        }

        public override bool HasData
        {
            get
            {
                // Any one of the five values is enough; for example, a change with only
                // PreviousValue = 3 reports data even with no timestamp.
                return base.HasData || AppliedValue != null || AssociatedObjectType != null || HyperionParameterType != null || PreviousValue != null
                       || TimeStampSpecified;
            }
        }

        public override object Clone()
        {
            // The integers and enums are copied as values, and the timestamp is cloned rather than
            // shared, with a null timestamp staying null.
            return new HyperionChangeHistoricalValue(
                this.AppliedValue,
                this.AssociatedObjectType,
                this.HyperionParameterType,
                this.PreviousValue,
                this.TimeStamp == null ? null : (DateTimeForSerialization)this.TimeStamp.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.AppliedValue, PropertyType.AssociatedObjectType, PropertyType.HyperionParameterType, PropertyType.PreviousValue };
        }
    }
}
