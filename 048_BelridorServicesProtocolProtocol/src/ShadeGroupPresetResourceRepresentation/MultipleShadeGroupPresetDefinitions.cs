/*
 * Message body carrying a list of shade group preset definitions. Its names are
 * MultiplePresetDefinitions as the message body type, MultipleShadeGroupPresets in XML and
 * MultiplePresets in JSON. The list lives in the base class's keyed store. It is created empty by
 * the constructor and again by Initialize, so Add and Count are used without null checks. An empty
 * list counts as no data and is left out of both formats. Clone copies each definition through its
 * own Clone.
 */
using JetBrains.Annotations;
using Belridor.Services.Protocol.ProtocolDataContract;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupPresetResourceRepresentation
{
    [MessageBodyType("MultiplePresetDefinitions")]
    [XmlType(TypeName = "MultipleShadeGroupPresets")]
    [DataContract(Name = "MultiplePresets")]
    public class MultipleShadeGroupPresetDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Chains to the dictionary constructor with null, so both construction paths run
        /// CreateCollections.
        /// </summary>
        public MultipleShadeGroupPresetDefinitions() : this((PropertyValueDictionary)null) 
        {
        }
        public MultipleShadeGroupPresetDefinitions(PropertyValueDictionary values) : base(values)
        {
            // Runs after the base constructor, so the object has a list even when values is null.
            if (ShadeGroupPresets == null)
            {
                CreateCollections();
            }
        }

        [XmlArray(ElementName = "Presets")]
        [XmlArrayItem(ElementName = "Preset")]
        public List<ShadeGroupPresetDefinition> ShadeGroupPresets
        {
            get { return GetValue<List<ShadeGroupPresetDefinition>>(PropertyType.ShadeGroupPresetDefinitions); }
            set { UpdateValue(PropertyType.ShadeGroupPresetDefinitions, value); }
        }

        [XmlIgnore]
        public bool ShadeGroupPresetsSpecified
        {
            // Emptiness marks the list as unset. XmlSerializer checks this before writing the
            // Presets element.
            get { return ShadeGroupPresets.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "Presets", EmitDefaultValue = false)]
        public List<ShadeGroupPresetDefinition> ShadeGroupPresetsForJsonSerialization
        {
            // Returns null for an empty list so that JSON drops Presets. The setter writes through
            // to ShadeGroupPresets.
            get { return ShadeGroupPresetsSpecified ? ShadeGroupPresets : null; }
            set { ShadeGroupPresets = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || (ShadeGroupPresetsSpecified); }
        }

        public override Object Clone()
        {
            // Each definition is cloned and added in the original order, so the copy owns its own
            // preset objects.
            MultipleShadeGroupPresetDefinitions multiplePresetDefinitions = new MultipleShadeGroupPresetDefinitions();

            (ShadeGroupPresets).ForEach(presetDefinition => multiplePresetDefinitions.ShadeGroupPresets.Add((ShadeGroupPresetDefinition)presetDefinition.Clone()));

            return multiplePresetDefinitions;
        }
        
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new List<PropertyType>()
                   {
                       PropertyType.ShadeGroupPresetDefinitions,
                   };
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            ShadeGroupPresets = new List<ShadeGroupPresetDefinition>();
        }
    }
}
