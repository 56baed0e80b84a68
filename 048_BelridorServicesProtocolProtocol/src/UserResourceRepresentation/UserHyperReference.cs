/*
 * Minimal user reference: adds a login id to the id and href from IdHyperReferenceBase and keeps
 * it in the same keyed store. The login id is written as an XML attribute, or as a JSON member
 * that is omitted when empty.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;

[XmlType]
[DataContract(Name = "User")]
public class UserHyperReference : IdHyperReferenceBase
{
   public UserHyperReference()
   {
   }

   public UserHyperReference(PropertyValueDictionary values) : base(values)
   {
   }

   /// <summary>
   /// Assigns through the property setters, so each value lands in the keyed store.
   /// </summary>
   public UserHyperReference(int? id, string loginId, string href)
   {
      Id = id;
      Href = href;
      LoginId = loginId;
   }

   [XmlAttribute]
   public string LoginId
   {
      get => GetValue<string>(PropertyType.LoginId);
      set => UpdateValue(PropertyType.LoginId, value);
   }

   [XmlIgnore]
   public bool LoginIdSpecified =>
      !string.IsNullOrEmpty(LoginId);

   /// <summary>
   /// JSON serializer does not respect XmlIgnore, so this API gives a way to hide the attribute from JSON serialization.
   /// </summary>
   [XmlIgnore]
   [DataMember(Name = "LoginId", EmitDefaultValue = false)]
   public string LoginIdForJsonSerializer
   {
      get => LoginIdSpecified
         ? LoginId
         : null;
      set => LoginId = value;
   }

   public override bool HasData => base.HasData || LoginIdSpecified;

   /// <summary>
   /// Returns a new reference with the same id, login id and href; UserDefinition overrides this to
   /// copy its own values as well.
   /// </summary>
   public override object Clone() => 
      new UserHyperReference(Id.HasValue ? Id : null,
         LoginId == null ? null : (string)LoginId.Clone(),
         Href == null ? null : (string)Href.Clone());

   /// <summary>
   /// Adds LoginId to the keys the base type allows.
   /// </summary>
   protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() =>
      base.GetAllowablePropertyTypes()
         .Concat([PropertyType.LoginId]);
}
