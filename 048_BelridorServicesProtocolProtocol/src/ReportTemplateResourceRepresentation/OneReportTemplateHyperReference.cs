/*
 * Wraps a single report template reference as one message value, stored in the base property
 * dictionary under PropertyType.ReportTemplateHyperReference. XML writes the
 * ReportTemplateHyperReference element only when ReportTemplateSpecified is true. JSON goes
 * through ReportTemplateForJsonSerializer, which returns null for a missing or empty reference, so
 * EmitDefaultValue = false leaves it out.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
 
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportTemplateResourceRepresentation
{
    /// <summary>
    /// Represents a reference to a report template.
    /// </summary>
    [XmlType(TypeName = "OneReportTemplateHyperReference")]
    [DataContract(Name = "OneReportTemplateHyperReference")]
    public class OneReportTemplateHyperReference : PropertyValueObjectBase
   
    {

        public OneReportTemplateHyperReference()
            : base()
        {
        }

        public OneReportTemplateHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// This constructor does not pass a dictionary to the base; it starts from the
        /// parameterless base setup and then stores the reference through the setter, null
        /// included.
        /// </summary>
        public OneReportTemplateHyperReference(ReportTemplateHyperReference reportTemplateHyperReference)
        {
            ReportTemplate = reportTemplateHyperReference;
        }


        [XmlElement(ElementName = "ReportTemplateHyperReference")]
        public ReportTemplateHyperReference ReportTemplate
        {
            get { return GetValue<ReportTemplateHyperReference>(PropertyType.ReportTemplateHyperReference); }
            set { UpdateValue(PropertyType.ReportTemplateHyperReference, value); }
        }
        /// <summary>
        /// XmlSerializer reads this XxxSpecified member to decide whether to write ReportTemplate,
        /// so a reference that exists but has no data is treated as absent.
        /// </summary>
        [XmlIgnore]
        public bool ReportTemplateSpecified => ReportTemplate != null && ReportTemplate.HasData;
        [XmlIgnore]
        [DataMember(Name = "ReportTemplate", EmitDefaultValue = false)]
        public ReportTemplateHyperReference ReportTemplateForJsonSerializer
        {
            get { return ReportTemplateSpecified ? ReportTemplate : null; }
            set { ReportTemplate = value; }
        }



        #region ITypedObjectMapTo<OneReportTemplateHyperReference> Members

        /// <summary>
        /// An empty wrapper around an empty reference reports no data unless the base itself has
        /// some.
        /// </summary>
        public override bool HasData => base.HasData || ReportTemplateSpecified;

        /// <summary>
        /// Deep-copies the reference through its own Clone and builds the copy with the reference
        /// constructor; a null reference stays null.
        /// </summary>
        public override object Clone()
        {
            return new OneReportTemplateHyperReference(
                ReportTemplate == null ? null : (ReportTemplateHyperReference)ReportTemplate.Clone());
        }
        #endregion

        /// <summary>
        /// Lists only this one key instead of extending the base list.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] {
               PropertyType.ReportTemplateHyperReference
            };
        }
    }
}
