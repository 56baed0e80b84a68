/*
 * Holds the parameters for merging space types: an optional colour, a name and a list of
 * space-type references, each kept under its PropertyType key in the base property store through
 * GetValue and UpdateValue. XML output uses ColorForJsonSerialization, NameForJsonSerialization
 * and the SpaceTypes array. DataContract JSON output uses Color, Name and
 * SpaceTypesForJsonSerialization. The Specified checks decide when a value counts as present, and
 * HasData and Clone build on those same checks.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract;

using Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[XmlType]
[DataContract]
public class MergeSpaceTypesParameters : PropertyValueObjectBase
{
    /// <summary>
    /// Only the values constructor calls CreateCollections, so after this one SpaceTypes may be
    /// null; SpaceTypesSpecified and Clone both allow for that.
    /// </summary>
    public MergeSpaceTypesParameters()
    { }

    public MergeSpaceTypesParameters(PropertyValueDictionary values)
        : base(values)
    {
        this.CreateCollections();
    }

    [XmlIgnore]
    [DataMember(EmitDefaultValue = false)]
    public Color Color
    {
        get { return this.GetValue<Color>(PropertyType.Color); }
        set { this.UpdateValue(PropertyType.Color, value); }
    }

    [XmlIgnore]
    public bool ColorSpecified
    {
        // A colour counts only when it is non-null and its own HasData is true, so an empty Color
        // object is treated like no colour.
        get { return this.Color != null && this.Color.HasData; }
    }

    /// <summary>
    /// Source of the XML Color element: an unspecified colour reads as null, and XmlSerializer
    /// writes no element for a null reference.
    /// </summary>
    [XmlElement(ElementName = "Color")]
    public Color ColorForJsonSerialization
    {
        get { return this.ColorSpecified ? this.Color : null; }
        set { this.Color = value; }
    }
    
    [XmlIgnore]
    [DataMember(EmitDefaultValue = false)]
    public string Name
    {
        get { return this.GetValue<string>(PropertyType.Name); }
        set { this.UpdateValue(PropertyType.Name, value); }
    }

    [XmlIgnore]
    public bool NameSpecified
    {
        // A null, empty or whitespace-only name such as "  " is not specified and is left out of
        // the XML. JSON still writes any non-null Name, because the DataMember sits on Name
        // itself.
        get { return !string.IsNullOrWhiteSpace(this.Name); }
    }

    [XmlElement(ElementName = "Name")]
    public string NameForJsonSerialization
    {
        get { return this.NameSpecified ? this.Name : null; }
        set { this.Name = value; }
    }

    [XmlArray]
    [XmlArrayItem(ElementName = "SpaceType")]
    public List<SpaceTypeHyperReference> SpaceTypes
    {
        get { return this.GetValue<List<SpaceTypeHyperReference>>(PropertyType.SpaceTypes); }
        set { this.UpdateValue(PropertyType.SpaceTypes, value); }
    }

    /// <summary>
    /// XmlSerializer pairs this with SpaceTypes by name, so a null or empty list writes no
    /// SpaceTypes array.
    /// </summary>
    [XmlIgnore]
    public bool SpaceTypesSpecified
    {
        get { return this.SpaceTypes != null && this.SpaceTypes.Count > 0; }
    }

    [XmlIgnore]
    [DataMember(Name = "SpaceTypes", EmitDefaultValue = false)]
    public List<SpaceTypeHyperReference> SpaceTypesForJsonSerialization
    {
        get { return this.SpaceTypesSpecified ? this.SpaceTypes : null; }
        set { this.SpaceTypes = value; }
    }

    public override bool HasData
    {
        get
        {
            return base.HasData || this.SpaceTypesSpecified || this.NameSpecified || this.ColorSpecified;
        }
    }

    public override object Clone()
    {
        // A new list is built only when there are entries, so a source with an empty list clones
        // to one whose SpaceTypes is null; each reference in a non-empty list is deep-copied
        // through its own Clone.
        List<SpaceTypeHyperReference> spaceTypes = null;
        if (this.SpaceTypesSpecified)
        {
            spaceTypes = new List<SpaceTypeHyperReference>();
            foreach (SpaceTypeHyperReference spaceType in this.SpaceTypes)
            {
                spaceTypes.Add((SpaceTypeHyperReference)spaceType.Clone());
            }
        }

        return new MergeSpaceTypesParameters
        {
            Color = this.Color == null ? null : (Color)this.Color.Clone(),
            Name = this.Name == null ? null : (string)this.Name.Clone(),
            SpaceTypes = spaceTypes
        };
    }

    /// <summary>
    /// The three keys that the Color, Name and SpaceTypes properties read and write.
    /// </summary>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new[]
        {
            PropertyType.Color,
            PropertyType.Name,
            PropertyType.SpaceTypes
        };
    }

    private void CreateCollections()
    {
        this.SpaceTypes = new List<SpaceTypeHyperReference>();
    }
}
