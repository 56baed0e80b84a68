/*
 * Holds one emergency-light test result for a report: when the test ran, the test type, the switch
 * leg, the outcome and the ballast's current status. Every public accessor reads and writes one
 * keyed store through the base class's GetValue and UpdateValue, so a typed property and its
 * serializer wrapper always see the same value. The three enum values are written and read only as
 * strings, converted with ToIntegrationString and ParseIntegrationString, by both XmlSerializer
 * and the data-contract serializer. The date and switch leg objects get a separate element wrapper
 * for XML. HasData, Clone and GetAllowablePropertyTypes all cover the same five keys.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class DaliEmergencyTestReportValues : PropertyValueObjectBase
    {
        public DaliEmergencyTestReportValues()
        {
        }

        public DaliEmergencyTestReportValues(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor, then assigns each argument through its setter,
        /// so every value, null included, goes through UpdateValue under its key; Clone builds its
        /// copy with this overload.
        /// </summary>
        public DaliEmergencyTestReportValues(
            DateTimeForSerialization testDate, 
            DaliEmergencyTestType? testType, 
            SwitchLegDefinition switchLeg, 
            DaliEmergencyTestResultType? result, 
            BallastStatus? currentStatus)
            : this()
        {
            TestDate = testDate;
            TestType = testType;
            SwitchLeg = switchLeg;
            Result = result;
            CurrentStatus = currentStatus;
        }

        /// <summary>
        /// The data-contract serializer writes this object directly and leaves it out when null;
        /// XmlSerializer ignores it and uses TestDateForXmlSerializer instead.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public DateTimeForSerialization TestDate
        {
            get { return GetValue<DateTimeForSerialization>(PropertyType.TestDate); }
            set { UpdateValue(PropertyType.TestDate, value); }
        }

        [XmlElement(ElementName = "TestDate")]
        public DateTimeForSerialization TestDateForXmlSerializer
        {
            get { return TestDate; }
            set { TestDate = value; }
        }

        /// <summary>
        /// XmlSerializer writes the TestDate element only while this is true, so a date object
        /// whose HasData is false is left out of XML even though it is not null.
        /// </summary>
        [XmlIgnore]
        public bool TestDateForXmlSerializerSpecified
        {
            get { return TestDate != null && TestDate.HasData; }
        }

        /// <summary>
        /// Has no DataMember, and with DataContract only DataMember members are serialized, so
        /// neither serializer writes this enum; both go through the string wrapper below.
        /// </summary>
        [XmlIgnore]
        public DaliEmergencyTestType? TestType
        {
            get { return GetValue<DaliEmergencyTestType?>(PropertyType.DaliEmergencyTestType); }
            set { UpdateValue(PropertyType.DaliEmergencyTestType, value); }
        }

        [XmlElement(ElementName = "TestType")]
        [DataMember(Name = "TestType", EmitDefaultValue = false)]
        public string TestGroupResultForXmlSerializer
        {
            get
            {
                // An unset type yields null, which EmitDefaultValue = false and XmlSerializer both
                // leave out of the output.
                return TestType.HasValue ? TestType.Value.ToIntegrationString() : null;
            }

            set
            {
                // Null or empty text clears TestType instead of being parsed.
                TestType = String.IsNullOrEmpty(value) ? default(DaliEmergencyTestType?) : value.ParseIntegrationString<DaliEmergencyTestType>();
            }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public SwitchLegDefinition SwitchLeg
        {
            get { return GetValue<SwitchLegDefinition>(PropertyType.SwitchLegDefinition); }
            set { UpdateValue(PropertyType.SwitchLegDefinition, value); }
        }

        [XmlElement(ElementName = "SwitchLeg")]
        public SwitchLegDefinition SwitchLegForXmlSerializer
        {
            get { return SwitchLeg; }
            set { SwitchLeg = value; }
        }

        /// <summary>
        /// Same rule as for TestDate: a non-null switch leg with no data is not written to XML.
        /// </summary>
        [XmlIgnore]
        public bool SwitchLegForXmlSerializerSpecified
        {
            get { return SwitchLeg!=null && SwitchLeg.HasData; }
        }

        [XmlIgnore]
        public DaliEmergencyTestResultType? Result
        {
            get { return GetValue<DaliEmergencyTestResultType?>(PropertyType.DaliEmergencyTestResultType); }
            set { UpdateValue(PropertyType.DaliEmergencyTestResultType, value); }
        }

        [XmlElement(ElementName = "Result")]
        [DataMember(Name = "Result", EmitDefaultValue = false)]
        public string ResultForSerializer 
        {
            get
            {
                return Result.HasValue ? Result.Value.ToIntegrationString() : null;
            }

            set
            {
                Result = String.IsNullOrEmpty(value) ? default(DaliEmergencyTestResultType?) : value.ParseIntegrationString<DaliEmergencyTestResultType>();
            }
        }

        [XmlIgnore]
        public BallastStatus? CurrentStatus
        {
            get { return GetValue<BallastStatus?>(PropertyType.CurrentStatus); }
            set { UpdateValue(PropertyType.CurrentStatus, value); }
        }

        [XmlElement(ElementName = "CurrentStatus")]
        [DataMember(Name = "CurrentStatus", EmitDefaultValue = false)]
        public string CurrentStatusEnumSerializer
        {
            // Same string conversion as TestType, here for the ballast status under the
            // CurrentStatus name.
            get { return CurrentStatus.HasValue ? CurrentStatus.Value.ToIntegrationString() : null; }
            set { CurrentStatus = String.IsNullOrEmpty(value) ? default(BallastStatus?) : value.ParseIntegrationString<BallastStatus>(); }
        }

        public override bool HasData
        {
            get
            {
                // True when the base has data or any of the five values is present; an empty date
                // or switch leg object counts as absent, matching the Specified checks used for
                // XML.
                return
                    base.HasData ||
                    (TestDate != null && TestDate.HasData) ||
                    TestType.HasValue ||
                    (SwitchLeg != null && SwitchLeg.HasData) ||
                    Result.HasValue ||
                    CurrentStatus.HasValue;
            }
        }

        public override object Clone()
        {
            // The date and switch leg are copied through their own Clone rather than shared, and
            // null stays null; the three enums are value types and copy as they are.
            return new DaliEmergencyTestReportValues(
                TestDate == null ? null : (DateTimeForSerialization)TestDate.Clone(),
                TestType,
                SwitchLeg == null ? null : (SwitchLegDefinition)SwitchLeg.Clone(),
                Result,
                CurrentStatus);
        }

        /// <summary>
        /// Lists the five property keys that the accessors above read and write.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.TestDate,
                PropertyType.DaliEmergencyTestType,
                PropertyType.SwitchLegDefinition,
                PropertyType.DaliEmergencyTestResultType,
                PropertyType.CurrentStatus
            };
        }
    }
}
