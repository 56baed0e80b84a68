/*
 * Describes one processor system: the Id and Href from IdHyperReferenceBase, plus an optional
 * activation state kept in the property store. The enum reaches both XML and JSON only as an
 * integration string through ObjectActivationStateForSerialization. A null state gives a null
 * string, which XmlSerializer leaves out and EmitDefaultValue drops from JSON. HasData, Clone and
 * the allowable property types each add the activation state to the base behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProcessorSystemResourceRepresentation;

[XmlType(TypeName = "ProcessorSystem")]
[DataContract(Name = "ProcessorSystem")]
public class ProcessorSystemDefinition : IdHyperReferenceBase
{
   #region: Constructor Definitions

   public ProcessorSystemDefinition()
   {
   }

   public ProcessorSystemDefinition(PropertyValueDictionary values)
      : base(values)
   {
   }

   public ProcessorSystemDefinition(int? id, string href, ObjectActivationState? objectActivationState)
   {
      Id = id;
      Href = href;
      ObjectActivationState = objectActivationState;
   }

   #endregion

   #region: Public Properties

   [XmlIgnore]
   public ObjectActivationState? ObjectActivationState
   {
      get { return GetValue<ObjectActivationState?>(PropertyType.ObjectActivationState); }
      set { UpdateValue(PropertyType.ObjectActivationState, value); }
   }

   [XmlElement(ElementName = "ObjectActivationState")]
   [DataMember(Name = "ObjectActivationState", EmitDefaultValue = false)]
   public string ObjectActivationStateForSerialization
   {
      get { return ObjectActivationState != null ? ((ObjectActivationState)ObjectActivationState).ToIntegrationString() : null; }
      // Null or empty input clears the state and is not parsed.
      set { ObjectActivationState = String.IsNullOrEmpty(value) ? (ObjectActivationState?)null : value.ParseIntegrationString<ObjectActivationState>(); }
   }

   #endregion

   #region: Public Properties

   /// <summary>
   /// True if this object has data values set on it.
   /// </summary>
   public override bool HasData
   {
      get { return base.HasData || ObjectActivationState != null; }
   }

   #endregion

   #region: Public Methods

   public override object Clone()
   {
      // Id and the activation state are value types and Href is a string, so the clone shares
      // nothing mutable with the source.
      return new ProcessorSystemDefinition(Id, Href == null ? null : (string)Href.Clone(), ObjectActivationState);
   }

   #endregion

   #region: Private Methods

   protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
   {
      return base.GetAllowablePropertyTypes().Concat([PropertyType.ObjectActivationState]);
   }

   #endregion
}
