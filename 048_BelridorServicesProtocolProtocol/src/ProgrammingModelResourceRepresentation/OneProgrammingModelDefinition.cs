/*
 * Wraps a single ProgrammingModelDefinition as a message body and stores it under the
 * ProgrammingModel key through the base class's GetValue and UpdateValue. XmlSerializer writes the
 * ProgrammingModel element only when ProgrammingModelSpecified is true. The data contract sees the
 * model only through ProgrammingModelJsonSerializer, which returns null, and so is omitted by
 * EmitDefaultValue, unless the model holds data. HasData follows the same rule that the model must
 * be present and not empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProgrammingModelResourceRepresentation;

[XmlType(TypeName = "OneProgrammingModel")]
[DataContract(Name = "OneProgrammingModel")]
public class OneProgrammingModelDefinition : PropertyValueObjectBase, ICommuniqueBody
{
   #region: Constructor Definitions

   public OneProgrammingModelDefinition()
   {
   }

   public OneProgrammingModelDefinition(PropertyValueDictionary values)
      : base(values)
   {
   }

   public OneProgrammingModelDefinition(ProgrammingModelDefinition programmingModelDefinition)
   {
      ProgrammingModel = programmingModelDefinition;
   }

   #endregion

   #region: Public Properties

   [XmlElement]
   public ProgrammingModelDefinition ProgrammingModel
   {
      get { return GetValue<ProgrammingModelDefinition>(PropertyType.ProgrammingModel); }
      set { UpdateValue(PropertyType.ProgrammingModel, value); }
   }

   /// <summary>
   /// XmlSerializer consults a public bool named after the member plus Specified before writing it,
   /// so a model whose HasData is false is left out of the XML.
   /// </summary>
   [XmlIgnore]
   public bool ProgrammingModelSpecified
   {
      get { return ProgrammingModel != null && ProgrammingModel.HasData; }
   }

   [XmlIgnore]
   [DataMember(Name = "ProgrammingModel", EmitDefaultValue = false)]
   public ProgrammingModelDefinition ProgrammingModelJsonSerializer
   {
      get { return ProgrammingModelSpecified ? ProgrammingModel : null; }
      set { ProgrammingModel = value; }
   }

   /// <summary>
   /// True if this object has data values set on it.
   /// </summary>
   public override bool HasData
   {
      get { return base.HasData || ProgrammingModelSpecified; }
   }

   #endregion

   #region: Public Methods

   public override object Clone()
   {
      // This is a deep copy: the inner model is cloned, so the copy and the source share no
      // ProgrammingModelDefinition, and a null model stays null.
      return new OneProgrammingModelDefinition(ProgrammingModel == null ? null : (ProgrammingModelDefinition)ProgrammingModel.Clone());
   }

   #endregion

   #region: Private Methods

   protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
   {
      return [PropertyType.ProgrammingModel];
   }

   #endregion
}
