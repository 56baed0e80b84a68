/*
 * Describes what a caller asks for in an emergency test report: a report type, a test group, the
 * test types and statuses to include, and a test date. Values live in the base property store
 * under PropertyType keys. Code works with the typed properties, while the enum values reach
 * serializers as integration strings through EnumExtensions. XmlSerializer writes the typed lists
 * and the group, gated by their Specified flags. The DataContract serializer writes only the
 * DataMember wrappers, which yield null for missing or empty values so that those values are
 * omitted. Clone produces an independent copy and turns empty lists into null.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DataMember = System.Runtime.Serialization.DataMemberAttribute;
using DataContract = System.Runtime.Serialization.DataContractAttribute;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class DaliEmergencyTestReportParameters : PropertyValueObjectBase
    {
        public DaliEmergencyTestReportParameters()
        {
        }

        public DaliEmergencyTestReportParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        public DaliEmergencyTestReportParameters(DaliEmergencyTestGroupHyperReference daleEmergencyTestGroup, ReportType? reportType, List<TestType> testTypes, List<DaliEmergencyTestStatus> testStatuses, DateTimeForSerialization testDateTime)
        {
            // Each argument goes into the store as given, with no checks; null lists stay null.
            ReportType = reportType;
            DaliEmergencyTestGroup = daleEmergencyTestGroup;
            TestTypes = testTypes;
            TestStatuses = testStatuses;
            TestDateTime = testDateTime;
        }

        /// <summary>
        /// Hidden from XmlSerializer. Both serializers see the string form in
        /// ReportTypeForSerialization instead.
        /// </summary>
        [XmlIgnore]
        public ReportType? ReportType
        {
            get { return GetValue<ReportType?>(PropertyType.ReportType); }
            set { UpdateValue(PropertyType.ReportType, value); }
        }

        [XmlElement(ElementName = "ReportType")]
        [DataMember(Name = "ReportType", EmitDefaultValue = false)]
        public string ReportTypeForSerialization
        {
            get
            {
                // A missing report type serializes as null, which XmlSerializer omits as an
                // element and EmitDefaultValue = false drops from JSON. A set value is written as
                // its integration string.
                return ReportType == null ? null : EnumExtensions.ToIntegrationString((ReportType) ReportType);
            }
            set
            {
                // Both null and an empty string clear the report type, so an empty ReportType
                // element reads back as null. Any other text is passed to ParseIntegrationString.
                if (String.IsNullOrEmpty(value))
                    ReportType = null;
                else
                    ReportType = EnumExtensions.ParseIntegrationString<ReportType>(value);
            }
        }

        [XmlElement]
        public DaliEmergencyTestGroupHyperReference DaliEmergencyTestGroup
        {
            get
            {
                return GetValue<DaliEmergencyTestGroupHyperReference>(PropertyType.DaliEmergencyTestGroupHyperReference);
            }
            set
            {
                UpdateValue(PropertyType.DaliEmergencyTestGroupHyperReference, value);
            }
        }

        /// <summary>
        /// Pairs with DaliEmergencyTestGroup for XmlSerializer, so a group that is null or reports
        /// no data is left out of XML.
        /// </summary>
        [XmlIgnore]
        public bool DaliEmergencyTestGroupSpecified
        {
            get { return DaliEmergencyTestGroup != null && DaliEmergencyTestGroup.HasData; }
        }

        /// <summary>
        /// Written to JSON under the name DaliEmergencyTestGroup. It returns the group only when
        /// DaliEmergencyTestGroupSpecified holds.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DaliEmergencyTestGroup", EmitDefaultValue = false)]
        public DaliEmergencyTestGroupHyperReference TimeclockEventForJsonSerializer
        {
            get
            {
                return DaliEmergencyTestGroupSpecified ? DaliEmergencyTestGroup : null;
            }
            set
            {
                DaliEmergencyTestGroup = value;
            }
        }

        /// <summary>
        /// Has no XmlIgnore, so XmlSerializer writes the typed list itself as TestType items, gated
        /// by TestTypesSpecified. JSON goes through TestTypesForSerialization instead.
        /// </summary>
        [XmlArrayItem(ElementName = "TestType")]
        public List<TestType> TestTypes
        {
            get { return GetValue<List<TestType>>(PropertyType.TestTypes); }
            set { UpdateValue(PropertyType.TestTypes, value); }
        }

        [XmlIgnore]
        public bool TestTypesSpecified
        {
            get { return TestTypes != null && TestTypes.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "TestTypes", EmitDefaultValue = false)]
        public List<string> TestTypesForSerialization
        {
            get
            {
                // A null list and an empty list both give null, so JSON never carries an empty
                // TestTypes array.
                if (!TestTypesSpecified)
                {
                    return null;
                }
                else
                {
                    // Builds a new list of strings on every read, in the same order as TestTypes.
                    var list = new List<string>();
                    foreach (var testType in TestTypes)
                    {
                        list.Add(EnumExtensions.ToIntegrationString(testType));
                    }
                    return list;
                }
            }
            set
            {
                // An empty incoming array is stored as null, which matches the getter, so an empty
                // list never comes back as an empty list.
                if (value == null || value.Count == 0)
                    TestTypes = null;
                else
                {
                    TestTypes = new List<TestType>();
                    foreach (var m in value)
                    {
                        TestTypes.Add(EnumExtensions.ParseIntegrationString<TestType>(m));
                    }
                }
            }
        }

        [XmlArrayItem(ElementName = "TestStatus")]
        public List<DaliEmergencyTestStatus> TestStatuses
        {
            get { return GetValue<List<DaliEmergencyTestStatus>>(PropertyType.DaliEmergencyTestStatuses); }
            set { UpdateValue(PropertyType.DaliEmergencyTestStatuses, value); }
        }

        [XmlIgnore]
        public bool TestStatusesSpecified
        {
            get { return TestStatuses != null && TestStatuses.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "TestStatuses", EmitDefaultValue = false)]
        public List<string> TestStatusesForSerialization
        {
            get
            {
                // Applies the same conversion as TestTypesForSerialization to
                // DaliEmergencyTestStatus values.
                if (!TestStatusesSpecified)
                {
                    return null;
                }
                else
                {
                    var list = new List<string>();
                    foreach (var testStatus in TestStatuses)
                    {
                        list.Add(EnumExtensions.ToIntegrationString(testStatus));
                    }
                    return list;
                }
            }
            set
            {
                // Null or empty input clears TestStatuses to null; otherwise each string is parsed
                // in order.
                if (value == null || value.Count == 0)
                    TestStatuses = null;
                else
                {
                    TestStatuses = new List<DaliEmergencyTestStatus>();
                    foreach (var m in value)
                    {
                        TestStatuses.Add(EnumExtensions.ParseIntegrationString<DaliEmergencyTestStatus>(m));
                    }
                }
            }
        }

        /// <summary>
        /// Stored under the PropertyType.TestDate key. JSON writes it under its own name, while XML
        /// uses TestDateTimeForXmlSerializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public DateTimeForSerialization TestDateTime
        {
            get { return GetValue<DateTimeForSerialization>(PropertyType.TestDate); }
            set { UpdateValue(PropertyType.TestDate, value); }
        }

        [XmlElement(ElementName = "TestDateTime")]
        public DateTimeForSerialization TestDateTimeForXmlSerializer
        {
            get { return TestDateTime; }
            set { TestDateTime = value; }
        }

        /// <summary>
        /// Keeps the TestDateTime element out of XML when no date is set or the date reports no
        /// data.
        /// </summary>
        [XmlIgnore]
        public bool TestDateTimeForXmlSerializerSpecified
        {
            get { return TestDateTime != null && TestDateTime.HasData; }
        }

        public override bool HasData
        {
            // A set ReportType is enough on its own: parameters holding only a report type return
            // true even with no group, lists or date.
            get { return base.HasData || ReportType != null || DaliEmergencyTestGroupSpecified || TestTypesSpecified || TestStatusesSpecified || TestDateTimeForXmlSerializerSpecified; }
        }

        public override object Clone()
        {
            // Copies are made only for non-empty lists. For example, an empty TestTypes list
            // becomes null in the clone because TestTypesSpecified is false.
            List<TestType> testTypes = null;
            if (TestTypesSpecified)
            {
                testTypes = new List<TestType>();
                foreach (TestType testType in TestTypes)
                {
                    // Enum values are copied by value, so the new list shares no elements with the
                    // original.
                    testTypes.Add(testType);
                }
            }

            List<DaliEmergencyTestStatus> testStatuses = null;
            if (TestStatusesSpecified)
            {
                testStatuses = new List<DaliEmergencyTestStatus>();
                foreach (DaliEmergencyTestStatus testStatus in TestStatuses)
                {
                    testStatuses.Add(testStatus);
                }
            }

            // The group and the date are cloned when present, so the copy shares no reference-type
            // values with this instance.
            return new DaliEmergencyTestReportParameters(
                DaliEmergencyTestGroup == null ? null : (DaliEmergencyTestGroupHyperReference)DaliEmergencyTestGroup.Clone(),
                ReportType,
                testTypes,
                testStatuses,
                TestDateTime != null ? (DateTimeForSerialization)TestDateTime.Clone() : (DateTimeForSerialization)null)
            {
                ReportType = ReportType
            };
        }

        /// <summary>
        /// The store keys for the group, the statuses and the date differ from their property
        /// names, so GetValue and UpdateValue calls must use these exact keys.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                       {
                           PropertyType.ReportType,
                           PropertyType.DaliEmergencyTestGroupHyperReference,
                           PropertyType.TestTypes,
                           PropertyType.DaliEmergencyTestStatuses,
                           PropertyType.TestDate
                       };
        }
    }
}
