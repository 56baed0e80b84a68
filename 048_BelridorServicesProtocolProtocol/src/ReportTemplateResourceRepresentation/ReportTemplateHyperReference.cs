/*
 * Identifies a report template by Id, Name and Href, all inherited from IdHyperReferenceBase and
 * stored through the base property dictionary. The three-argument constructor is the way to build
 * a populated reference, and ReportTemplateDefinition reuses it through its own constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportTemplateResourceRepresentation
{
    /// <summary>
    ///     Represents a reference to a ReportTemplate.
    /// </summary>
    [XmlType]
    [DataContract(Name = "ReportTemplate")]
    public class ReportTemplateHyperReference : IdHyperReferenceBase
    {
        #region 属性

        public ReportTemplateHyperReference()
        {
        }

        public ReportTemplateHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Runs the parameterless base setup, then assigns the three fields through their
        /// properties; any of them may be null.
        /// </summary>
        public ReportTemplateHyperReference(int? id, string name, string href)
        {
            Id = id;
            Name = name;
            Href = href;
        }

        #endregion

        #region ITypedObjectMapTo<ReportTemplateHyperReference> Members

        /// <summary>
        /// Always returns a plain ReportTemplateHyperReference. A derived type that adds fields
        /// must override this, as ReportTemplateDefinition does, or the copy drops those fields.
        /// </summary>
        public override object Clone()
        {
            return new ReportTemplateHyperReference(Id, Name == null ? null : (string)Name.Clone(),
                Href == null ? null : (string)Href.Clone());
        }

        #endregion

        /// <summary>
        /// Appends an empty array, so the allowed keys are exactly those of IdHyperReferenceBase.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] {
            });
        }
    }
}
