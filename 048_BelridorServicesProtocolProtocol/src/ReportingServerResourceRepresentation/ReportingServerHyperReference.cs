/*
 * Identifies a reporting server through the fields inherited from IdHyperReferenceBase. The
 * convenience constructor and Clone work with Href only.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportingServerResourceRepresentation
{
    /// <summary>
    ///     Represents a reference to an ReportingServer.
    /// </summary>
    [XmlType]
    [DataContract(Name = "ReportingServer")]
    public class ReportingServerHyperReference : IdHyperReferenceBase
    {
        #region 属性
        public ReportingServerHyperReference()
        {
        }

        public ReportingServerHyperReference(PropertyValueDictionary values) : base(values)
        {
        }
        /// <summary>
        /// Only Href is set; Id and Name stay unset.
        /// </summary>
        public ReportingServerHyperReference(string href)
        {
            Href = href;
        }

        #endregion

        #region ITypedObjectMapTo<ReportingServerHyperReference> Members

        /// <summary>
        /// The copy keeps Href alone, so an Id or Name set on the source is not carried into it.
        /// </summary>
        public override object Clone()
        {
            return new ReportingServerHyperReference(Href == null ? null : (string)Href.Clone());
        }

        #endregion

        /// <summary>
        /// Allows exactly the keys of IdHyperReferenceBase.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes();
        }
    }
}
