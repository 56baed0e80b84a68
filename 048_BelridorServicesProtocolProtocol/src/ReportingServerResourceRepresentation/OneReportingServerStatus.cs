/*
 * Wraps one reporting server status as a message body, stored under
 * PropertyType.ReportingServerStatus in the base property dictionary. The status is written to XML
 * only when ReportingServerStatusSpecified is true. In JSON it appears only through
 * ReportingServerStatusForJsonSerializer, which returns null for a missing or empty status. Clone
 * deep-copies the wrapped status through ReportingServerStatus.Clone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportingServerResourceRepresentation
{
    /// <summary>
    ///     Represents a reporting server that reports data.
    /// </summary>
    /// <example>
    ///     <ReportingServerStatus>
    ///         <ReportingServer href="/reportingserver/1"/>
    ///             <Connection>Available</Connection>
    ///     </ReportingServerStatus>
    /// </example>  
    [XmlType]
    [DataContract]
    public class OneReportingServerStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        #region 属性

        public OneReportingServerStatus()
        {
        }

        public OneReportingServerStatus(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Stores the status through the setter as given; null is passed on unchanged.
        /// </summary>
        public OneReportingServerStatus(ReportingServerStatus reportingServerStatus)
        {
            ReportingServerStatus = reportingServerStatus;
        }


        [XmlElement]
        public ReportingServerStatus ReportingServerStatus
        {
            get { return GetValue<ReportingServerStatus>(PropertyType.ReportingServerStatus); }
            set { UpdateValue(PropertyType.ReportingServerStatus, value); }
        }

        /// <summary>
        /// A status with neither a reference with data nor a Connection value has no data and is
        /// treated as absent.
        /// </summary>
        [XmlIgnore]
        public bool ReportingServerStatusSpecified =>
            ReportingServerStatus != null && ReportingServerStatus.HasData;

        /// <summary>
        ///     Gets or sets the ReportingServerStatus as a JSON serializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ReportingServerStatus", EmitDefaultValue = false)]
        public ReportingServerStatus ReportingServerStatusForJsonSerializer
        {
            get { return ReportingServerStatusSpecified ? ReportingServerStatus : null; }
            set { ReportingServerStatus = value; }
        }

        #endregion

        /// <summary>
        /// Empty only when the base and the wrapped status both report no data.
        /// </summary>
        public override bool HasData => base.HasData || ReportingServerStatusSpecified;

        /// <summary>
        /// A missing status gives a copy built with null; otherwise the status clones itself.
        /// </summary>
        public override object Clone()
        {
            return new OneReportingServerStatus(ReportingServerStatus == null
                ? null
                : (ReportingServerStatus)ReportingServerStatus.Clone());
        }

        /// <summary>
        /// ReportingServerStatus is the only key allowed.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] {PropertyType.ReportingServerStatus};
        }
    }
}
