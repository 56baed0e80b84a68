/*
 * Describes one project: identifiers, name, link, root area, product type and version,
 * authentication settings, job number and fixture templates, each kept in the base property
 * dictionary under its own PropertyType key. Every property has a test for whether it holds a
 * value, and empty strings or nested objects without data count as absent. XML reads those tests
 * through the XmlSerializer Specified pattern. JSON goes through wrapper properties that return
 * null when the test fails, so the data contract omits those members. Clone and the full
 * constructor work as a pair: the constructor re-wraps the root area that Clone unwraps.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    [XmlType(TypeName = "Project")]
    [DataContract(Name = "Project")]
    public class ProjectDefinition : PropertyValueObjectBase
    {
        public ProjectDefinition()
        {   
        }

        public ProjectDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }        

        /// <summary>
        /// Every argument may be null. The root area is always wrapped in a new
        /// RootAreaHyperReference, even when rootArea is null, so whether it counts as specified
        /// then rests on that wrapper's HasData.
        /// </summary>
        public ProjectDefinition(
            string id,
            string name,
            string href,
            AreaHyperReference rootArea,
            string productType,
            ProductVersion productVersion,
            AuthenticationType? authenticationType,
            bool? allowRememberMe,
            string jobNumber,
            FixtureTemplates fixtureTemplates,
            string globalUniqueIdentifier)
        {
            Id = id;
            Name = name;
            Href = href;
            RootArea = new RootAreaHyperReference(rootArea);
            ProductType = productType;
            ProductVersion = productVersion;
            AuthenticationType = authenticationType;
            AllowRememberMe = allowRememberMe;
            JobNumber = jobNumber;
            FixtureTemplates = fixtureTemplates;
            GlobalUniqueIdentifier = globalUniqueIdentifier;
        }        

        [XmlElement]
        public FixtureTemplates FixtureTemplates
        {
            get { return GetValue<FixtureTemplates>(PropertyType.FixtureTemplates); }
            set { UpdateValue(PropertyType.FixtureTemplates, value); }
        }

        [XmlIgnore]
        public bool FixtureTemplatesSpecified
        {
            get { return FixtureTemplates != null && FixtureTemplates.HasData; }
        }

        /// <summary>
        /// Returns null for templates that are missing or have no data, so EmitDefaultValue false
        /// omits them from JSON.
        /// </summary>
        [XmlIgnore, DataMember(Name = "FixtureTemplates", EmitDefaultValue = false)]
        public FixtureTemplates FixtureTemplatesForJsonSerializer
        {
            get
            {
                if (FixtureTemplatesSpecified)
                {
                    return FixtureTemplates;
                }
                return null;
            }
            set { FixtureTemplates = value; }
        }

        [XmlElement]
        public string GlobalUniqueIdentifier
        {
            get { return GetValue<string>(PropertyType.GlobalUniqueIdentifier); }
            set { UpdateValue(PropertyType.GlobalUniqueIdentifier, value); }
        }

        [XmlIgnore]
        public bool GlobalUniqueIdentifierSpecified
        {
            get { return !String.IsNullOrEmpty(GlobalUniqueIdentifier); }
        }

        /// <summary>
        /// The JSON name is GUID, while the XML element keeps the name GlobalUniqueIdentifier. An
        /// empty string is returned as null and so is left out of JSON.
        /// </summary>
        [XmlIgnore, DataMember(Name = "GUID", EmitDefaultValue = false)]
        public string GlobalUniqueIdentifierForJsonSerializer
        {
            get
            {
                if (GlobalUniqueIdentifierSpecified)
                {
                    return GlobalUniqueIdentifier;
                }
                return null;
            }
            set { GlobalUniqueIdentifier = value; }
        }

        /// <summary>
        /// Unlike the other strings, Id is its own data member with no JSON wrapper. JSON omits it
        /// only when it is null, while XML also skips an empty Id through IdSpecified.
        /// </summary>
        [XmlAttribute, DataMember(EmitDefaultValue = false)]
        public string Id
        {
            get { return GetValue<string>(PropertyType.Id); }
            set { UpdateValue(PropertyType.Id, value); }
        }
        
        [XmlIgnore]
        public bool IdSpecified
        {
            get { return !string.IsNullOrEmpty(Id); }
        }
        
        /// <summary>
        /// Written as an XML attribute, and for JSON through NameForJsonSerializer, which turns an
        /// empty name into null.
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return GetValue<string>(PropertyType.Name); }
            set { UpdateValue(PropertyType.Name, value); }
        }

        [XmlIgnore]
        public bool NameSpecified
        {
            get { return !string.IsNullOrEmpty(Name); }
        }

        [XmlIgnore, DataMember(Name = "Name", EmitDefaultValue = false)]
        public string NameForJsonSerializer
        {
            get
            {
                if (NameSpecified)
                {
                    return Name;
                }
                return null;
            }
            set { Name = value; }
        }

        /// <summary>
        /// Both the XML attribute and the JSON member use the lower-case name href.
        /// </summary>
        [XmlAttribute(AttributeName = "href")]
        public string Href
        {
            get { return GetValue<string>(PropertyType.Href); }
            set { UpdateValue(PropertyType.Href,  value); }
        }

        [XmlIgnore]
        public bool HrefSpecified
        {
            get { return !String.IsNullOrEmpty(Href); }
        }

        [XmlIgnore, DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            get
            {
                if (HrefSpecified)
                {
                    return Href;
                }
                return null;
            }
            set { Href = value; }
        }

        /// <summary>
        /// Holds the wrapper type, while the constructor takes, and Clone passes, the inner
        /// AreaHyperReference.
        /// </summary>
        [XmlElement]
        public RootAreaHyperReference RootArea
        {
            get { return GetValue<RootAreaHyperReference>(PropertyType.RootArea); }
            set { UpdateValue(PropertyType.RootArea, value); }
        }

        [XmlIgnore]
        public bool RootAreaSpecified
        {
            get { return RootArea != null && RootArea.HasData; }
        }

        [XmlIgnore, DataMember(Name = "RootArea", EmitDefaultValue = false)]
        public RootAreaHyperReference RootAreaForJsonSerializer
        {
            get
            {
                if (RootAreaSpecified)
                {
                    return RootArea;
                }
                return null;
            }
            set { RootArea = value; }
        }
        
        [XmlElement]
        public string ProductType
        {
            get { return GetValue<string>(PropertyType.ProductType); }
            set { UpdateValue(PropertyType.ProductType, value); }
        }

        [XmlIgnore]
        public bool ProductTypeSpecified
        {
            get { return !String.IsNullOrEmpty(ProductType); }
        }

        [XmlIgnore, DataMember(Name = "ProductType", EmitDefaultValue = false)]
        public string ProductTypeForJsonSerializer
        {
            get
            {
                if (ProductTypeSpecified)
                {
                    return ProductType;
                }
                return null;
            }
            set { ProductType = value; }
        }

        /// <summary>
        /// A version counts as specified only when at least one of its four parts is set, as
        /// ProductVersion.HasData requires.
        /// </summary>
        [XmlElement]
        public ProductVersion ProductVersion
        {
            get { return GetValue<ProductVersion>(PropertyType.ProductVersion); }
            set { UpdateValue(PropertyType.ProductVersion, value); }
        }

        [XmlIgnore]
        public bool ProductVersionSpecified
        {
            get { return ProductVersion != null && ProductVersion.HasData; }
        }

        [XmlIgnore, DataMember(Name = "ProductVersion", EmitDefaultValue = false)]
        public ProductVersion ProductVersionForJsonSerializer
        {
            get
            {
                if (ProductVersionSpecified)
                {
                    return ProductVersion;
                }
                return null;
            }
            set { ProductVersion = value; }
        }

        /// <summary>
        /// Hidden from both serializers; AuthenticationTypeForSerialization carries it as a string
        /// in XML and JSON alike.
        /// </summary>
        [XmlIgnore]
        public AuthenticationType? AuthenticationType
        {
            get { return GetValue<AuthenticationType?>(PropertyType.AuthenticationType); }
            set { UpdateValue(PropertyType.AuthenticationType, value); }
        }


        /// <summary>
        /// One string property serves both formats. The getter gives null when the value is unset;
        /// XmlSerializer writes no element for a null string, and EmitDefaultValue false omits it
        /// from JSON.
        /// </summary>
        [XmlElement(ElementName = "AuthenticationType")]
        [DataMember(Name = "AuthenticationType", EmitDefaultValue = false)]
        public string AuthenticationTypeForSerialization
        {
            get
            {
                if (!AuthenticationType.HasValue)
                {
                    return null;
                }
                return AuthenticationType.Value.ToIntegrationString() ;
            }
            // A null or empty string clears the value, and anything else goes through
            // ParseIntegrationString, so how unknown text is handled rests on that method.
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    AuthenticationType = null;
                    return;
                }
                AuthenticationType = value.ParseIntegrationString<AuthenticationType>();
            }
        }

        /// <summary>
        /// JSON uses the nullable value directly. Null is left out, but false is written, because
        /// the default of bool? is null rather than false.
        /// </summary>
        [XmlIgnore, DataMember(EmitDefaultValue = false)]
        public bool? AllowRememberMe
        {
            get { return GetValue<bool?>(PropertyType.AllowRememberMe); }
            set { UpdateValue(PropertyType.AllowRememberMe, value); }
        }

        /// <summary>
        /// Value throws when AllowRememberMe is null, so XmlSerializer must read this only after
        /// AllowRememberMeForXmlSerializerSpecified returns true.
        /// </summary>
        [XmlElement(ElementName = "AllowRememberMe")]
        public bool AllowRememberMeForXmlSerializer
        {
            get { return AllowRememberMe.Value; }
            set { AllowRememberMe = value; }
        }
        
        [XmlIgnore]
        public bool AllowRememberMeForXmlSerializerSpecified
        {
            get { return AllowRememberMe.HasValue; }
        }
        
        [XmlElement]
        public string JobNumber
        {
            get { return GetValue<string>(PropertyType.JobNumber); }
            set { UpdateValue(PropertyType.JobNumber, value); }
        }

        [XmlIgnore]
        public bool JobNumberSpecified
        {
            get { return !string.IsNullOrEmpty(JobNumber); }
        }

        [XmlIgnore, DataMember(Name = "JobNumber", EmitDefaultValue = false)]
        public string JobNumberForJsonSerializer
        {
            get
            {
                if (JobNumberSpecified)
                {
                    return JobNumber;
                }
                return null;
            }
            set { JobNumber = value; }
        }
        
        /// <summary>
        /// True when any single field is present. Strings count only when non-empty and nested
        /// objects only when they report data, but AuthenticationType and AllowRememberMe count
        /// whenever they are set, so a project holding only AllowRememberMe = false has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return IdSpecified
                    || NameSpecified
                    || HrefSpecified
                    || RootAreaSpecified                     
                    || ProductTypeSpecified
                    || ProductVersionSpecified
                    || AuthenticationType != null
                    || AllowRememberMe != null
                    || JobNumberSpecified
                    || FixtureTemplatesSpecified
                    || GlobalUniqueIdentifierSpecified;
            }
        }

        /// <summary>
        /// Strings pass through String.Clone, which returns the same immutable instance, and nested
        /// objects use their own Clone. RootArea is unwrapped to its Area and re-wrapped by the
        /// constructor, so a RootArea without an Area comes back as a wrapper around null. The
        /// nullable enum and bool are copied by value.
        /// </summary>
        public override object Clone()
        {
            return new ProjectDefinition(
                Id == null ? null : (string)Id.Clone(),
                Name == null ? null : (string)Name.Clone(),
                Href == null ? null : (string)Href.Clone(),
                (RootArea == null || RootArea.Area == null) ? null : (AreaHyperReference)RootArea.Area.Clone(),
                ProductType == null ? null : (string)ProductType.Clone(),
                ProductVersion == null ? null : (ProductVersion)ProductVersion.Clone(),
                AuthenticationType == null ? null : AuthenticationType,
                AllowRememberMe == null ? null : AllowRememberMe,
                JobNumber == null ? null : (string)JobNumber.Clone(),
                FixtureTemplates == null ? null : (FixtureTemplates)FixtureTemplates.Clone(),
                GlobalUniqueIdentifier == null ? null : (string)GlobalUniqueIdentifier.Clone());
        }

        /// <summary>
        /// Lists the eleven keys read and written by the properties above, one for each property.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] {
                PropertyType.Id, 
                PropertyType.Name, 
                PropertyType.Href, 
                PropertyType.RootArea, 
                PropertyType.ProductType, 
                PropertyType.ProductVersion,                 
                PropertyType.AuthenticationType,
                PropertyType.AllowRememberMe,
                PropertyType.JobNumber,
                PropertyType.FixtureTemplates,
                PropertyType.GlobalUniqueIdentifier
            };
        }
    }
}
