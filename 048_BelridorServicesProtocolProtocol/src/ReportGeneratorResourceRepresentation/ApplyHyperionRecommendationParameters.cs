/*
 * Packages a HyperionRecommendation together with the recommendation request id as the parameters
 * for applying a recommendation. Both values are entries in the base property dictionary, under
 * PropertyType.HyperionRecommendation and PropertyType.RecommendationRequestId. Each value is
 * written to XML when its Specified flag is true, and to JSON through a twin that returns null
 * otherwise, so EmitDefaultValue = false drops absent values. Clone deep-copies the recommendation
 * and copies the id.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class ApplyHyperionRecommendationParameters : PropertyValueObjectBase
    {
        public ApplyHyperionRecommendationParameters() : base()
        {
            
        }

        public ApplyHyperionRecommendationParameters(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Either argument may be null; both are stored through their setters.
        /// </summary>
        public ApplyHyperionRecommendationParameters(HyperionRecommendation hyperionRecommendation, string recommendationRequestId)
        {
            HyperionRecommendation = hyperionRecommendation;
            RecommendationRequestId = recommendationRequestId;
        }

        [XmlElement(ElementName = "HyperionRecommendation")]
        public HyperionRecommendation HyperionRecommendation
        {
            get => GetValue<HyperionRecommendation>(PropertyType.HyperionRecommendation);
            set => UpdateValue(PropertyType.HyperionRecommendation, value);
        }

        /// <summary>
        /// Only null counts as absent here. A recommendation object is written even when it holds
        /// no data, because its HasData is not checked.
        /// </summary>
        [XmlIgnore]
        public bool HyperionRecommendationSpecified => HyperionRecommendation != null;

        /// <summary>
        /// Gets or sets the HyperionRecommendation as a JSON serializable.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "HyperionRecommendation", EmitDefaultValue = false)]
        public HyperionRecommendation HyperionRecommendationForJsonSerialization
        {
            get { return HyperionRecommendationSpecified ? HyperionRecommendation : null; }
            set { HyperionRecommendation = value; }
        }

        [XmlElement]
        public string RecommendationRequestId
        {
            get => GetValue<string>(PropertyType.RecommendationRequestId);
            set => UpdateValue(PropertyType.RecommendationRequestId, value);
        }

        /// <summary>
        /// Null and the empty string are both absent, so an empty id is never written.
        /// </summary>
        [XmlIgnore]
        public bool RecommendationRequestIdSpecified => !string.IsNullOrEmpty(RecommendationRequestId);

        [XmlIgnore]
        [DataMember(Name = "RecommendationRequestId", EmitDefaultValue = false)]
        public string RecommendationRequestIdForJsonSerializer
        {
            get { return RecommendationRequestIdSpecified ? RecommendationRequestId : null; }
            set { RecommendationRequestId = value; }
        }

        /// <summary>
        /// Either value alone is enough, and an empty recommendation object still counts as data.
        /// </summary>
        public override bool HasData => base.HasData || HyperionRecommendationSpecified || RecommendationRequestIdSpecified;

        /// <summary>
        /// Rebuilds through the two-argument constructor; a null recommendation or id stays null in
        /// the copy.
        /// </summary>
        public override object Clone()
        {
            return new ApplyHyperionRecommendationParameters(
                HyperionRecommendation == null ? null : (HyperionRecommendation)HyperionRecommendation.Clone(),
                RecommendationRequestId == null ? null : (string)RecommendationRequestId.Clone()
            );
        }

        /// <summary>
        /// Lists exactly the two keys this type stores and does not extend a base list.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.HyperionRecommendation,
                PropertyType.RecommendationRequestId
            };
        }
    }
}
