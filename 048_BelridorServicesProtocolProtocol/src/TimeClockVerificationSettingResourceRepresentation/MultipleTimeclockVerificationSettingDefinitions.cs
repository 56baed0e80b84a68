/*
 * Wraps a list of verification settings as a message body. The list is stored in the property
 * store like any other value. The constructors (when none is supplied) and Initialize create it empty, so callers can
 * add to it without a null check. In XML it is written as a TimeclockVerificationSettings array of
 * TimeclockVerificationSetting elements, and it is left out of JSON when empty.
 */
using System.Collections.Generic;
using Belridor.Services.Protocol.ProtocolDataContract.TimeClockResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.TimeClockVerificationSettingResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockVerificationSettingResourceRepresentation
{
    /// <summary>
    /// SDK contract for a multiple settings of timeclock verification methods in an area
    /// </summary>
    [XmlType(TypeName = "MultipleTimeclockVerificationSettings")]
    [DataContract(Name= "MultipleTimeclockVerificationSettings")]
    public class MultipleTimeclockVerificationSettingDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Chains to the dictionary constructor with null, so the parameterless form also gets the
        /// empty list.
        /// </summary>
        public MultipleTimeclockVerificationSettingDefinitions() : this(null) { }

        /// <summary>
        /// CreateCollections runs after the base constructor and, when no list was supplied, sets the list to a new, empty one.
        /// </summary>
        public MultipleTimeclockVerificationSettingDefinitions(PropertyValueDictionary values) : base(values)
        {
            if (this.TimeclockVerificationSettings == null)
                this.CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName="TimeclockVerificationSetting")]
        public List<TimeclockVerificationSettingDefinition> TimeclockVerificationSettings
        {
            get { return GetValue<List<TimeclockVerificationSettingDefinition>>(PropertyType.TimeclockVerificationSettingDefinitions); }
            set { UpdateValue(PropertyType.TimeclockVerificationSettingDefinitions, value); }
        }

        /// <summary>
        /// Counts items, so an empty list is neither written to XML nor returned for JSON.
        /// </summary>
        [XmlIgnore]
        public bool TimeclockVerificationSettingsSpecified { get { return this.TimeclockVerificationSettings.Count > 0; } }

        [XmlIgnore]
        [DataMember(Name = "TimeclockVerificationSettings", EmitDefaultValue = false)]
        public List<TimeclockVerificationSettingDefinition> TimeclockVerificationSettingsForJsonSerialization
        {
            // Returns null for an empty list so that EmitDefaultValue = false drops it from JSON.
            // On read, the incoming list replaces the stored one.
            get { return TimeclockVerificationSettingsSpecified ? this.TimeclockVerificationSettings : null; }
            set { this.TimeclockVerificationSettings = value; }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData ||
                       TimeclockVerificationSettingsSpecified;
            }
        }

        /// <summary>
        /// Starts from a new instance, whose constructor supplies an empty list, and adds a clone
        /// of every item. The copy therefore shares no setting objects with this one.
        /// </summary>
        public override object Clone()
        {
            var tcvsdefs = new MultipleTimeclockVerificationSettingDefinitions();
            this.TimeclockVerificationSettings.ForEach(timeClockVerificationSettingDefinition =>
                    tcvsdefs.TimeclockVerificationSettings.Add((TimeclockVerificationSettingDefinition)timeClockVerificationSettingDefinition.Clone()));
            return tcvsdefs;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {
                PropertyType.TimeclockVerificationSettingDefinitions
            };
        }

        /// <summary>
        /// Runs the base step first and then gives the list a fresh empty value, so the list exists
        /// after initialization just as after construction.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.TimeclockVerificationSettings = new List<TimeclockVerificationSettingDefinition>();
        }
    }
}
