/*
 * Holds the results of an emergency-lighting test report: the areas and switch legs it covers, the
 * dates of the next function and duration tests, and one DaliEmergencyTestReportValues entry per
 * unit. Every value lives in the base class's property store under a PropertyType key, and the
 * public properties are thin views over that store. Two serializers read the same data.
 * XmlSerializer reads the XML-attributed properties and their Specified flags. The DataContract
 * serializer reads only the DataMember wrappers, which return null for empty values so that
 * EmitDefaultValue = false leaves them out. Clone rebuilds the object through the date constructor
 * and copies each list item by item.
 */
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation;
using System.Collections.Generic;
using System.Xml.Serialization;
using DataMember = System.Runtime.Serialization.DataMemberAttribute;
using DataContract = System.Runtime.Serialization.DataContractAttribute;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class DaliEmergencyTestReport : PropertyValueObjectBase
    {
        /// <summary>
        /// Creates no lists, unlike the other two constructors. Clone reads the lists without a
        /// null check, so the lists must be assigned before it runs.
        /// </summary>
        public DaliEmergencyTestReport()
        {
        }

        public DaliEmergencyTestReport(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after the base constructor has received the dictionary, so the three list
            // properties are assigned new empty lists last.
            CreateCollections();
        }

        public DaliEmergencyTestReport(DateTimeForSerialization nextFunctionTest, DateTimeForSerialization nextDurationTest)
        {
            NextFunctionTest = nextFunctionTest;
            NextDurationTest = nextDurationTest;
            // Gives the new instance empty lists, which Clone then fills.
            CreateCollections();
        }

        [XmlArray(ElementName = "Areas")]
        [XmlArrayItem(ElementName = "Area")]
        public List<AreaHyperReference> Areas
        {
            get { return GetValue<List<AreaHyperReference>>(PropertyType.Areas); }
            set { UpdateValue(PropertyType.Areas, value); }
        }

        /// <summary>
        /// XmlSerializer pairs this flag with Areas by name, so the Areas element is written only
        /// when the list holds at least one reference.
        /// </summary>
        [XmlIgnore]
        public bool AreasSpecified
        {
            get { return Areas != null && Areas.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "Areas", EmitDefaultValue = false)]
        public List<AreaHyperReference> AreasForJsonSerialization
        {
            get
            {
                // Returning null for an empty list lets EmitDefaultValue = false leave the JSON
                // Areas member out entirely.
                return AreasSpecified ? Areas : null;
            }
            set
            {
                Areas = value;
            }
        }

        [XmlArray(ElementName = "SwitchLegs")]
        [XmlArrayItem(ElementName = "SwitchLeg")]
        public List<SwitchLegHyperReference> SwitchLegs
        {
            get { return GetValue<List<SwitchLegHyperReference>>(PropertyType.SwitchLegs); }
            set { UpdateValue(PropertyType.SwitchLegs, value); }
        }

        [XmlIgnore]
        public bool SwitchLegsSpecified
        {
            get { return SwitchLegs != null && SwitchLegs.Count != 0; }
        }

        /// <summary>
        /// Written to JSON under the name SwitchLegs, and wraps SwitchLegs the same way
        /// AreasForJsonSerialization wraps Areas.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SwitchLegs", EmitDefaultValue = false)]
        public List<SwitchLegHyperReference> LoadsForJsonSerialization
        {
            get
            {
                return SwitchLegsSpecified ? SwitchLegs : null;
            }
            set
            {
                SwitchLegs = value;
            }
        }

        /// <summary>
        /// Only the DataContract serializer writes this under its own name; because it carries
        /// XmlIgnore, XML goes through NextFunctionTestForXmlSerializer instead.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public DateTimeForSerialization NextFunctionTest
        {
            get { return GetValue<DateTimeForSerialization>(PropertyType.NextFunctionTest); }
            set { UpdateValue(PropertyType.NextFunctionTest, value); }
        }

        [XmlElement(ElementName = "NextFunctionTest")]
        public DateTimeForSerialization NextFunctionTestForXmlSerializer
        {
            get { return NextFunctionTest; }
            set { NextFunctionTest = value; }
        }

        /// <summary>
        /// Controls NextFunctionTestForXmlSerializer. The element is written only when a date
        /// exists and that date reports HasData, so an empty DateTimeForSerialization produces no
        /// element.
        /// </summary>
        [XmlIgnore]
        public bool NextFunctionTestForXmlSerializerSpecified
        {
            get { return NextFunctionTest != null && NextFunctionTest.HasData; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public DateTimeForSerialization NextDurationTest
        {
            get { return GetValue<DateTimeForSerialization>(PropertyType.NextDurationTest); }
            set { UpdateValue(PropertyType.NextDurationTest, value); }
        }

        [XmlElement(ElementName = "NextDurationTest")]
        public DateTimeForSerialization NextDurationTestForXmlSerializer
        {
            get { return NextDurationTest; }
            set { NextDurationTest = value; }
        }

        [XmlIgnore]
        public bool NextDurationTestForXmlSerializerSpecified
        {
            get { return NextDurationTest != null && NextDurationTest.HasData; }
        }

        /// <summary>
        /// With no name given, the array element takes the property name, and each item is written
        /// as a singular DaliEmergencyTestReportValue element.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "DaliEmergencyTestReportValue")]
        public List<DaliEmergencyTestReportValues> DaliEmergencyTestReportValues
        {
            get { return GetValue<List<DaliEmergencyTestReportValues>>(PropertyType.DaliEmergencyTestReportValues); }
            set { UpdateValue(PropertyType.DaliEmergencyTestReportValues, value); }
        }

        [XmlIgnore]
        public bool DaliEmergencyTestReportValuesSpecified
        {
            get { return DaliEmergencyTestReportValues != null && DaliEmergencyTestReportValues.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "DaliEmergencyTestReportValues", EmitDefaultValue = false)]
        public List<DaliEmergencyTestReportValues> DaliEmergencyTestReportValuesForJsonSerialization
        {
            get
            {
                return DaliEmergencyTestReportValuesSpecified ? DaliEmergencyTestReportValues : null;
            }
            set
            {
                DaliEmergencyTestReportValues = value;
            }
        }

        /// <summary>
        /// True when any part carries content. For example, a report with empty lists and only a
        /// NextDurationTest that has data still returns true through
        /// NextDurationTestForXmlSerializerSpecified.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData
                       || AreasSpecified
                       || SwitchLegsSpecified
                       || NextFunctionTestForXmlSerializerSpecified || NextDurationTestForXmlSerializerSpecified
                       || DaliEmergencyTestReportValuesSpecified;
            }
        }

        public override object Clone()
        {
            // The date constructor creates fresh empty lists, and the two date objects are passed
            // in as they are, without Clone, so the copy refers to the same date instances as this
            // report.
            DaliEmergencyTestReport daliEmergencyTestReport = new DaliEmergencyTestReport(NextFunctionTest, NextDurationTest);

            // Each area, switch leg and value entry is cloned before it is added, so editing an
            // item in the copy leaves this report's items unchanged.
            Areas.ForEach(areaHyperReference =>
            {
                daliEmergencyTestReport.Areas.Add((AreaHyperReference) areaHyperReference.Clone());
            });
            SwitchLegs.ForEach(switchLegHyperReference =>
            {
                daliEmergencyTestReport.SwitchLegs.Add((SwitchLegHyperReference) switchLegHyperReference.Clone());
            });
            DaliEmergencyTestReportValues.ForEach(emergencyTestReportDetail =>
            {
                daliEmergencyTestReport.DaliEmergencyTestReportValues.Add((DaliEmergencyTestReportValues)emergencyTestReportDetail.Clone());
            });

            return daliEmergencyTestReport;
        }

        /// <summary>
        /// Lists the five PropertyType keys that this class reads and writes through GetValue and
        /// UpdateValue.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.Areas, 
                PropertyType.SwitchLegs, 
                PropertyType.NextFunctionTest, 
                PropertyType.NextDurationTest, 
                PropertyType.DaliEmergencyTestReportValues
            };
        }

        private void CreateCollections()
        {
            Areas = new List<AreaHyperReference>();
            SwitchLegs = new List<SwitchLegHyperReference>();
            DaliEmergencyTestReportValues = new List<DaliEmergencyTestReportValues>();
        }
    }
}
