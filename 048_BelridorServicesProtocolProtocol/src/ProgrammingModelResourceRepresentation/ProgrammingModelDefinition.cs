/*
 * Describes one programming model: the Id and Href from IdHyperReferenceBase, plus an optional
 * model type and a preset reference, all kept in the base property store. The enum never
 * serializes directly. ProgrammingModelTypeForSerialization turns it into an integration string on
 * output and parses it back on input. The preset is written to XML only when PresetSpecified is
 * true, and it reaches JSON through PresetForJsonSerializer, which returns null for an empty
 * preset so that EmitDefaultValue drops it. HasData, Clone and GetAllowablePropertyTypes each
 * extend the base behaviour with these two properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.PresetResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProgrammingModelResourceRepresentation;

[XmlType(TypeName = "ProgrammingModel")]
[DataContract(Name = "ProgrammingModel")]
public class ProgrammingModelDefinition : IdHyperReferenceBase
{
   #region: Constructor Definitions

   public ProgrammingModelDefinition()
   {
   }

   public ProgrammingModelDefinition(PropertyValueDictionary values) : base(values)
   { }

   public ProgrammingModelDefinition(int? id,
                           string href,
                           ProgrammingModelType? programmingModelType,
                           PresetHyperReference presetHyperReference)
   {
      Id = id;
      Href = href;
      ProgrammingModelType = programmingModelType;
      Preset = presetHyperReference;
   }

   #endregion

   #region: Public Properties

   [XmlIgnore]
   public ProgrammingModelType? ProgrammingModelType
   {
      get { return GetValue<ProgrammingModelType?>(PropertyType.ProgrammingModelType); }
      set { UpdateValue(PropertyType.ProgrammingModelType, value); }
   }

   [XmlElement(ElementName = "ProgrammingModelType")]
   [DataMember(Name = "ProgrammingModelType", EmitDefaultValue = false)]
   public string ProgrammingModelTypeForSerialization
   {
      get { return ProgrammingModelType != null ? ((ProgrammingModelType)ProgrammingModelType).ToIntegrationString() : null; }
      // A null or empty string clears the type to null and is not parsed; any other text goes
      // through ParseIntegrationString.
      set { ProgrammingModelType = String.IsNullOrEmpty(value) ? (ProgrammingModelType?)null : value.ParseIntegrationString<ProgrammingModelType>(); }
   }

   [XmlElement]
   public PresetHyperReference Preset
   {
      get { return GetValue<PresetHyperReference>(PropertyType.PresetHyperReference); }
      set { UpdateValue(PropertyType.PresetHyperReference, value); }
   }

   [XmlIgnore]
   public bool PresetSpecified
   {
      get { return Preset != null && Preset.HasData; }
   }

   [XmlIgnore]
   [DataMember(Name = "Preset", EmitDefaultValue = false)]
   public PresetHyperReference PresetForJsonSerializer
   {
      get { return PresetSpecified ? Preset : null; }
      set { Preset = value; }
   }

   /// <summary>
   /// True if this object has data values set on it.
   /// </summary>
   public override bool HasData
   {
      // For example, if base.HasData is false, the type is null and Preset is not null but has no
      // data, the result is false.
      get { return base.HasData || ProgrammingModelType != null || PresetSpecified; }
   }

   #endregion

   #region: Public Methods

   public override object Clone()
   {
      // A Preset that exists but holds no data is not copied, so the clone gets a null Preset; the
      // nullable enum is a value and is copied as is.
      return new ProgrammingModelDefinition(Id,
                                  Href == null ? null : (string)Href.Clone(),
                                  ProgrammingModelType,
                                  PresetSpecified ? (PresetHyperReference)Preset.Clone() : null);
   }

   #endregion

   #region: Private Methods

   protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
   {
      return base.GetAllowablePropertyTypes().Concat([PropertyType.ProgrammingModelType,
                                            PropertyType.PresetHyperReference]);
   }

   #endregion
}
