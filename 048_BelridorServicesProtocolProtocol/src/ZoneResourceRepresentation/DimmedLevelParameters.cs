/*
 * Stores an optional integer Level in the property store. Level is serialized to JSON directly and
 * left out when null, while XML goes through an int surrogate. HasData is true whenever Level has
 * a value, including 0.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class DimmedLevelParameters : PropertyValueObjectBase
    {
        #region - Constructors -

        public DimmedLevelParameters() : base()
        {

        }

        public DimmedLevelParameters(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// this(null) starts with an empty store, then the setter stores the level.
        /// </summary>
        public DimmedLevelParameters(int? level) : this((PropertyValueDictionary)null)
        {
            this.Level = level;
        }

        #endregion

        #region - Properties -
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Level { get { return GetValue<int?>(PropertyType.Level); } set { UpdateValue(PropertyType.Level, value); } }
        [XmlElement(ElementName = "Level")]
        public int LevelForXmlSerializer { get { return Level.Value; } set { this.Level = value; } }
        [XmlIgnore]
        public bool LevelSerializerSpecified { get { return Level.HasValue; } }
        /// <summary>
        /// Counts presence, not value: Level = 0 gives true. A null Level gives false unless the
        /// base has data.
        /// </summary>
        public override bool HasData => base.HasData || LevelSerializerSpecified;

        #endregion

        #region - Methods -

        #region - Clonable -

        /// <summary>
        /// int? is a value type, so the clone gets its own copy.
        /// </summary>
        public override object Clone() => new DimmedLevelParameters(Level);

        #endregion

        #region - PropertyValueObjectBase -

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() => new PropertyType[] { PropertyType.Level };

        #endregion

        #endregion
    }
}
