/*
 * Carries a list of AreaSearchResult items as a message body, stored in the base property store
 * under the AreaSearchResults key. The constructors and Initialize supply an empty list. The list
 * is written to XML or data-contract output only when it holds at least one item. Clone produces
 * an independent deep copy.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
  [XmlType(TypeName = "MultipleAreaSearchResults")]
  [DataContract]
  public class MultipleAreaSearchResults : PropertyValueObjectBase, ICommuniqueBody
  {
    #region Construction

    public MultipleAreaSearchResults()
      : this(null)
    {
    }

    public MultipleAreaSearchResults(PropertyValueDictionary values)
      : base(values)
    {
      CreateCollections();
    }

    #endregion

    #region Properties

    [XmlArray]
    [XmlArrayItem(ElementName = "AreaSearchResult")]
    public List<AreaSearchResult> AreaSearchResults
    {
      get { return GetValue<List<AreaSearchResult>>(PropertyType.AreaSearchResults); }
      set { UpdateValue(PropertyType.AreaSearchResults, value); }
    }

    /// <summary>
    /// XmlSerializer uses this flag to skip the AreaSearchResults element when the list is empty.
    /// It reads Count directly, so it relies on the list that construction supplies.
    /// </summary>
    [XmlIgnore]
    public bool AreaSearchResultsSpecified => AreaSearchResults.Count > 0;

    /// <summary>
    /// Null for an empty list, so EmitDefaultValue = false omits the member from data-contract
    /// output.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "AreaSearchResults", EmitDefaultValue = false)]
    public List<AreaSearchResult> AreaSearchResultsForJsonSerialization
    {
      get {
        return AreaSearchResultsSpecified ? AreaSearchResults : null;
      }
      set { AreaSearchResults = value; }
    }

    #endregion

    #region Public Overrides

    public override bool HasData => base.HasData || AreaSearchResultsSpecified;

    /// <summary>
    /// Starts from a new instance whose list is empty and adds a clone of each result, so later
    /// edits to either copy do not reach the other.
    /// </summary>
    public override object Clone()
    {
      MultipleAreaSearchResults clone = new MultipleAreaSearchResults();

      AreaSearchResults.ForEach(areaSearchResult => clone.AreaSearchResults.Add((AreaSearchResult)areaSearchResult.Clone()));

      return clone;
    }

    #endregion

    #region Protected Overrides

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
      return new[]
               {
                 PropertyType.AreaSearchResults
               };
    }

    /// <summary>
    /// The base's initialization is followed by a fresh empty list, keeping the list non-null for
    /// the members above.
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
      AreaSearchResults = new List<AreaSearchResult>();
    }

    #endregion
  }
}
