/*
 * Wraps a list of feature references as a message body and keeps the list in the keyed value store
 * under FeatureHrefs. Both constructors end by calling CreateCollections, so Features starts as an
 * empty list, and Initialize does the same after base initialisation. An empty list counts as
 * absent: the XML Specified flag is false, the JSON member is null, and it does not count toward
 * HasData.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    [XmlType(TypeName = "MultipleFeatureHyperReferences")]
    [DataContract(Name = "MultipleFeatureHyperReferences")]
    public class MultipleFeatureHyperReferences : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        /// <summary>
        /// Chains to the keyed constructor with null, so list creation happens in one place.
        /// </summary>
        public MultipleFeatureHyperReferences()
            : this(null)
        {
        }

        public MultipleFeatureHyperReferences(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }

        #endregion

        #region Public Properties

        [XmlArray]
        [XmlArrayItem(ElementName = "Feature")]
        public List<FeatureHyperReference> Features
        {
            get { return GetValue<List<FeatureHyperReference>>(PropertyType.FeatureHrefs); }
            set { UpdateValue(PropertyType.FeatureHrefs, value); }
        }

        [XmlIgnore]
        public bool FeaturesSpecified
        {
            // Reads Count directly, so it depends on Features having been set by CreateCollections
            // or by a caller.
            get { return Features.Count > 0; }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Features", EmitDefaultValue = false)]
        public List<FeatureHyperReference> FeaturesForJsonSerialization
        {
            // Returns null for an empty list so EmitDefaultValue=false drops the member, while a
            // non-empty list is written as is.
            get { return FeaturesSpecified ? Features : null; }
            set { Features = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || FeaturesSpecified; }
        }

        #endregion

        #region Public Methods

        public override object Clone()
        {
            var clone = new MultipleFeatureHyperReferences();
            // Adds a clone of each reference to the new object's own list. Two references give two
            // new objects, and editing them leaves this instance unchanged.
            this.Features.ForEach(FeatureHyperReference => clone.Features.Add((FeatureHyperReference)FeatureHyperReference.Clone()));
            return clone;
        }

        #endregion

        #region Protected Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Returns only FeatureHrefs and does not include the base set.
            return new[] { PropertyType.FeatureHrefs };
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        #endregion

        #region Private Methods

        private void CreateCollections()
        {
            Features = new List<FeatureHyperReference>();
        }

        #endregion
    }
}
