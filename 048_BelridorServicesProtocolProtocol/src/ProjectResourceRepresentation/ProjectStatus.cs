/*
 * Pairs a project reference with its transfer progress so both can travel as one status record in
 * XML or JSON. Both parts live in the base property dictionary as nested objects. Each part is
 * written only when it is non-null and its own HasData is true, so an empty child is dropped
 * rather than sent as an empty element. Clone copies the project strings into a new reference and
 * deep-clones the TransferState, and two static helpers pass this type to the base class to list
 * its status properties.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class ProjectStatus : PropertyValueObjectBase
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor.
        /// </summary>
        public ProjectStatus()
        {
        }

        public ProjectStatus(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// This always creates a ProjectHyperReference, even when id, name and href are all null.
        /// </summary>
        public ProjectStatus(string id, string name, string href, TransferState transferState)
        {
            Project = new ProjectHyperReference(id, name, href);
            TransferState = transferState;
        }

        [XmlElement]
        public ProjectHyperReference Project
        {
            get { return GetValue<ProjectHyperReference>(PropertyType.ProjectHyperReference); }
            set { UpdateValue(PropertyType.ProjectHyperReference, value); }
        }

        /// <summary>
        /// Requires the child to have data, so a Project whose three strings are all empty is left
        /// out of XML and, through the JSON mirror, out of JSON too.
        /// </summary>
        [XmlIgnore]
        public bool ProjectSpecified { get { return this.Project != null && this.Project.HasData; } }

        [XmlIgnore]
        [DataMember(Name = "Project", EmitDefaultValue = false)]
        public ProjectHyperReference ProjectForJsonSerializer
        {
            // Null for an absent or empty project lets EmitDefaultValue = false omit the member.
            get { return ProjectSpecified ? this.Project : null; }
            set { Project = value; }
        }

        /// <summary>
        /// Only this property carries the StatusProperty(true) mark; Project has none.
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public TransferState TransferState
        {
            get { return GetValue<TransferState>(PropertyType.TransferState); }
            set { UpdateValue(PropertyType.TransferState, value); }
        }

        [XmlIgnore]
        public bool TransferStateSpecified { get { return this.TransferState != null && this.TransferState.HasData; } }

        [XmlIgnore]
        [DataMember(Name = "TransferState", EmitDefaultValue = false)]
        public TransferState TransferStateForJsonSerializer
        {
            // Same rule as for Project: a TransferState with no data is sent as null and so left
            // out of JSON.
            get { return TransferStateSpecified ? this.TransferState : null; }
            set { this.TransferState = value; }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData ||
                       ProjectSpecified ||
                       TransferStateSpecified;
            }
        }

        public override object Clone()
        {
            // Because the four-argument constructor always builds a ProjectHyperReference, a
            // status whose Project is null clones into one whose Project exists with all fields
            // null; TransferState is copied through its own Clone.
            return new ProjectStatus(
                this.Project == null ? null : this.Project.Id == null ? null : (string)this.Project.Id.Clone(),
                this.Project == null ? null : this.Project.Name == null ? null : (string)this.Project.Name.Clone(),
                this.Project == null ? null : this.Project.Href == null ? null : (string)this.Project.Href.Clone(),
                this.TransferState == null ? null : (TransferState)this.TransferState.Clone());
        }

        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            var result = new List<PropertyType>
                {
                    PropertyType.ProjectHyperReference,
                    PropertyType.TransferState,
                };

            return result;
        }

        public static ReadOnlyCollection<string> GetStatusPropertyNames()
        {
            // Both helpers pass this type to the base helper and differ only in the bool, which is
            // true for the subscription list.
            return GetStatusPropertyNames(typeof(ProjectStatus), false);
        }

        public static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
        {
            return GetStatusPropertyNames(typeof(ProjectStatus), true);
        }
    }
}
