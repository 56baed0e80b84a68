/*
 * Extends a report template reference (Id, Name, Href) into a full template definition that can
 * also carry area report parameters and space utilization report parameters. Both parameter sets
 * live in the base property dictionary under their own PropertyType keys, and
 * GetAllowablePropertyTypes adds those keys to the ones the reference already allows. Each set is
 * written to XML only when its Specified flag is true. In JSON it goes only through its
 * ForJsonSerializer twin, which yields null when the set is missing or has no data. Clone copies
 * the reference fields and deep-clones both parameter sets.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using PropertyType = Belridor.Services.Protocol.ProtocolDataContract.PropertyType;
using Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportTemplateResourceRepresentation
{
    [XmlType(TypeName = "ReportTemplate")]
    [DataContract(Name = "ReportTemplate")]
    public class ReportTemplateDefinition : ReportTemplateHyperReference
    {
        #region 属性
        public ReportTemplateDefinition()
        {
        }

        public ReportTemplateDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Hands id, name and href to the reference constructor, which assigns them through its
        /// properties.
        /// </summary>
        public ReportTemplateDefinition(int? id, string name, string href) : base(id, name, href)
        {
        }

        [XmlElement]
        public AreaReportParameters AreaReportParameters
        {
            get { return GetValue<AreaReportParameters>(PropertyType.AreaReportParameters); }
            set { UpdateValue(PropertyType.AreaReportParameters, value); }
        }

        /// <summary>
        /// Gates the AreaReportParameters XML element; a parameter object with no data is handled
        /// the same as null.
        /// </summary>
        [XmlIgnore] public bool AreaReportParametersSpecified => AreaReportParameters != null && AreaReportParameters.HasData;

        /// <summary>
        ///     Gets or sets the AreaReportParameters as a JSON serializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AreaReportParameters", EmitDefaultValue = false)]
        public AreaReportParameters AreaReportParametersForJsonSerializer
        {
            get { return AreaReportParametersSpecified ? AreaReportParameters : null; }
            set { AreaReportParameters = value; }
        }

        [XmlElement]
        public SpaceUtilizationReportParameters SpaceUtilizationReportParameters
        {
            get => GetValue<SpaceUtilizationReportParameters>(PropertyType.SpaceUtilizationReportParameters);
            set => UpdateValue(PropertyType.SpaceUtilizationReportParameters, value);
        }

        [XmlIgnore]
        public bool SpaceUtilizationReportParametersSpecified => SpaceUtilizationReportParameters != null &&
                                                                 SpaceUtilizationReportParameters.HasData;

        /// <summary>
        ///     Gets or sets the SpaceUtilizationReportParameters as a JSON serializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SpaceUtilizationReportParameters", EmitDefaultValue = false)]
        public SpaceUtilizationReportParameters SpaceUtilizationReportParametersForJsonSerializer
        {
            // Returning null for empty parameters lets EmitDefaultValue = false drop the member
            // from JSON.
            get => SpaceUtilizationReportParametersSpecified ? SpaceUtilizationReportParameters : null;
            set => SpaceUtilizationReportParameters = value;
        }

        #endregion

        /// <summary>
        /// Any one of base data or a non-empty parameter set is enough. A definition holding only
        /// empty parameter objects reports no data unless the base does.
        /// </summary>
        public override bool HasData => base.HasData || AreaReportParametersSpecified || SpaceUtilizationReportParametersSpecified;

        /// <summary>
        /// Builds the copy with the three-argument constructor, then assigns cloned parameter sets
        /// in the initializer. A null set stays null and is not turned into an empty object.
        /// </summary>
        public override object Clone()
        {
            return new ReportTemplateDefinition(Id, Name == null ? null : (string)Name.Clone(),
                Href == null ? null : (string)Href.Clone())
            {
                AreaReportParameters = AreaReportParameters == null? null: (AreaReportParameters)AreaReportParameters.Clone(),
                SpaceUtilizationReportParameters = SpaceUtilizationReportParameters == null ? null :(SpaceUtilizationReportParameters)SpaceUtilizationReportParameters.Clone()
            };
        }

        /// <summary>
        /// Concat keeps every key the reference allows and appends the two parameter keys.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]{
                PropertyType.AreaReportParameters,
                PropertyType.SpaceUtilizationReportParameters
            });
        }
    }
}
