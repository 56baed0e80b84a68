/*
 * Stores an optional CCOLevel value and serializes it as text in both XML and JSON. The value
 * itself is kept as CCOLevel? and hidden from XML. A string surrogate converts it with
 * ToIntegrationString when writing and ParseIntegrationString when reading. HasData is true
 * whenever a level is set.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;


namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class CCOLevelParameters : PropertyValueObjectBase
    {
        #region - Constructors -

        public CCOLevelParameters() : base()
        {

        }

        public CCOLevelParameters(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// this(null) runs the store constructor with no values, then the setter stores the level.
        /// </summary>
        public CCOLevelParameters(CCOLevel? ccoLevel) : this((PropertyValueDictionary)null)
        {
            this.CCOLevel = ccoLevel;
        }

        #endregion

        #region - Properties -
        [XmlIgnore]
        public CCOLevel? CCOLevel { get { return GetValue<CCOLevel?>(PropertyType.CCOLevel); } set { UpdateValue(PropertyType.CCOLevel, value); } }
        [XmlElement(ElementName = "CCOLevel")]
        [DataMember(Name = "CCOLevel", EmitDefaultValue = false)]
        public string CCOLevelForXmlSerializer
        {
            get
            {
                // No level gives null, which XmlSerializer leaves out and EmitDefaultValue = false
                // drops from JSON.
                return this.CCOLevel.HasValue ? this.CCOLevel.Value.ToIntegrationString() : null;
            }
            // Null or empty text clears the level. Any other text is parsed into a CCOLevel.
            set { this.CCOLevel = string.IsNullOrEmpty(value) ? null : new CCOLevel?(value.ParseIntegrationString<CCOLevel>()); }
        }
        [XmlIgnore]
        public bool CCOLevelSpecified
        {
            get { return this.CCOLevel.HasValue; }
        }
        public override bool HasData => base.HasData || CCOLevelSpecified;

        #endregion

        #region - Methods -

        #region - Clonable -

        /// <summary>
        /// CCOLevel? is a nullable value type, so passing it gives the clone its own copy.
        /// </summary>
        public override object Clone() => new CCOLevelParameters(this.CCOLevel);

        #endregion

        #region - PropertyValueObjectBase -

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() => new PropertyType[] { PropertyType.CCOLevel };

        #endregion

        #endregion
    }
}
