/*
 * Wraps one ApplyHyperionRecommendationParameters object so that it can be sent as a report body.
 * The object is stored under the one property key this type allows. It is serialized only when it
 * exists and reports data itself. Clone returns a new wrapper around a clone of the parameters, or
 * around null when there are none.
 */
#region Using Directives

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class OneApplyHyperionRecommendationParameters : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneApplyHyperionRecommendationParameters() { }

        public OneApplyHyperionRecommendationParameters(PropertyValueDictionary values)
            : base(values) { }

        /// <summary>
        /// Assigns through the property setter, so the value ends up under the same key that the
        /// getter reads.
        /// </summary>
        public OneApplyHyperionRecommendationParameters(ApplyHyperionRecommendationParameters applyHyperionRecommendationParameters)
        {
            ApplyHyperionRecommendationParameters = applyHyperionRecommendationParameters;
        }

        #endregion Constructors

        #region ApplyHyperionRecommendationParameters

        [XmlElement]
        public ApplyHyperionRecommendationParameters ApplyHyperionRecommendationParameters
        {
            get { return GetValue<ApplyHyperionRecommendationParameters>(PropertyType.ApplyHyperionRecommendationParameters); }
            set { UpdateValue(PropertyType.ApplyHyperionRecommendationParameters, value); }
        }

        /// <summary>
        /// XmlSerializer writes the element only when this is true; parameters with no data are
        /// treated like null.
        /// </summary>
        [XmlIgnore]
        public bool ApplyHyperionRecommendationParametersSpecified => (ApplyHyperionRecommendationParameters != null && ApplyHyperionRecommendationParameters.HasData);

        /// <summary>
        /// JSON-facing member, returning null for missing or empty parameters so that
        /// EmitDefaultValue = false leaves it out; setting it replaces the stored parameters.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ApplyHyperionRecommendationParameters", EmitDefaultValue = false)]
        public ApplyHyperionRecommendationParameters ApplyHyperionRecommendationParametersForJsonSerializer
        {
            get { return (ApplyHyperionRecommendationParametersSpecified) ? ApplyHyperionRecommendationParameters : null; }
            set { ApplyHyperionRecommendationParameters = value; }
        }

        /// <summary>
        /// The parameters count toward HasData only when present and holding data.
        /// </summary>
        public override bool HasData => base.HasData || ApplyHyperionRecommendationParametersSpecified;

        #endregion


        #region Public Methods

        public override object Clone()
        {
            // The clone is passed to the parameter constructor, so the new wrapper never shares
            // the object with the source.
            return new OneApplyHyperionRecommendationParameters((ApplyHyperionRecommendationParameters != null) 
                ? (ApplyHyperionRecommendationParameters) ApplyHyperionRecommendationParameters.Clone() 
                : null);
        }

        #endregion Public Methods

        #region Protected Method

        /// <summary>
        /// Lists only the one parameter key and includes none of the base type's keys.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] 
            {
                PropertyType.ApplyHyperionRecommendationParameters
            };
        }

        #endregion Protected Method
    }

}
