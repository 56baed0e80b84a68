/*
 * Represents one mapped report template: the href, global href and report-template mapping come
 * from its base, and this class adds the full report template definition, stored in the shared
 * property dictionary under the ReportTemplateDefinition key. XML and JSON output include the
 * template only when it holds data, and HasData and Clone use the same test.
 */
using Belridor.Services.Protocol.ProtocolDataContract.ReportTemplateResourceRepresentation;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation;

[XmlType(TypeName = "MappedReportTemplate")]
[System.Runtime.Serialization.DataContract(Name= "MappedReportTemplate")]
public class MappedReportTemplateDefinition : MappedReportTemplateHyperReference
{

    public MappedReportTemplateDefinition()
    {
    }
    public MappedReportTemplateDefinition(PropertyValueDictionary values) : base(values)
    {
    }
    /// <summary>
    /// Href and GlobalHref are read from the hyper reference, so a null reference leaves both null.
    /// </summary>
    public MappedReportTemplateDefinition(MappedObjectHyperReference? mappedObjectHyperReference, ReportTemplateDefinition? reportTemplate, ReportTemplateHyperReference? mapping)
    {
        Href = mappedObjectHyperReference?.Href;
        ReportTemplate = reportTemplate;
        Mapping = mapping;
        GlobalHref = mappedObjectHyperReference?.GlobalHref;
        
    }

    [XmlElement]
        public ReportTemplateDefinition? ReportTemplate
    {
        get => this.GetValue<ReportTemplateDefinition?>(PropertyType.ReportTemplateDefinition);
        set => UpdateValue(PropertyType.ReportTemplateDefinition, value);
    }

    /// <summary>
    /// XmlSerializer reads this through the Specified naming pattern, so a null or empty template
    /// is left out of the XML.
    /// </summary>
    [XmlIgnore]
    public bool ReportTemplateSpecified => this.ReportTemplate != null && this.ReportTemplate.HasData;
    /// <summary>
    /// Returns null for an empty template so that EmitDefaultValue = false drops the member from
    /// JSON; the setter writes straight to ReportTemplate.
    /// </summary>
    [XmlIgnore]
    [System.Runtime.Serialization.DataMember(Name= "ReportTemplate", EmitDefaultValue = false)]
    public ReportTemplateDefinition? ReportTemplateForJsonSerializer
    {
        get => ReportTemplateSpecified ? ReportTemplate : null;
        set => ReportTemplate = value;
    }

    ///<inheritdoc/>
    public override bool HasData => base.HasData || ReportTemplateSpecified;
    /// <summary>
    /// Only a template or mapping that holds data is cloned; an empty one becomes null in the copy.
    /// </summary>
    public override object Clone()
    {
        return new MappedReportTemplateDefinition(new MappedObjectHyperReference(Href==null ? null : (string)Href.Clone(), GlobalHref==null ? null : (string)GlobalHref.Clone()),
            ReportTemplateSpecified ? (ReportTemplateDefinition?)ReportTemplate!.Clone() : null,
            MappingSpecified ? (ReportTemplateHyperReference?)Mapping!.Clone() : null);
    }
    /// <summary>
    /// Appends the key ReportTemplate is stored under to the keys allowed by the base.
    /// </summary>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return base.GetAllowablePropertyTypes().Concat([PropertyType.ReportTemplateDefinition]);
    }
}
