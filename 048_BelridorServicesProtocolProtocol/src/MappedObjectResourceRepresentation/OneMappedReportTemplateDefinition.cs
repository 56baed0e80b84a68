/*
 * Wraps a single mapped report template so it can travel as a communique body, storing it in the
 * base property dictionary under one key. XML serialization reads the MappedReportTemplate element
 * directly. Data-contract JSON uses the ForJsonSerializer twin instead, which yields null until
 * the template reports data, so EmitDefaultValue leaves it out. HasData and Clone both build on
 * the same specified check, and GetAllowablePropertyTypes limits the dictionary to that single
 * key.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation
{
    [XmlType(TypeName = "OneMappedReportTemplate")]
    [DataContract(Name = "OneMappedReportTemplate")]
    public class OneMappedReportTemplateDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneMappedReportTemplateDefinition() { }

        public OneMappedReportTemplateDefinition(PropertyValueDictionary values)
            : base(values) { }

        public OneMappedReportTemplateDefinition(MappedReportTemplateDefinition
            mappedReportTemplateDefinition)
        {
            // The setter writes into the shared property dictionary, so a null argument leaves the
            // key holding null and the wrapper reports no data.
            MappedReportTemplate = mappedReportTemplateDefinition;
        }

        #endregion

        #region Public Properties

        [XmlElement]
        public MappedReportTemplateDefinition MappedReportTemplate
        {
            get { return GetValue<MappedReportTemplateDefinition>(PropertyType.MappedReportTemplateDefinition); }
            set { UpdateValue(PropertyType.MappedReportTemplateDefinition, value); }
        }

        /// <summary>
        /// Used by the json serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean MappedReportTemplateSpecified
        {
            // A template that exists but is empty counts as unspecified, so an empty inner object
            // is neither emitted in JSON nor makes the wrapper report data.
            get { return MappedReportTemplate != null && MappedReportTemplate.HasData; }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "MappedReportTemplate", EmitDefaultValue = false)]
        public MappedReportTemplateDefinition MappedReportTemplateForJsonSerializer
        {
            get { return MappedReportTemplateSpecified ? MappedReportTemplate : null; }
            // The JSON setter writes through to the same dictionary entry, so deserialized values
            // are visible through MappedReportTemplate.
            set { MappedReportTemplate = value; }
        }

        public override Boolean HasData
        {
            get
            {
                return base.HasData || MappedReportTemplateSpecified;
            }
        }

        #endregion

        #region Overrides

        public override object Clone()
        {
            // Deep copy: the inner template is cloned rather than shared, and a null template
            // stays null in the copy.
            return new OneMappedReportTemplateDefinition(
                MappedReportTemplate == null ? null : ((MappedReportTemplateDefinition)MappedReportTemplate.Clone()));
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only this key is listed for the dictionary; a new property reading or writing
            // another key belongs in this list too.
            PropertyType[] allowableTypes =
			{
                PropertyType.MappedReportTemplateDefinition
            };

            return allowableTypes;
        }

        #endregion
    }
}
