/*
 * Carries a list of AreaStatus items as a message body, kept in the base property store under the
 * AreaStatuses key. An empty list is supplied by the constructors and after base initialization.
 * An empty list is omitted from both XML and data-contract output, and Clone deep-copies each
 * status.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
  [XmlType(TypeName = "MultipleAreaStatuses")]
  [DataContract]
  public class MultipleAreaStatuses : PropertyValueObjectBase, ICommuniqueBody
  {
    #region Construction

    public MultipleAreaStatuses()
      : this(null)
    {
    }

    public MultipleAreaStatuses(PropertyValueDictionary values)
      : base(values)
    {
      CreateCollections();
    }

    #endregion

    #region Properties

    [XmlArray]
    [XmlArrayItem(ElementName = "AreaStatus")]
    public List<AreaStatus> AreaStatuses
    {
      get { return GetValue<List<AreaStatus>>(PropertyType.AreaStatuses); }
      set { UpdateValue(PropertyType.AreaStatuses, value); }
    }

    /// <summary>
    /// XmlSerializer checks this flag before writing AreaStatuses, so an empty list writes no
    /// element. Count is read without a null check.
    /// </summary>
    [XmlIgnore]
    public bool AreaStatusesSpecified => AreaStatuses.Count > 0;

    /// <summary>
    /// Returns null when there are no statuses so that EmitDefaultValue = false drops the member
    /// from data-contract output.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "AreaStatuses", EmitDefaultValue = false)]
    public List<AreaStatus> AreaStatusesForJsonSerialization
    {
      get {
        return AreaStatusesSpecified ? AreaStatuses : null;
      }
      set { AreaStatuses = value; }
    }

    #endregion

    #region Public Overrides

    public override bool HasData => base.HasData || AreaStatusesSpecified;

    /// <summary>
    /// The new instance starts with its own empty list and receives a clone of each status, so the
    /// two copies share no items.
    /// </summary>
    public override object Clone()
    {
      MultipleAreaStatuses clone = new MultipleAreaStatuses();

      AreaStatuses.ForEach(areaStatus => clone.AreaStatuses.Add((AreaStatus)areaStatus.Clone()));

      return clone;
    }

    #endregion

    #region Protected Overrides

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
      return new[]
               {
                 PropertyType.AreaStatuses
               };
    }

    /// <summary>
    /// Re-creates the empty list after the base has initialized, so later reads of Count find a
    /// list.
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
      AreaStatuses = new List<AreaStatus>();
    }

    #endregion
  }
}
