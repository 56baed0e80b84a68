/*
 * Represents an area's occupancy level as a nullable type with an optional integer value, both
 * kept in the base property store. The type is converted to and from an integration string for
 * serialization. The value is a plain nullable data member for data-contract output and a
 * non-nullable XML attribute that is written only when a value exists. The extension class reports
 * which level types need a value.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
  [XmlType]
  [DataContract]
  public class OccupancyLevel : PropertyValueObjectBase
  {
    #region Construction

    public OccupancyLevel()
    {
    }

    public OccupancyLevel(PropertyValueDictionary values)
      : base(values)
    {
    }

    public OccupancyLevel(OccupancyLevelType? occupancyLevelType)
      : this(occupancyLevelType, null)
    {
    }

    /// <summary>
    /// Chains to the parameterless constructor and then sets both properties, so either of them may
    /// be null.
    /// </summary>
    public OccupancyLevel(OccupancyLevelType? occupancyLevelType, int? occupancyLevelValue)
      : this()
    {
      OccupancyLevelType = occupancyLevelType;
      OccupancyLevelValue = occupancyLevelValue;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Hidden from XmlSerializer because the enum is written as an integration string through
    /// OccupancyLevelTypeForSerialization instead.
    /// </summary>
    [XmlIgnore]
    public OccupancyLevelType? OccupancyLevelType
    {
      get { return GetValue<OccupancyLevelType?>(PropertyType.OccupancyLevelType); }
      set { UpdateValue(PropertyType.OccupancyLevelType, value); }
    }

    /// <summary>
    /// A null type yields a null string, so the XML attribute and the data member are both omitted.
    /// On read, a null or empty string clears the type, and any other text is parsed back to the
    /// enum.
    /// </summary>
    [XmlAttribute(AttributeName = "OccupancyLevelType")]
    [DataMember(Name = "OccupancyLevelType", EmitDefaultValue = false)]
    public string OccupancyLevelTypeForSerialization
    {
      get {
        return OccupancyLevelType?.ToIntegrationString();
      }
      set {
        OccupancyLevelType = string.IsNullOrEmpty(value) ? null : (OccupancyLevelType?)value.ParseIntegrationString<OccupancyLevelType>();
      }
    }

    /// <summary>
    /// XmlSerializer cannot write a Nullable&lt;int&gt; as an attribute, so XML uses
    /// OccupancyLevelValueForXmlSerializer. Data-contract output uses this member directly and
    /// omits it when null.
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue = false)]
    public int? OccupancyLevelValue
    {
      get { return GetValue<int?>(PropertyType.OccupancyLevelValue); }
      set { UpdateValue(PropertyType.OccupancyLevelValue, value); }
    }

    /// <summary>
    /// Reads .Value, which throws when the value is null. The getter is safe to call only because
    /// the Specified flag below stops XmlSerializer from calling it in that case.
    /// </summary>
    [XmlAttribute(AttributeName = "OccupancyLevelValue")]
    public int OccupancyLevelValueForXmlSerializer
    {
      get { return OccupancyLevelValue.Value; }
      set { OccupancyLevelValue = value; }
    }

    /// <summary>
    /// XmlSerializer writes the OccupancyLevelValue attribute only when a value is present.
    /// </summary>
    [XmlIgnore]
    public bool OccupancyLevelValueForXmlSerializerSpecified => OccupancyLevelValue != null;

    #endregion

    #region Public Overrides

    public override bool HasData
    {
      get { return base.HasData || OccupancyLevelType != null || OccupancyLevelValue != null; }
    }

    /// <summary>
    /// Both fields are value types, so passing them to the constructor gives a fully independent
    /// copy.
    /// </summary>
    public override object Clone()
    {
      return new OccupancyLevel(OccupancyLevelType, OccupancyLevelValue);
    }

    #endregion

    #region Protected Overrides

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
      return new[]
               {
                 PropertyType.OccupancyLevelType,
                 PropertyType.OccupancyLevelValue
               };
    }

    #endregion
  }

  /// <summary>
  /// Only LightLevel and Scene report true; every other member of OccupancyLevelType reports false.
  /// </summary>
  public static class OccupancyLevelTypeExtensions
  {
    #region Public Methods

    /// <summary>
    /// Determines whether the occupancy level type requires an associated value.
    /// </summary>
    /// <param name="occupancyLevelType">The occupancy level type.</param>
    /// <returns>true if the occupancy level value is required.</returns>
    public static bool RequiresValue(this OccupancyLevelType occupancyLevelType)
    {
      return occupancyLevelType == OccupancyLevelType.LightLevel ||
             occupancyLevelType == OccupancyLevelType.Scene;
    }

    #endregion
  }
}
