/*
 * Carries a list of system statuses as a communique body, stored in the base property dictionary
 * under the MultipleSystemStatuses key and written as repeated SystemStatus elements in XML. Both
 * Initialize and the dictionary constructor create the list, so it is non-null after construction;
 * the specified check reads Count directly and depends on that. The JSON member, named
 * SystemsStatus, is omitted while the list is empty. Clone deep-copies every status.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    [XmlType(TypeName = "MultipleSystemStatuses")]
    [DataContract(Name = "MultipleSystemStatuses")]
    public class MultipleSystemStatuses : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public MultipleSystemStatuses() : this((PropertyValueDictionary)null) { }

        public MultipleSystemStatuses(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after the base constructor, so the property holds a list once construction
            // finishes; supplied statuses are kept.
            if (SystemsStatus == null)
            {
                CreateCollections();
            }
        }

        #endregion Constructors

        #region Public Properties

        [XmlArray]
        [XmlArrayItem(ElementName = "SystemStatus")]
        public List<SystemStatus> SystemsStatus
        {
            // The key is MultipleSystemStatuses although the property is named SystemsStatus, and
            // GetAllowablePropertyTypes lists that same key.
            get { return GetValue<List<SystemStatus>>(PropertyType.MultipleSystemStatuses); }
            set { UpdateValue(PropertyType.MultipleSystemStatuses, value); }
        }

        /// <summary>
        /// Used by the json serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean SystemsStatusSpecified
        {
            // An empty list gives false, and HasData then falls back to the base result.
            get { return SystemsStatus.Count != 0; }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SystemsStatus", EmitDefaultValue = false)]
        public List<SystemStatus> SystemsStatusForJsonSerialization
        {
            get { return SystemsStatusSpecified ? SystemsStatus : null; }
            set { SystemsStatus = value; }
        }

        public override Boolean HasData
        {
            get
            {
                return base.HasData || SystemsStatusSpecified;
            }
        }

        #endregion

        #region Overrides

        public override object Clone()
        {
            // The fresh instance already holds an empty list from its constructor, and the loop
            // below fills it.
            MultipleSystemStatuses MultipleSystemStatuses = new MultipleSystemStatuses();

            // Each status is cloned; a source with two statuses yields two new status objects in
            // the same order.
            SystemsStatus.ForEach((SystemStatus) =>
            {
                MultipleSystemStatuses.SystemsStatus.Add((SystemStatus)SystemStatus.Clone());
            });

            return MultipleSystemStatuses;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            PropertyType[] allowableTypes =
			{
                PropertyType.MultipleSystemStatuses
            };

            return allowableTypes;
        }

        /// <summary>
        /// This method is called first in the constructor.  Any actions taken during
        /// this method will be undone by the belridor properties infrasctructure.  Only modify this
        /// method to create new types or collections and explicitly assign them to your properties.
        /// 
        /// This will prevent a null reference exception from being thrown if, when deserializing
        /// data, the local or remote client does not transmit the property data.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // Create collections of the appropriate type and explicitly assign them to the defined properties.
            // This will prevent the collection from being null if the property data is not transmitted.
            CreateCollections();
        }

        private void CreateCollections()
        {
            // A new list on every call, so each instance owns its own collection.
            SystemsStatus = new List<SystemStatus>();
        }

        #endregion Overrides
    }
}
