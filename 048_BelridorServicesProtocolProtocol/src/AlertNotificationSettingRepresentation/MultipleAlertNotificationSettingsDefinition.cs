/*
 * Wraps a list of alert notification settings as a message body, keeping the list in the property
 * dictionary under a single key. Both constructors end in CreateCollections, and Initialize
 * repeats that call, so the list is present for the Specified check and for Clone. An empty list
 * is left out of XML through the Specified flag. It is left out of JSON because the JSON view
 * returns null and EmitDefaultValue=false drops it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AlertNotificationSettingRepresentation
{
    [XmlType("MultipleAlertNotificationSettings")]
    [DataContract(Name = "MultipleAlertNotificationSettings")]
    public class MultipleAlertNotificationSettingsDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Chains to the dictionary constructor with null, so the empty list is created on this
        /// path too.
        /// </summary>
        public MultipleAlertNotificationSettingsDefinition()
            : this(null)
        {
        }

        public MultipleAlertNotificationSettingsDefinition(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "AlertNotificationSetting")]
        public List<AlertNotificationSettingDefinition> AlertNotificationSettings
        {
            get { return GetValue<List<AlertNotificationSettingDefinition>>(PropertyType.AlertNotificationSettings); }
            set { UpdateValue(PropertyType.AlertNotificationSettings, value); }
        }

        /// <summary>
        /// Reads Count without a null check, relying on CreateCollections having assigned a list.
        /// </summary>
        [XmlIgnore]
        public bool AlertNotificationSettingsSpecified=> AlertNotificationSettings.Count > 0;

        [XmlIgnore]
        [DataMember(Name = "AlertNotificationSettings", EmitDefaultValue = false)]
        public List<AlertNotificationSettingDefinition> AlertNotificationSettingListForJsonSerialization
        {
            get { return AlertNotificationSettingsSpecified ? AlertNotificationSettings : null; }
            set { AlertNotificationSettings = value; }
        }

        public override bool HasData => base.HasData || AlertNotificationSettingsSpecified;

        public override object Clone()
        {
            // The new instance starts with its own empty list from the constructor, and each
            // setting is cloned into it, so the copy shares no elements with the original.
            var multipleAlertNotificationSettingList = new MultipleAlertNotificationSettingsDefinition();

            AlertNotificationSettings.ForEach(alerts =>
            multipleAlertNotificationSettingList.AlertNotificationSettings.Add((AlertNotificationSettingDefinition)alerts.Clone()));

            return multipleAlertNotificationSettingList;
        }

        /// <summary>
        /// Returns only this key and, unlike AlertNotificationSettingDefinition, does not add the
        /// base's keys.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                {
                    PropertyType.AlertNotificationSettings
                };
        }

        /// <summary>
        /// Puts a fresh empty list back after the base's Initialize runs, so the collection is
        /// present again after reinitialization.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            AlertNotificationSettings = new List<AlertNotificationSettingDefinition>();
        }
    }
}
