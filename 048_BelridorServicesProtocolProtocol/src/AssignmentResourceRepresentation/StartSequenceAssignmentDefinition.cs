/*
 * Holds a start sequence assignment by extending the href-only
 * StartSequenceAssignmentHyperReference with a parent reference and a sequence reference, both
 * stored as objects in the shared property store. Parent counts as present whenever it is not
 * null. Sequence counts only when it is not null and also reports HasData, so an empty sequence
 * reference is left out of XML, JSON and HasData alike. HasData and GetAllowablePropertyTypes
 * build on the href-only base, and Clone copies both references deeply.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    using Belridor.Services.Protocol.ProtocolDataContract.SequenceResourceRepresentation;

    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [DataContract(Name = "StartSequenceAssignment")]
    [XmlType(TypeName = "StartSequenceAssignment")]
    public class StartSequenceAssignmentDefinition : StartSequenceAssignmentHyperReference
    {
        #region Constructors and Destructors

        public StartSequenceAssignmentDefinition()
        {
        }

        public StartSequenceAssignmentDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Only the href goes to the base constructor; parent and sequence are set afterwards
        /// through their setters.
        /// </summary>
        public StartSequenceAssignmentDefinition(
            string href, 
            SharedHyperReference parent, 
            SequenceHyperReference sequence)
            : base(href)
        {
            this.Parent = parent;
            this.Sequence = sequence;
        }

        #endregion

        #region XmlElements

        /// <remarks/>
        [XmlElement]
        public SharedHyperReference Parent
        {
            get
            {
                return GetValue<SharedHyperReference>(PropertyType.Parent);
            }

            set
            {
                UpdateValue(PropertyType.Parent, value);
            }
        }

        /// <summary>
        /// Tests only for null, so a Parent whose own href is empty still counts as specified and
        /// is still written.
        /// </summary>
        [XmlIgnore]
        public bool ParentSpecified
        {
            get
            {
                return Parent != null;
            }
        }

        /// <summary>
        /// Returns null when there is no parent, so JSON omits the member.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Parent", EmitDefaultValue = false)]
        public SharedHyperReference ParentForJsonSerialization
        {
            get
            {
                return ParentSpecified ? Parent : null;
            }
            set
            {
                Parent = value;
            }
        }

        /// <remarks/>
        [XmlElement(ElementName = "Sequence")]
        public SequenceHyperReference Sequence
        {
            get
            {
                // The value lives under the SequenceHyperReference key, which
                // GetAllowablePropertyTypes also lists.
                return GetValue<SequenceHyperReference>(PropertyType.SequenceHyperReference);
            }

            set
            {
                UpdateValue(PropertyType.SequenceHyperReference, value);
            }
        }

        /// <summary>
        /// Needs Sequence.HasData as well as a non-null Sequence. A non-null but empty reference is
        /// therefore skipped by XmlSerializer and, through the proxy below, by JSON too.
        /// </summary>
        [XmlIgnore]
        public bool SequenceSpecified
        {
            get
            {
                return Sequence != null && Sequence.HasData;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "Sequence", EmitDefaultValue = false)]
        public SequenceHyperReference SequenceForJsonSerializer
        {
            get { return SequenceSpecified ? Sequence : null; }
            set { Sequence = value; }
        }

        #endregion

        public override bool HasData
        {
            get
            {
                // base.HasData covers the href, so an assignment holding only an href still
                // reports data.
                return base.HasData || ParentSpecified || SequenceSpecified;
            }
        }

        /// <summary>
        /// Each reference is cloned when not null, so the copy owns its own Parent and Sequence
        /// objects.
        /// </summary>
        public override object Clone()
        {
            return new StartSequenceAssignmentDefinition(
                Href == null ? null : (string)Href.Clone(), 
                Parent == null ? null : (SharedHyperReference)Parent.Clone(),
                Sequence == null ? null : (SequenceHyperReference)Sequence.Clone());
        }

        /// <summary>
        /// The base supplies only Href; Parent and SequenceHyperReference are appended to it.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(
                new[]
                    {
                       PropertyType.Parent, 
                       PropertyType.SequenceHyperReference
                   });
        }
    }
}
