/*
 * Wraps a single PresetDefinition as a message body, stored under the Preset key. The preset is
 * written to XML only when PresetSpecified is true, meaning it exists and has data. JSON sees it
 * only through PresetJsonSerializer, which otherwise returns null so that the preset is omitted.
 * HasData follows the same test, and Clone deep-copies the preset through its own Clone, leaving a
 * null preset null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.PresetResourceRepresentation
{
   [XmlType(TypeName = "OnePreset")]
   [DataContract(Name = "OnePreset")]
   public class OnePresetDefinition : PropertyValueObjectBase, ICommuniqueBody
   {
      #region: Constructor Definitions

      public OnePresetDefinition()
      {
      }

      public OnePresetDefinition(PropertyValueDictionary values)
      {
      }

      public OnePresetDefinition(PresetDefinition presetDefinition)
      {
         Preset = presetDefinition;
      }

      #endregion

      #region: Public Properties

      [XmlElement]
      public PresetDefinition Preset
      {
         get { return GetValue<PresetDefinition>(PropertyType.Preset); }
         set { UpdateValue(PropertyType.Preset, value); }
      }

      [XmlIgnore]
      public bool PresetSpecified
      {
         get { return Preset != null && Preset.HasData; }
      }

      [XmlIgnore]
      [DataMember(Name = "Preset", EmitDefaultValue = false)]
      public PresetDefinition PresetJsonSerializer
      {
         get { return PresetSpecified ? Preset : null; }
         set { Preset = value; }
      }

      /// <summary>
      /// True if this object has data values set on it.
      /// </summary>
      public override bool HasData
      {
         get { return base.HasData || PresetSpecified; }
      }

      #endregion

      #region: Public Methods

      public override object Clone()
      {
         return new OnePresetDefinition(Preset == null
            ? null
            : (PresetDefinition)Preset.Clone());
      }

      #endregion

      #region: Private Methods

      protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
      {
         // Only the Preset key is listed, and nothing is taken from the base class's allowable
         // types.
         return
         [
            PropertyType.Preset
         ];
      }

      #endregion
   }
}
