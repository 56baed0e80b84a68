/*
 * A named link to a processor system with an optional sort order, built on HyperReferenceBase.
 * Name and Href are overridden only to attach XML attribute names, and their values stay in the
 * base. For JSON, each has a shadow property that returns null unless the base's Specified flag is
 * true, and SortOrder maps onto BaseSortOrder. XML needs a non-nullable int attribute, so
 * SortOrderForXmlSerializer wraps SortOrder, and its Specified flag tells XmlSerializer when to
 * write it.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProcessorSystemResourceRepresentation;

[XmlType(TypeName = "ProcessorSystemHyperReference")]
[DataContract(Name = "ProcessorSystemHyperReference")]
public class ProcessorSystemHyperReference : HyperReferenceBase
{
   #region: Constructor Definitions

   public ProcessorSystemHyperReference() { }

   public ProcessorSystemHyperReference(PropertyValueDictionary values)
      : base(values)
   { }

   public ProcessorSystemHyperReference(string name, string href, int? sortOrder)
   {
      Name = name;
      Href = href;
      SortOrder = sortOrder;
   }

   #endregion

   #region: Public Properties

   [XmlAttribute(AttributeName = "Name")]
   public override string Name
   {
      get { return base.Name; }
      set { base.Name = value; }
   }

   [XmlIgnore]
   [DataMember(Name = "Name", EmitDefaultValue = false)]
   public string NameForJsonSerializer
   {
      get { return NameSpecified ? Name : null; }
      set { Name = value; }
   }

   [XmlAttribute(AttributeName = "href")]
   public override string Href
   {
      get { return base.Href; }
      set { base.Href = value; }
   }

   [XmlIgnore]
   [DataMember(Name = "href", EmitDefaultValue = false)]
   public string HrefForJsonSerializer
   {
      get { return HrefSpecified ? Href : null; }
      set { Href = value; }
   }

   [XmlIgnore]
   [DataMember(EmitDefaultValue = false)]
   public int? SortOrder
   {
      get { return BaseSortOrder; }
      set { BaseSortOrder = value; }
   }

   [XmlAttribute(AttributeName = "SortOrder")]
   public int SortOrderForXmlSerializer
   {
      // XmlSerializer reads this only when SortOrderForXmlSerializerSpecified returns true.
      // Reading it directly while SortOrder is null throws InvalidOperationException from
      // Nullable.Value.
      get { return SortOrder.Value; }
      set { SortOrder = value; }
   }

   [XmlIgnore]
   public bool SortOrderForXmlSerializerSpecified
   {
      get { return BaseSortOrderSpecified; }
   }

   #endregion

   #region: Public Methods

   public override object Clone()
   {
      return new ProcessorSystemHyperReference(Name == null ? null : (string)Name.Clone(), Href == null ? null : (string)Href.Clone(), SortOrder);
   }

   #endregion
}
