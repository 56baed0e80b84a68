/*
 * Holds a list of mapped report template definitions as a message body, stored under the
 * MappedReportTemplateDefinitions key. Both the constructor and Initialize put an empty list in
 * place. An empty list counts as no data and is left out of JSON. Clone rebuilds the list from
 * item clones in the same order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation;

[XmlType(TypeName = "MultipleMappedReportTemplates")]
[System.Runtime.Serialization.DataContract(Name = "MultipleMappedReportTemplates")]
public class MultipleMappedReportTemplateDefinitions : PropertyValueObjectBase, ICommuniqueBody
{
    /// <summary>
    /// Passes a null dictionary to the other constructor.
    /// </summary>
    public MultipleMappedReportTemplateDefinitions() :this(null) { }
    public MultipleMappedReportTemplateDefinitions(PropertyValueDictionary? values) : base(values)
    {
        CreateCollections();
    }
    [XmlArray]
    [XmlArrayItem(ElementName = "MappedReportTemplate")]
    public List<MappedReportTemplateDefinition> MappedReportTemplates
    {
        get => GetValue<List<MappedReportTemplateDefinition>>(PropertyType.MappedReportTemplateDefinitions);
        set => UpdateValue(PropertyType.MappedReportTemplateDefinitions, value);
    }

    /// <summary>
    /// True for one or more items; HasData and the JSON twin both rely on it.
    /// </summary>
    [XmlIgnore]
    public bool MappedReportTemplatesSpecified => MappedReportTemplates.Count != 0;

    [XmlIgnore]
    [System.Runtime.Serialization.DataMember(Name = "MappedReportTemplates", EmitDefaultValue = false)]
    public List<MappedReportTemplateDefinition>? MappedReportTemplatesForJsonSerialization
    {
        get => MappedReportTemplatesSpecified ? MappedReportTemplates : null;
        set => MappedReportTemplates = value;
    }

    ///<inheritdoc/>
    public override bool HasData => base.HasData || MappedReportTemplatesSpecified;

    /// <summary>
    /// Returns only this class's key instead of extending the base list.
    /// </summary>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return [PropertyType.MappedReportTemplateDefinitions];
    }

    public override object Clone()
    {
        var multipleMappedReportTemplateDefinitions = new MultipleMappedReportTemplateDefinitions();
        // Adds the clones in order to the empty list that the new instance's constructor creates.
        MappedReportTemplates.ForEach(mappedReportTemplateDefinition => { multipleMappedReportTemplateDefinitions.MappedReportTemplates.Add((MappedReportTemplateDefinition)mappedReportTemplateDefinition.Clone()); });
        return multipleMappedReportTemplateDefinitions;
    }
    /// <summary>
    /// Resets the list to empty after the base initialization.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        this.CreateCollections();
    }
    private void CreateCollections()
    {
        this.MappedReportTemplates = [];
    }
}
