/*
 * Represents a mapped report template by reference: the href and global href of the mapped object,
 * plus a hyper reference to the report template it maps to, kept in the property dictionary under
 * the ReportTemplateHyperReference key. The mapping counts for XML, JSON, HasData and Clone only
 * when it holds data.
 */
using Belridor.Services.Protocol.ProtocolDataContract.ReportTemplateResourceRepresentation;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation;

[XmlType]
[System.Runtime.Serialization.DataContract(Name = "MappedReportTemplate")]
public class MappedReportTemplateHyperReference : MappedObjectHyperReference
{
    public MappedReportTemplateHyperReference() { }
    public MappedReportTemplateHyperReference(PropertyValueDictionary values) : base(values)
    {
    }
    /// <summary>
    /// Takes the mapping first and the href source second, the reverse of the order in
    /// MappedReportTemplateDefinition's constructor.
    /// </summary>
    public MappedReportTemplateHyperReference(ReportTemplateHyperReference? mapping, MappedObjectHyperReference? mappedObjectHyperReference)
    {
        Href = mappedObjectHyperReference?.Href;
        Mapping = mapping;
        GlobalHref = mappedObjectHyperReference?.GlobalHref;
    
    }

    [XmlElement]
    public ReportTemplateHyperReference? Mapping
    {
    
        get => this.GetValue<ReportTemplateHyperReference?>(PropertyType.ReportTemplateHyperReference);
        set => UpdateValue(PropertyType.ReportTemplateHyperReference, value);
    }

    /// <summary>
    /// XmlSerializer's Specified flag for Mapping, so an empty mapping is not written to XML.
    /// </summary>
    [XmlIgnore]
    public bool MappingSpecified => this.Mapping != null && this.Mapping.HasData;
    /// <summary>
    /// Null when the mapping is empty, so EmitDefaultValue = false omits it from JSON.
    /// </summary>
    [XmlIgnore]
    [System.Runtime.Serialization.DataMember(Name = "Mapping", EmitDefaultValue = false)]
    public ReportTemplateHyperReference? MappingForJsonSerializer
    {
        get => MappingSpecified ? Mapping : null;
        set => Mapping = value;
    }
    ///<inheritdoc/>
    public override bool HasData => base.HasData || MappingSpecified;
    /// <summary>
    /// An empty mapping is cloned as null, and the hrefs are handed over through a new
    /// MappedObjectHyperReference.
    /// </summary>
    public override object Clone()
    {
        return new MappedReportTemplateHyperReference(MappingSpecified ? (ReportTemplateHyperReference?)Mapping!.Clone() : null, new MappedObjectHyperReference(Href == null ? null : (string)Href.Clone(), GlobalHref == null ? null : (string)GlobalHref.Clone()));
    }
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return base.GetAllowablePropertyTypes().Concat([PropertyType.ReportTemplateHyperReference]);
    }
}
