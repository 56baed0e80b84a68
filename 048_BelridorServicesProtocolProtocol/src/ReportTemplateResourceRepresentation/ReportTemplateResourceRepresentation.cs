/*
 * Defines the report template message bodies: a list of full template definitions, a list of
 * template hyper-references, and a wrapper for one definition. Both list types follow the same
 * pattern. The constructor and Initialize install an empty list, and a Specified flag built on
 * Count hides an empty list from XmlSerializer. A JSON twin returns null in the same case so the
 * data contract omits it, and Clone fills a fresh instance with a clone of each item. The wrapper
 * writes its template only when it is non-null and has data.
 */
using Belridor.Core.Utils;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportTemplateResourceRepresentation
{
    /// <summary>
    /// Represents a list of definitions for all report templates.
    /// </summary>
    [XmlType(TypeName = "MultipleReportTemplates"), DataContract(Name = "MultipleReportTemplates")]
    public class MultipleReportTemplateDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        public MultipleReportTemplateDefinitions() : this(null) { }

        /// <summary>
        /// Runs CreateCollections after the base constructor, so ReportTemplatesSpecified always
        /// finds a list to count.
        /// </summary>
        public MultipleReportTemplateDefinitions(PropertyValueDictionary values) : base(values)
        {
            this.CreateCollections();
        }

        /// <summary>
        /// Represents a list of report template definitions.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "ReportTemplate")]
        public List<ReportTemplateDefinition> ReportTemplates
        {
            get { return GetValue<List<ReportTemplateDefinition>>(PropertyType.ReportTemplateDefinitions); }
            set { UpdateValue(PropertyType.ReportTemplateDefinitions, value); }
        }

        /// <summary>
        /// Reads Count directly, so ReportTemplates must be non-null. An empty list leaves the
        /// ReportTemplate array out of the XML.
        /// </summary>
        [XmlIgnore]
        public bool ReportTemplatesSpecified
        {
            get
            {
                return this.ReportTemplates.Count > 0;
            }
        }

        /// <summary>
        /// Null for an empty list, so the JSON ReportTemplates member is omitted. The setter stores
        /// whatever list is deserialized.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ReportTemplates", EmitDefaultValue = false)]
        public List<ReportTemplateDefinition> ReportTemplatesForJsonSerialization
        {
            get
            {
                if (ReportTemplatesSpecified)
                {
                    return ReportTemplates;
                }

                return null;
            }

            set
            {
                ReportTemplates = value;
            }
        }

        /// <summary>
        /// An empty list adds nothing, so with no base data the object reports no data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData || this.ReportTemplatesSpecified;
            }
        }

        /// <summary>
        /// The fresh instance brings its own empty list, and each definition is cloned into it, so
        /// the copy shares no list or definition with this object.
        /// </summary>
        public override object Clone()
        {
            MultipleReportTemplateDefinitions clone = new MultipleReportTemplateDefinitions();

            // The lambda parameter shares the type's name. In the cast, the name resolves to the
            // type, and in .Clone() it resolves to the parameter.
            this.ReportTemplates.ForEach(ReportTemplateDefinition => clone.ReportTemplates.Add((ReportTemplateDefinition)ReportTemplateDefinition.Clone()));
            return clone;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {
                PropertyType.ReportTemplateDefinitions,
            };
        }

        /// <summary>
        /// Base initialization runs first, then a new empty list is put in place, so after
        /// Initialize the list is present and empty.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.ReportTemplates = new List<ReportTemplateDefinition>();

        }
    }

    /// <summary>
    /// Represents a list of hyper references to all report templates.
    /// </summary>
    [XmlType(TypeName = "MultipleReportTemplateHyperReferences"), DataContract(Name = "MultipleReportTemplateHyperReferences")]
    public class MultipleReportTemplateHyperReferences : PropertyValueObjectBase
    {
        public MultipleReportTemplateHyperReferences() : this(null) { }

        /// <summary>
        /// Same ordering as the definition list: the empty list is set after the base constructor
        /// so the Count checks can run.
        /// </summary>
        public MultipleReportTemplateHyperReferences(PropertyValueDictionary values) : base(values)
        {
            this.CreateCollections();
        }

        /// <summary>
        /// Represents a list of report template hyperlinks.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "ReportTemplate")]
        public List<ReportTemplateHyperReference> ReportTemplates
        {
            get { return GetValue<List<ReportTemplateHyperReference>>(PropertyType.ReportTemplateHrefs); }
            set { UpdateValue(PropertyType.ReportTemplateHrefs, value); }
        }

        /// <summary>
        /// Hides an empty hyper-reference list from XmlSerializer. These items use the same
        /// ReportTemplate element name as the definition list.
        /// </summary>
        [XmlIgnore]
        public bool ReportTemplatesSpecified
        {
            get
            {
                return this.ReportTemplates.Count > 0;
            }
        }

        /// <summary>
        /// JSON twin of the hyper-reference list. An empty list returns null and is omitted, and
        /// the setter writes through to ReportTemplates.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ReportTemplates", EmitDefaultValue = false)]
        public List<ReportTemplateHyperReference> ReportTemplatesForJsonSerialization
        {
            get
            {
                if (ReportTemplatesSpecified)
                {
                    return ReportTemplates;
                }

                return null;
            }

            set
            {
                ReportTemplates = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || this.ReportTemplatesSpecified;
            }
        }

        /// <summary>
        /// Clones each hyper-reference into the new instance's empty list. As with the definition
        /// list, the parameter name shadows the type name only outside the cast.
        /// </summary>
        public override object Clone()
        {
            MultipleReportTemplateHyperReferences clone = new MultipleReportTemplateHyperReferences();

            this.ReportTemplates.ForEach(ReportTemplateHyperReference => clone.ReportTemplates.Add((ReportTemplateHyperReference)ReportTemplateHyperReference.Clone()));
            return clone;
        }

        /// <summary>
        /// Only the ReportTemplateHrefs key is allowed here, while the definition list uses
        /// ReportTemplateDefinitions.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {
                PropertyType.ReportTemplateHrefs,
            };
        }

        /// <summary>
        /// Calls the base first, then restores an empty hyper-reference list.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.ReportTemplates = new List<ReportTemplateHyperReference>();

        }
    }

    /// <summary>
    /// Represents a single report template.  
    /// </summary>
    [XmlType(TypeName = "OneReportTemplate"), DataContract(Name = "OneReportTemplate")]
    public class OneReportTemplateDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneReportTemplateDefinition()
        {
        }

        public OneReportTemplateDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Stores the definition under the ReportTemplateDefinition key through the ReportTemplate
        /// property.
        /// </summary>
        public OneReportTemplateDefinition(ReportTemplateDefinition reportTemplateDefinition)
        {
            this.ReportTemplate = reportTemplateDefinition;
        }

        /// <summary>
        /// Represents a single report template.
        /// </summary>
        [XmlElement]
        public ReportTemplateDefinition ReportTemplate
        {
            get { return GetValue<ReportTemplateDefinition>(PropertyType.ReportTemplateDefinition); }
            set { UpdateValue(PropertyType.ReportTemplateDefinition, value); }
        }

        /// <summary>
        /// A template without data is treated as absent, so the ReportTemplate element is written
        /// only when the template is non-null and HasData is true.
        /// </summary>
        [XmlIgnore]
        public bool ReportTemplateSpecified
        {
            get
            {
                return this.ReportTemplate != null && this.ReportTemplate.HasData;
            }
        }

        /// <summary>
        /// Returns null whenever ReportTemplateSpecified is false, so JSON omits ReportTemplate in
        /// the same cases as XML.
        /// </summary>
        [XmlIgnore, DataMember(Name = "ReportTemplate", EmitDefaultValue = false)]
        public ReportTemplateDefinition ReportTemplateForJsonSerializer
        {
            get
            {
                if (ReportTemplateSpecified)
                {
                    return ReportTemplate;
                }

                return null;
            }

            set
            {
                ReportTemplate = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || this.ReportTemplateSpecified;
            }
        }

        /// <summary>
        /// A null template stays null. Otherwise ReportTemplateDefinition.Clone provides a new
        /// definition to wrap.
        /// </summary>
        public override object Clone()
        {
            return new OneReportTemplateDefinition(this.ReportTemplate == null ? null : (ReportTemplateDefinition)this.ReportTemplate.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {
                PropertyType.ReportTemplateDefinition,
            };
        }
    }
}
