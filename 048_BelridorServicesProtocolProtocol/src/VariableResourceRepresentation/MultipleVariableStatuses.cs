/*
 * Message body carrying a list of variable statuses under PropertyType.VariableStatuses, with each
 * item written as a VariableStatus element. CreateCollections runs from both constructors and
 * again from Initialize, so VariableStatuses starts as an empty list and the Specified check
 * assumes it stays non-null. An empty list produces no array in XML and a null, omitted member in
 * JSON.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.VariableResourceRepresentation;

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[XmlType(TypeName = "MultipleVariableStatuses")]
[DataContract(Name = "MultipleVariableStatuses")]
public class MultipleVariableStatuses : PropertyValueObjectBase, ICommuniqueBody
{
    /// <summary>
    /// Forwards null values so that the list is created on the default path too.
    /// </summary>
    public MultipleVariableStatuses()
        : this(null)
    { }

    public MultipleVariableStatuses(
        PropertyValueDictionary values)
        : base(values)
    {
        this.CreateCollections();
    }

    [XmlArray]
    [XmlArrayItem(ElementName = "VariableStatus")]
    public List<VariableStatus> VariableStatuses
    {
        get { return this.GetValue<List<VariableStatus>>(PropertyType.VariableStatuses); }
        set { this.UpdateValue(PropertyType.VariableStatuses, value); }
    }

    [XmlIgnore]
    public bool VariableStatusesSpecified
    {
        // Count with no null check: assigning null to VariableStatuses makes this throw
        // NullReferenceException.
        get { return this.VariableStatuses.Count > 0; }
    }

    [XmlIgnore]
    [DataMember(Name = "VariableStatuses", EmitDefaultValue = false)]
    public List<VariableStatus> VariableStatusesForJsonSerialization
    {
        get { return this.VariableStatusesSpecified ? this.VariableStatuses : null; }
        set { this.VariableStatuses = value; }
    }

    public override bool HasData
    {
        get
        {
            return
                base.HasData ||
                this.VariableStatusesSpecified;
        }
    }

    public override object Clone()
    {
        // A new instance with its own empty list receives a Clone of every status, in source
        // order.
        MultipleVariableStatuses multipleVariableStatuses = new();

        this.VariableStatuses.ForEach(delegate (VariableStatus variableStatus) { multipleVariableStatuses.VariableStatuses.Add((VariableStatus)variableStatus.Clone()); });

        return multipleVariableStatuses;
    }

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new[]
        {
            PropertyType.VariableStatuses,
        };
    }

    protected override void Initialize()
    {
        // Recreating the list after base.Initialize leaves the object with no statuses.
        base.Initialize();

        this.CreateCollections();
    }

    private void CreateCollections()
    {
        this.VariableStatuses = new List<VariableStatus>();
    }
}
