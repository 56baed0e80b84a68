/*
 * Holds the list of shade group hrefs that may be included in a shared scene, stored in the base
 * class's keyed store under the Hrefs key. Initialize supplies an empty list, so an empty list is
 * the normal unset state. Both XML and JSON leave the list out when it has no entries.
 */
using System;

using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class SharedSceneParameters : PropertyValueObjectBase
    {
        public SharedSceneParameters()
        {
        }

        public SharedSceneParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Chains to the dictionary constructor with a null dictionary, then stores the caller's
        /// list under Hrefs.
        /// </summary>
        public SharedSceneParameters(List<String> shadeGroupHrefs) : this((PropertyValueDictionary)null)
        {
            ShadeGroupHrefs = shadeGroupHrefs;
        }

        /// <summary>
        /// Contains the list of ShadeGroups that can be included in SharedScene
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "ShadeGroupHref")]
        public List<String> ShadeGroupHrefs
        {
            get { return GetValue<List<String>>(PropertyType.Hrefs); }
            set { UpdateValue(PropertyType.Hrefs, value); }
        }

        [XmlIgnore]
        public bool ShadeGroupHrefsSpecified
        {
            // An empty list, not null, marks the value as unset. Count is read directly, so this
            // relies on the list having been created by Initialize or set to a non-null list.
            get { return ShadeGroupHrefs.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "ShadeGroupHrefs", EmitDefaultValue = false)]
        public List<String> ShadeGroupHrefsForJsonSerialization
        {
            // Returns null for an empty list so that JSON omits the member. The setter writes
            // through to ShadeGroupHrefs.
            get { return ShadeGroupHrefsSpecified ? ShadeGroupHrefs : null; }
            set { ShadeGroupHrefs = value; }
        }
        
        public override bool HasData
        {
            get { return base.HasData || (ShadeGroupHrefsSpecified); }
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new List<PropertyType>()
                   {
                       PropertyType.Hrefs,
                   };
        }
        
        public override Object Clone()
        {
            // Adds to the new instance's list, so this depends on that list already existing after
            // the parameterless constructor.
            SharedSceneParameters capturedSceneParameters = new SharedSceneParameters();

            (ShadeGroupHrefs).ForEach(href => capturedSceneParameters.ShadeGroupHrefs.Add((String)href.Clone()));

            return capturedSceneParameters;
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Lets the base initialization run first, then gives the object an empty href list.
            CreateCollections();
        }

        private void CreateCollections()
        {
            ShadeGroupHrefs = new List<String>();
        }
    }
}
