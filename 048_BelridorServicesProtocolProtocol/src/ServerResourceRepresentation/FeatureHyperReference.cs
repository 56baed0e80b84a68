/*
 * A short reference to a server feature that carries only its name, its link and whether it is
 * supported. All three are XML attributes here. IsSupported goes through a non-nullable bool plus
 * a Specified flag. JSON uses companion members that return null, or omits defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    [XmlType]
    [DataContract(Name="Feature")]
    public class FeatureHyperReference : HyperReferenceBase
    {
        #region constructors
        public FeatureHyperReference()
            : base()
        {
        }

        public FeatureHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Sets the three values directly after the implicit parameterless base constructor.
        /// </summary>
        public FeatureHyperReference(string name,
                                     string href,
                                     bool? isSupported)
        {
            Name = name;
            Href = href;
            IsSupported = isSupported;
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
                // Returns null when the base reports no name, so EmitDefaultValue=false omits it
                // from JSON.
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
        /// Same delegation as Name, mapped to the lowercase href attribute also used by
        /// FeatureDefinition.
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
        /// Stored under the same IsSupported key as in FeatureDefinition; JSON writes it directly
        /// and omits null.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public bool? IsSupported
        {
            get { return GetValue<bool?>(PropertyType.IsSupported); }
            set { UpdateValue(PropertyType.IsSupported, value); }
        }

        //property for XML serialization, which doesn't support nullable types.
        [XmlAttribute(AttributeName="IsSupported")]
        public bool IsSupportedForXmlSerializer
        {
            // Throws if IsSupported is null; the XmlSerializer reads it only when
            // IsSupportedForXmlSerializerSpecified is true.
            get { return IsSupported.Value; }
            set { IsSupported = value; }
        }

        [XmlIgnore]
        public bool IsSupportedForXmlSerializerSpecified
        {
            get { return IsSupported != null; }
        }
        #endregion
        #endregion
        #region structured clone
        /// <summary>
        /// Copies the name, link and flag into a new reference; a null flag stays null.
        /// </summary>
        public override object Clone()
        {
            return new FeatureHyperReference(
                                        Name != null ? (String)Name.Clone() : null,
                                        Href != null ? (String)Href.Clone() : null,
                                        IsSupported);
        }
        #endregion
        #region overrides
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds only the IsSupported key to the base class's allowed keys.
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.IsSupported });
        }
        #endregion
    }
}
