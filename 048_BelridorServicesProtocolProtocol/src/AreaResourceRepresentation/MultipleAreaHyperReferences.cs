/*
 * Wraps a list of AreaHyperReference items as a message body, keeping the list in the base
 * property store under the AreaHrefs key. The constructors and Initialize put an empty list in
 * place, so the getters below can read Count without a null check. XML output and data-contract
 * output both leave the list out when it is empty, and Clone copies every item.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
  [XmlType(TypeName = "MultipleAreaHyperReferences")]
  [DataContract(Name = "MultipleAreaHyperReferences")]
  public class MultipleAreaHyperReferences : PropertyValueObjectBase, ICommuniqueBody
  {
    #region Construction

    public MultipleAreaHyperReferences()
      : this(null)
    {
    }

    public MultipleAreaHyperReferences(PropertyValueDictionary values)
      : base(values)
    {
      CreateCollections();
    }

    #endregion

    #region Properties

    [XmlArray]
    [XmlArrayItem(ElementName = "Area")]
    public List<AreaHyperReference> Areas
    {
      get { return GetValue<List<AreaHyperReference>>(PropertyType.AreaHrefs); }
      set { UpdateValue(PropertyType.AreaHrefs, value); }
    }

    /// <summary>
    /// XmlSerializer reads a public bool named after a member plus Specified to decide whether to
    /// write that member, so an empty list produces no Areas element.
    /// </summary>
    [XmlIgnore]
    public bool AreasSpecified => Areas.Count > 0;

    /// <summary>
    /// Returning null for an empty list lets EmitDefaultValue = false drop the member from
    /// data-contract output. On read, the setter stores whatever list arrives.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "Areas", EmitDefaultValue = false)]
    public List<AreaHyperReference> AreasForJsonSerialization
    {
      get {
        return AreasSpecified ? Areas : null;
      }
      set { Areas = value; }
    }

    #endregion

    #region Public Overrides

    public override bool HasData => base.HasData || AreasSpecified;

    /// <summary>
    /// The parameterless constructor gives the clone its own empty list, which is then filled with
    /// a clone of each item, so no item is shared with the original.
    /// </summary>
    public override object Clone()
    {
      MultipleAreaHyperReferences clone = new MultipleAreaHyperReferences();

      Areas.ForEach(areaHyperReference => clone.Areas.Add((AreaHyperReference)areaHyperReference.Clone()));

      return clone;
    }

    #endregion

    #region Protected Overrides

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
      return new[]
               {
                 PropertyType.AreaHrefs
               };
    }

    /// <summary>
    /// Replaces the list with a fresh empty one after the base has initialized, so Count and
    /// ForEach find a list.
    /// </summary>
    protected override void Initialize()
    {
      base.Initialize();

      CreateCollections();
    }

    #endregion

    #region Private Methods

    private void CreateCollections()
    {
      Areas = new List<AreaHyperReference>();
    }

    #endregion
  }
}
