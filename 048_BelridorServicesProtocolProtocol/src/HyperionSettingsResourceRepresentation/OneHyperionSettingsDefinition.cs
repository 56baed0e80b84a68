/*
 * Wraps a single settings definition as a message body and stores it under one property key in the
 * base dictionary. XML reads and writes the plain HyperionSettings property. JSON goes through a
 * separate member that hides empty content. Both paths use the same Specified check, which treats
 * a null definition and one whose HasData is false alike.
 */
using System.Xml.Serialization;

using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.HyperionSettingsResourceRepresentation
{
     [XmlType(TypeName = "OneHyperionSettings")]
[DataContract(Name = "OneHyperionSettings")]
      public class OneHyperionSettingsDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneHyperionSettingsDefinition()
        {
        }
        
        public OneHyperionSettingsDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneHyperionSettingsDefinition(HyperionSettingsDefinition hyperionSettings)
        {
            this.HyperionSettings = hyperionSettings;
        }
        
        [XmlElement]
        public HyperionSettingsDefinition HyperionSettings
        {
            get
            {
                return GetValue<HyperionSettingsDefinition>(PropertyType.HyperionSettings);
            }
            set
            {
                UpdateValue(PropertyType.HyperionSettings, value);
            }
        }

        /// <summary>
        /// XmlSerializer finds this flag by its naming convention and uses it to decide whether to
        /// write the HyperionSettings element, so an empty definition is left out of the XML.
        /// </summary>
        [XmlIgnore]
        public bool HyperionSettingsSpecified
        {
            get
            {
                return this.HyperionSettings != null && this.HyperionSettings.HasData;
            }
        }
    
        [XmlIgnore]
         [DataMember(Name = "HyperionSettings", EmitDefaultValue = false)]
         public HyperionSettingsDefinition HyperionSettingsForJsonSerializer 
        { 
            // Returning null here lets EmitDefaultValue = false drop the JSON member when the
            // definition is null or has no data.
            get
            {
                if (this.HyperionSettingsSpecified)
                    return this.HyperionSettings;
                else
                    return null;
            }
            set
            {
                this.HyperionSettings = value;
            }
        }
        
        public override bool HasData
        {
            get
            {
                return base.HasData || this.HyperionSettingsSpecified;
            }
        }

        /// <summary>
        /// The inner definition is cloned rather than shared with the copy.
        /// </summary>
        public override object Clone()
        {
            return new OneHyperionSettingsDefinition(this.HyperionSettings == null ? null : (HyperionSettingsDefinition)this.HyperionSettings.Clone());
        }

        /// <summary>
        /// Names the one key that the HyperionSettings property reads and writes through GetValue
        /// and UpdateValue.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] {
                PropertyType.HyperionSettings};
        }
    }
}
