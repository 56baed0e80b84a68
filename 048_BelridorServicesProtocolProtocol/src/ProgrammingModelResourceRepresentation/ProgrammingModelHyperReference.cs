/*
 * A bare reference to a programming model that carries only the Id and Href of
 * IdHyperReferenceBase and adds no properties of its own. Clone builds a new reference from the
 * same Id and Href, and the allowable property types are exactly the base set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProgrammingModelResourceRepresentation
{
   [XmlType]
   [DataContract(Name = "ProgrammingModel")]
   public class ProgrammingModelHyperReference : IdHyperReferenceBase
   {
      #region: Constructor Definitions

      public ProgrammingModelHyperReference() { }

      public ProgrammingModelHyperReference(PropertyValueDictionary values)
         : base(values)
      { }

      public ProgrammingModelHyperReference(int? id, string href)
      {
         Id = id;
         Href = href;
      }

      #endregion

      #region: Public Methods

      public override object Clone()
      {
         return new ProgrammingModelHyperReference(Id, Href == null ? null : (string)Href.Clone());
      }

      #endregion

      #region: Private Methods

      protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
      {
         return base.GetAllowablePropertyTypes();
      }

      #endregion
   }
}
