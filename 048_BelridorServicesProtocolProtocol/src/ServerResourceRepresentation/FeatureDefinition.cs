/*
 * Describes one server feature. It records whether the feature is supported, a link to all of its
 * definitions, and which CRUD operations are allowed on its definition and on its status. It also
 * holds the names of its definition properties, status properties and commands. Values live in the
 * base class's property-value store under PropertyType keys. For XML, Name and Href become
 * attributes, the nullable IsSupported goes through a plain bool with a Specified flag, and the
 * CRUD sets are written as comma-separated text. JSON uses companion members that return null to
 * be omitted. Empty lists and empty strings count as absent in both formats, and Clone copies all
 * values and list items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    [XmlType(TypeName = "Feature")]
    [DataContract(Name="Feature")]
    public class FeatureDefinition : HyperReferenceBase
    {
        #region constructors
        public FeatureDefinition()
            : base()
        {
        }

        /// <summary>
        /// Fills the base from the values and then creates any of the three lists that are missing,
        /// which the Specified checks and Clone need to be non-null.
        /// </summary>
        public FeatureDefinition(PropertyValueDictionary values)
            : base(values)
        {
            if (DefinitionProperties == null)
            {
                DefinitionProperties = new List<string>();
            }
            if (StatusProperties == null)
            {
                StatusProperties = new List<string>();
            }
            if (Commands == null)
            {
                Commands = new List<string>();
            }
        }

        /// <summary>
        /// The CRUD sets are nullable: null means the set is not stated and is serialized by
        /// omission, while None is a stated empty set and is written as text.
        /// </summary>
        public FeatureDefinition(string name,
                                string href,
                                bool? isSupported,
                                String allDefinitionHref,
                                CrudOperations? definitionCrudOperations,
                                CrudOperations? statusCrudOperations)
        {
            Name = name;
            Href = href;
            IsSupported = isSupported;
            AllDefinitionHref = allDefinitionHref;
            DefinitionCrudOperations = definitionCrudOperations;
            StatusCrudOperations = statusCrudOperations;
            CreateCollections();
        }

        #endregion

        #region properties
        #region Name
        /// <summary>
        /// Overridden only to attach the XML attribute mapping; reads and writes go straight to the
        /// base class.
        /// </summary>
        [XmlAttribute(AttributeName="Name")]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "Name", EmitDefaultValue = false)]
        public String NameForJsonSerializer
        {
            get
            {
                // NameSpecified comes from the base class; when it is false the member returns
                // null and EmitDefaultValue=false drops it from JSON.
                if (NameSpecified)
                {
                    return Name;
                }
                return null;
            }
            set
            {
                Name = value;
            }
        }
        #endregion
        #region Href
        /// <summary>
        /// Same delegation as Name, written as the lowercase href attribute.
        /// </summary>
        [XmlAttribute(AttributeName="href")]
        public override string Href
        {
            get
            {
                return base.Href;
            }
            set
            {
                base.Href = value;
            }
        }

        [XmlIgnore]
        [DataMember(Name="href",EmitDefaultValue=false)]
        public String HrefForJsonSerializer
        {
            get
            {
                // Returns null when HrefSpecified is false, so JSON omits the link.
                if (HrefSpecified)
                {
                    return Href;
                }
                return null;
            }
            set
            {
                Href = value;
            }
        }
        #endregion

        #region IsSupported
        /// <summary>
        /// Nullable flag that JSON writes directly and omits when null; XML uses the two properties
        /// below instead.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public bool? IsSupported
        {
            get { return GetValue<bool?>(PropertyType.IsSupported); }
            set { UpdateValue(PropertyType.IsSupported, value); }
        }

        //property for XML serialization, which doesn't support nullable types.
        [XmlElement(ElementName="IsSupported")]
        public bool IsSupportedForXmlSerializer
        {
            // Throws when IsSupported is null, so it must be read only when
            // IsSupportedForXmlSerializerSpecified is true, which is how the XmlSerializer uses
            // it.
            get { return IsSupported.Value; }
            set { IsSupported = value; }
        }

        [XmlIgnore]
        public bool IsSupportedForXmlSerializerSpecified
        {
            // XML writes IsSupported only when this is true.
            get { return IsSupported != null; }
        }
        #endregion

        #region AllDefinitionHref
        [XmlElement]
        public String AllDefinitionHref
        {
            get { return GetValue<String>(PropertyType.AllDefinitionHref); }
            set { UpdateValue(PropertyType.AllDefinitionHref, value); }
        }

        [XmlIgnore]
        public bool AllDefinitionHrefSpecified
        {
            // An empty link counts as absent and is omitted from both XML and JSON.
            get { return !String.IsNullOrEmpty(AllDefinitionHref); }
        }

        [XmlIgnore]
        [DataMember(Name="AllDefinitionHref", EmitDefaultValue=false)]
        public String AllDefinitionHrefForJsonSerializer
        {
            get
            {
                if (AllDefinitionHrefSpecified)
                {
                    return AllDefinitionHref;
                }
                return null;
            }
            set
            {
                AllDefinitionHref = value;
            }
        }

        #endregion

        #region DefinitionCrudOperations
        /// <summary>
        /// Kept out of XML; both serializers use the string form below instead.
        /// </summary>
        [XmlIgnore]
        public CrudOperations? DefinitionCrudOperations
        {
            get { return GetValue<CrudOperations?>(PropertyType.DefinitionCrudOperations); }
            set { UpdateValue(PropertyType.DefinitionCrudOperations, value); }
        }

        //property for XML serialization, which need to encode this as a string
        [XmlElement(ElementName="DefinitionCrudOperations")]
        [DataMember(Name="DefinitionCrudOperations",EmitDefaultValue=false)]
        public String DefinitionCrudOperationsForSerialization
        {
            get
            {
                // A missing set yields null, so the element is omitted in XML and, through
                // EmitDefaultValue=false, in JSON.
                if (DefinitionCrudOperations == null)
                {
                    return null;
                }

                // Writes the enum's text, so an empty set is written as None rather than being
                // left out.
                return DefinitionCrudOperations.Value.ToIntegrationString();
            }
            set
            {
                // Empty or null text clears the set to null; anything else is parsed token by
                // token, so text with no known token becomes None, not null.
                if (string.IsNullOrEmpty(value))
                {
                    DefinitionCrudOperations = null;
                }
                else
                {
                    // For example, text of the form "A, B", where A and B are enum names, sets
                    // both flags; a misspelled token is skipped silently.
                    DefinitionCrudOperations = CrudOperationsExtensions.ParseCrudOperationsIntegrationString(value);
                }
            }
        }
        #endregion
        #region DefinitionProperties
        [XmlArray]
        [XmlArrayItem(ElementName="DefinitionProperty")]
        public List<String> DefinitionProperties
        {
            get { return GetValue<List<String>>(PropertyType.DefinitionProperties); }
            set { UpdateValue(PropertyType.DefinitionProperties, value); }
        }

        [XmlIgnore]
        public bool DefinitionPropertiesSpecified
        {
            // The list must exist, as CreateCollections ensures; an empty list is treated as
            // absent and omitted from both formats.
            get { return DefinitionProperties.Count > 0; }
        }

        [XmlIgnore]
        [DataMember(Name="DefinitionProperties",EmitDefaultValue=false)]
        public List<String> ChildDefinitionPropertiesForJsonSerialization
        {
            get
            {
                if (DefinitionPropertiesSpecified)
                {
                    return DefinitionProperties;
                }
                return null;
            }
            set
            {
                DefinitionProperties = value;
            }
        }
        #endregion
        #region StatusCrudOperations
        [XmlIgnore]
        public CrudOperations? StatusCrudOperations
        {
            get { return GetValue<CrudOperations?>(PropertyType.StatusCrudOperations); }
            set { UpdateValue(PropertyType.StatusCrudOperations, value); }
        }

        //property for XML serialization, which need to encode this as a string
        [XmlElement(ElementName="StatusCrudOperations")]
        [DataMember(Name="StatusCrudOperations",EmitDefaultValue=false)]
        public String StatusCrudOperationsForSerialization
        {
            get
            {
                if (StatusCrudOperations == null)
                {
                    return null;
                }

                return StatusCrudOperations.Value.ToIntegrationString();
            }
            set
            {
                // Mirrors the DefinitionCrudOperations setter: empty text clears the set, and
                // other text is parsed with unknown tokens dropped.
                if (string.IsNullOrEmpty(value))
                {
                    StatusCrudOperations = null;
                }
                else
                {
                    StatusCrudOperations = CrudOperationsExtensions.ParseCrudOperationsIntegrationString(value);
                }
            }
        }
        #endregion
        #region StatusProperties
        [XmlArray]
        [XmlArrayItem(ElementName="StatusProperty")]
        public List<String> StatusProperties
        {
            get { return GetValue<List<String>>(PropertyType.StatusProperties); }
            set { UpdateValue(PropertyType.StatusProperties, value); }
        }

        [XmlIgnore]
        public bool StatusPropertiesSpecified
        {
            // Same rule as DefinitionPropertiesSpecified: the list must exist, and an empty list
            // is omitted.
            get { return StatusProperties.Count > 0; }
        }

        [XmlIgnore]
        [DataMember(Name="StatusProperties",EmitDefaultValue=false)]
        public List<String> ChildStatusPropertiesForJsonSerialization
        {
            get
            {
                if (StatusPropertiesSpecified)
                {
                    return StatusProperties;
                }
                return null;
            }
            set
            {
                StatusProperties = value;
            }
        }
        #endregion

        #region Commands
        [XmlArray]
        [XmlArrayItem(ElementName = "Command")]
        public List<String> Commands
        {
            get { return GetValue<List<String>>(PropertyType.Commands); }
            set { UpdateValue(PropertyType.Commands, value); }
        }

        [XmlIgnore]
        public bool CommandsSpecified
        {
            // Likewise for commands: an empty list is left out of both formats.
            get { return Commands.Count > 0; }
        }

        [XmlIgnore]
        [DataMember(Name="Commands",EmitDefaultValue=false)]
        public List<String> ChildCommandsForJsonSerialization
        {
            get
            {
                if (CommandsSpecified)
                {
                    return Commands;
                }
                return null;
            }
            set
            {
                Commands = value;
            }
        }
        #endregion

        #region overrides

        public override bool HasData
        {
            get
            {
                // True when any field is present; an empty CRUD set (None) still counts as data
                // because only null is checked.
                return base.HasData || 
                        IsSupported != null ||
                        AllDefinitionHrefSpecified ||
                        DefinitionCrudOperations != null ||
                        DefinitionPropertiesSpecified ||
                        StatusCrudOperations != null ||
                        StatusPropertiesSpecified ||
                        CommandsSpecified;
            }
        }

        #endregion
        #endregion
        #region structured clone
        public override object Clone()
        {
            // The constructor copies the nullable flag and CRUD sets by value and creates fresh
            // lists, which are then filled below.
            FeatureDefinition featureDefinition = new FeatureDefinition(
                                        Name != null ? (String)Name.Clone() : null,
                                        Href != null ? (String)Href.Clone() : null,
                                        IsSupported,
                                        AllDefinitionHref != null ? (string)AllDefinitionHref.Clone() : null,
                                        DefinitionCrudOperations,
                                        StatusCrudOperations);
            // Each string is added to the new object's own lists, so later adds or removals on the
            // copy leave the source's lists unchanged.
            DefinitionProperties.ForEach(
                (property) =>
                {
                    featureDefinition.DefinitionProperties.Add((String)property.Clone());
                });
            StatusProperties.ForEach(
                (property) =>
                {
                    featureDefinition.StatusProperties.Add((string)property.Clone());
                });
            Commands.ForEach(
                (command) =>
                {
                    featureDefinition.Commands.Add((string)command.Clone());
                });
            return featureDefinition;
        }
        #endregion
        #region overrides
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds the seven keys used by this class's properties to those allowed by the base
            // class.
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.IsSupported,
                                                                    PropertyType.AllDefinitionHref,
                                                                    PropertyType.DefinitionCrudOperations,
                                                                    PropertyType.DefinitionProperties,
                                                                    PropertyType.StatusCrudOperations,
                                                                    PropertyType.StatusProperties,
                                                                    PropertyType.Commands,
                                                                    });
        }

        protected override void Initialize()
        {
            // Base setup first, then the three lists, so the Count checks find lists after
            // initialization.
            base.Initialize();
            CreateCollections();
        }
        #endregion



        private void CreateCollections()
        {
            // Replaces whatever lists were stored; called from the constructor with explicit
            // values and from Initialize.
            DefinitionProperties = new List<string>();
            StatusProperties = new List<string>();
            Commands = new List<string>();
        }
    }
}
