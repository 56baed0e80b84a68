/*
 * Wraps a single feature definition as a message body, stored under the FeatureDefinition key. The
 * feature counts as present only when it is non-null and reports HasData, so an empty feature is
 * left out of XML and JSON and makes the body report no data unless the base has some.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    [XmlType(TypeName = "OneFeature")]
    [DataContract(Name = "OneFeature")]
    public class OneFeatureDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneFeatureDefinition()
        {
        }

        public OneFeatureDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Stores the given feature through the setter. A null argument leaves the key absent.
        /// </summary>
        public OneFeatureDefinition(FeatureDefinition featureDefinition)
        {
            this.Feature = featureDefinition;
        }

        #endregion

        #region Public Properties

        [XmlElement]
        public FeatureDefinition Feature
        {
            get { return GetValue<FeatureDefinition>(PropertyType.FeatureDefinition); }
            set { UpdateValue(PropertyType.FeatureDefinition, value); }
        }

        [XmlIgnore]
        public bool FeatureSpecified
        {
            // Needs both a non-null feature and one with data. An empty FeatureDefinition gives
            // false here.
            get { return Feature != null && Feature.HasData; }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Feature", EmitDefaultValue = false)]
        public FeatureDefinition FeatureForJsonSerializer
        {
            // Returns null for a missing or empty feature so DataContract serialization leaves the
            // member out.
            get { return FeatureSpecified ? Feature : null; }
            set { Feature = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || FeatureSpecified; }
        }

        #endregion

        #region Public Methods

        public override object Clone()
        {
            // Clones the feature, when there is one, into a new wrapper, so the copy holds its own
            // FeatureDefinition.
            return new OneFeatureDefinition(this.Feature == null ? null : (FeatureDefinition)this.Feature.Clone());
        }

        #endregion

        #region Protected Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The only allowed key is FeatureDefinition, and the base set is not added.
            return new[] { PropertyType.FeatureDefinition };
        }

        #endregion
    }
}
