/*
 * Message body wrapping a single shade group preset definition. The definition is written as
 * Preset in both XML and JSON, with OneShadeGroupPreset and OnePreset as the type names. It is
 * kept under the ShadeGroupPresetDefinition key of the base class's keyed store. A definition with
 * no data is treated as absent by both serializers and by HasData.
 */
using JetBrains.Annotations;
using Belridor.Services.Protocol.ProtocolDataContract;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupPresetResourceRepresentation
{
    [MessageBodyType("OnePresetDefinition")]
    [XmlType(TypeName = "OneShadeGroupPreset")]
    [DataContract(Name = "OnePreset")]
    public class OneShadeGroupPresetDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneShadeGroupPresetDefinition()
        {
        }

        public OneShadeGroupPresetDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneShadeGroupPresetDefinition(ShadeGroupPresetDefinition presetDefinition)
        {
            ShadeGroupPreset = presetDefinition;
        }

        [XmlElement(ElementName = "Preset")]
        public ShadeGroupPresetDefinition ShadeGroupPreset
        {
            get { return GetValue<ShadeGroupPresetDefinition>(PropertyType.ShadeGroupPresetDefinition); }
            set { UpdateValue(PropertyType.ShadeGroupPresetDefinition, value); }
        }

        [XmlIgnore]
        public bool ShadeGroupPresetSpecified
        {
            // Null and empty definitions both count as unspecified, so no empty Preset element is
            // written to XML.
            get { return ShadeGroupPreset != null && ShadeGroupPreset.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "Preset", EmitDefaultValue = false)]
        public ShadeGroupPresetDefinition ShadeGroupPresetForJsonSerializer
        {
            // Returns null unless the definition holds data, so JSON omits Preset. The setter
            // writes through to ShadeGroupPreset.
            get { return ShadeGroupPresetSpecified ? ShadeGroupPreset : null; }
            set { ShadeGroupPreset = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || ShadeGroupPresetSpecified; }
        }

        public override Object Clone()
        {
            // A null definition stays null. Otherwise the definition's own Clone supplies the
            // copy.
            return new OneShadeGroupPresetDefinition(ShadeGroupPreset == null ? null : (ShadeGroupPresetDefinition)ShadeGroupPreset.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new List<PropertyType>()
                   {
                       PropertyType.ShadeGroupPresetDefinition
                   };
        }
    }
}
