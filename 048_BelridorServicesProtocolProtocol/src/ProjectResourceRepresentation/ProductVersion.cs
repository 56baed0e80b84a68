/*
 * Holds a four-part product version whose parts are nullable integers in the base property
 * dictionary. In XML each part is an attribute, exposed through a non-nullable twin property, and
 * a matching Specified flag stops the serializer from touching an unset part. In JSON the nullable
 * parts are themselves the data members, and null parts are omitted. HasData and Clone work only
 * on the four parts.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    [XmlType(TypeName = "ProductVersion")]
    [DataContract(Name = "ProductVersion")]
    public class ProductVersion : PropertyValueObjectBase
    {
        public ProductVersion()
        {   
        }
        public ProductVersion(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Copies all four components of a System.Version. A Version built with only two or three
        /// parts reports -1 for the missing ones, and that -1 is stored as a value rather than
        /// null. A null version throws before any part is set.
        /// </summary>
        public ProductVersion(Version version)
            : this(version.Major, version.Minor, version.Build, version.Revision)
        {
        }
        
        public ProductVersion(int? major, int? minor, int? build, int? revision)
        {
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
        }

        /// <summary>
        /// Serialized directly in JSON, where EmitDefaultValue false leaves out a null part; XML
        /// uses MajorForXmlSerializer instead.
        /// </summary>
        [XmlIgnore, DataMember(EmitDefaultValue = false)]
        public int? Major
        {
            get { return GetValue<int?>(PropertyType.Major); }
            set { UpdateValue(PropertyType.Major, value); }
        }

        /// <summary>
        /// Reading Value throws when Major is null, so XmlSerializer must check
        /// MajorForXmlSerializerSpecified before it reaches this getter. The same pairing holds for
        /// Minor, Build and Revision.
        /// </summary>
        [XmlAttribute(AttributeName = "Major")]
        public int MajorForXmlSerializer
        {
            get { return Major.Value; }
            set { Major = value; }
        }
        
        [XmlIgnore]
        public bool MajorForXmlSerializerSpecified
        {
            get { return Major.HasValue; }
        }

        [XmlIgnore, DataMember(EmitDefaultValue = false)]
        public int? Minor
        {
            get { return GetValue<int?>(PropertyType.Minor); }
            set { UpdateValue(PropertyType.Minor, value); }
        }

        [XmlAttribute(AttributeName = "Minor")]
        public int MinorForXmlSerializer
        {
            get { return Minor.Value; }
            set { Minor = value; }
        }
        [XmlIgnore]
        public bool MinorForXmlSerializerSpecified
        {
            get { return Minor.HasValue; }
        }
        
        [XmlIgnore, DataMember(EmitDefaultValue = false)]
        public int? Build
        {
            get { return GetValue<int?>(PropertyType.Build); }
            set { UpdateValue(PropertyType.Build, value); }
        }


        [XmlAttribute(AttributeName = "Build")]
        public int BuildForXmlSerializer
        {
            get { return Build.Value; }
            set { Build = value; }
        }
        
        [XmlIgnore]
        public bool BuildForXmlSerializerSpecified
        {
            get { return Build.HasValue; }
        }

        [XmlIgnore, DataMember(EmitDefaultValue = false)]
        public int? Revision
        {
            get { return GetValue<int?>(PropertyType.Revision); }
            set { UpdateValue(PropertyType.Revision, value); }
        }

        [XmlAttribute(AttributeName = "Revision")]
        public int RevisionForXmlSerializer
        {
            get { return Revision.Value; }
            set { Revision = value; }
        }
        
        [XmlIgnore]
        public bool RevisionForXmlSerializerSpecified
        {
            get { return Revision.HasValue; }
        }


        /// <summary>
        /// True when any part is set. For example, a version with only Build = 0 has data, because
        /// zero is a value and only null counts as missing.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return (MajorForXmlSerializerSpecified)
                    || (MinorForXmlSerializerSpecified)
                    || (BuildForXmlSerializerSpecified)
                    || (RevisionForXmlSerializerSpecified);
            }
        }

        /// <summary>
        /// Passes the nullable parts straight through; int? values are copied by value.
        /// </summary>
        public override object Clone()
        {
            return new ProductVersion(Major, Minor, Build, Revision);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] {
                PropertyType.Major, 
                PropertyType.Minor, 
                PropertyType.Build, 
                PropertyType.Revision};
        }
    }
}
