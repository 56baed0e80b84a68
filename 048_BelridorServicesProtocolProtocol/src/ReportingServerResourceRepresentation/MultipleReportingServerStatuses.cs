/*
 * Carries a list of reporting server statuses as one message body, kept in the base property
 * dictionary under PropertyType.ReportingServerStatuses. Initialize puts a fresh empty list in
 * place, as do the constructors when no list was supplied, and the rest of the class reads the
 * list without a null check. XML writes the array, one ReportingServerStatus element per item, only
 * when the list has items. The JSON twin returns null for an empty list, so the member is omitted.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportingServerResourceRepresentation
{
    [XmlType(TypeName = "MultipleReportingServerStatuses")]
    [DataContract(Name = "MultipleReportingServerStatuses")]
    public class MultipleReportingServerStatuses : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Chains to the values constructor with null, so list creation happens on one path only.
        /// </summary>
        public MultipleReportingServerStatuses() : this(null)
        {
        }

        public MultipleReportingServerStatuses(PropertyValueDictionary values) : base(values)
        {
            if (ReportingServerStatuses == null)
                CreateCollections();
        }


        [XmlArray]
        [XmlArrayItem(ElementName = "ReportingServerStatus")]
        public List<ReportingServerStatus> ReportingServerStatuses
        {
            get { return GetValue<List<ReportingServerStatus>>(PropertyType.ReportingServerStatuses); }
            set { UpdateValue(PropertyType.ReportingServerStatuses, value); }
        }

        /// <summary>
        /// Depends on the list being non-null; an empty list means there is nothing to send.
        /// </summary>
        [XmlIgnore] public bool ReportingServerStatusesSpecified => ReportingServerStatuses.Count != 0;

        /// <summary>
        ///     Gets the ReportingServerStatuses as a JSON serializable.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ReportingServerStatuses", EmitDefaultValue = false)]
        public List<ReportingServerStatus> ReportingServerStatusesForJsonSerialization
        {
            get { return ReportingServerStatusesSpecified ? ReportingServerStatuses : null; }
            set { ReportingServerStatuses = value; }
        }

        public override bool HasData => base.HasData || ReportingServerStatusesSpecified;

        /// <summary>
        /// The new instance already has an empty list from its constructor. Each status is cloned
        /// and appended in the same order, so the copy shares no status objects with the source.
        /// </summary>
        public override object Clone()
        {
            var multipleReportingServerStatuses = new MultipleReportingServerStatuses();
            ReportingServerStatuses.ForEach(reportingServerStatus => multipleReportingServerStatuses.ReportingServerStatuses.Add((ReportingServerStatus)reportingServerStatus.Clone()));
            return multipleReportingServerStatuses;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] {PropertyType.ReportingServerStatuses};
        }

        /// <summary>
        /// Recreating the list after the base step keeps it non-null whenever Initialize runs.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        /// <summary>
        ///     Creates necessary collection objects.
        /// </summary>
        private void CreateCollections()
        {
            ReportingServerStatuses = new List<ReportingServerStatus>();
        }
    }
}
