/*
 * Describes one level change for several zones: an optional fade time, a list of ZoneGoToLevel
 * items and a list of ZoneGoToWhiteTuningLevel items. The two lists live in the base property
 * store and may be null, because no constructor creates them. Fade is an ordinary property outside
 * the store. Each part is written to XML or data-contract output only when it carries something,
 * and Clone deep-copies whatever is present.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
  [XmlType]
  [DataContract]
  public class MultipleGoToLevelParameters : PropertyValueObjectBase
  {
    #region Construction

    /// <summary>
    /// Leaves Fade and both lists null, unlike the list-holding bodies, which create empty lists.
    /// </summary>
    public MultipleGoToLevelParameters()
    {
    }

    public MultipleGoToLevelParameters(PropertyValueDictionary values)
      : base(values)
    {
    }

    /// <summary>
    /// Fade always receives a wrapper, even for a null fade. Whether that wrapper counts as data is
    /// then decided by its own HasData. A null list argument is stored as null.
    /// </summary>
    public MultipleGoToLevelParameters(TimeSpan? fade,
                                       List<ZoneGoToLevel> zoneGoToLevels,
                                       List<ZoneGoToWhiteTuningLevel> zoneGoToWhiteTuningLevels)
      : this(null)
    {
      Fade = new TimeSpanForSerialization(fade);
      ZoneGoToLevels = zoneGoToLevels;
      ZoneGoToWhiteTuningLevels = zoneGoToWhiteTuningLevels;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Held as an auto-property rather than in the base store, so it is not among the keys returned
    /// by GetAllowablePropertyTypes.
    /// </summary>
    [XmlElement]
    public TimeSpanForSerialization Fade { get; set; }

    [XmlIgnore]
    public bool FadeSpecified => Fade != null && Fade.HasData;

    [XmlIgnore]
    [DataMember(Name = "Fade", EmitDefaultValue = false)]
    public TimeSpanForSerialization FadeForJsonSerialization
    {
      get {
        return FadeSpecified ? Fade : null;
      }
      set { Fade = value; }
    }

    [XmlArray]
    [XmlArrayItem(ElementName = "ZoneGoToLevel")]
    public List<ZoneGoToLevel> ZoneGoToLevels
    {
      get { return GetValue<List<ZoneGoToLevel>>(PropertyType.ZoneGoToLevels); }
      set { UpdateValue(PropertyType.ZoneGoToLevels, value); }
    }

    /// <summary>
    /// Null-safe because the list may never have been set. Both null and empty mean there are no
    /// per-zone levels to write.
    /// </summary>
    [XmlIgnore]
    public bool ZoneGoToLevelsSpecified => ZoneGoToLevels != null && ZoneGoToLevels.Count > 0;

    [XmlIgnore]
    [DataMember(Name = "ZoneGoToLevels", EmitDefaultValue = false)]
    public List<ZoneGoToLevel> ZoneGoToLevelsForJsonSerialization
    {
      get {
        return ZoneGoToLevelsSpecified ? ZoneGoToLevels : null;
      }
      set { ZoneGoToLevels = value; }
    }

    [XmlArray]
    [XmlArrayItem(ElementName = "ZoneGoToWhiteTuningLevel")]
    public List<ZoneGoToWhiteTuningLevel> ZoneGoToWhiteTuningLevels
    {
      get { return GetValue<List<ZoneGoToWhiteTuningLevel>>(PropertyType.ZoneGoToWhiteTuningLevels); }
      set { UpdateValue(PropertyType.ZoneGoToWhiteTuningLevels, value); }
    }

    /// <summary>
    /// Follows the same rule as ZoneGoToLevelsSpecified: a null or empty white-tuning list is left
    /// out.
    /// </summary>
    [XmlIgnore]
    public bool ZoneGoToWhiteTuningLevelsSpecified
      => ZoneGoToWhiteTuningLevels != null && ZoneGoToWhiteTuningLevels.Count > 0;

    [XmlIgnore]
    [DataMember(Name = "ZoneGoToWhiteTuningLevels", EmitDefaultValue = false)]
    public List<ZoneGoToWhiteTuningLevel> ZoneGoToWhiteTuningLevelsForJsonSerialization
    {
      get {
        return ZoneGoToWhiteTuningLevelsSpecified ? ZoneGoToWhiteTuningLevels : null;
      }
      set { ZoneGoToWhiteTuningLevels = value; }
    }

    #endregion

    #region Public Overrides

    /// <summary>
    /// Reports data if any one part is present. For example, a fade alone with both lists null
    /// still counts.
    /// </summary>
    public override bool HasData
      => base.HasData || FadeSpecified || ZoneGoToLevelsSpecified || ZoneGoToWhiteTuningLevelsSpecified;

    /// <summary>
    /// The fade is passed as its TimeSpan only when it is specified; otherwise null is passed, and
    /// Fade still gets a wrapper. A null list stays null in the clone, while an empty but non-null
    /// list becomes a new empty list. Every item is cloned individually.
    /// </summary>
    public override object Clone()
    {
      var clone = new MultipleGoToLevelParameters(FadeSpecified ? Fade.TimeSpan : null, null, null);

      if (ZoneGoToLevels != null)
      {
        clone.ZoneGoToLevels = new List<ZoneGoToLevel>();
        ZoneGoToLevels.ForEach(zoneGoToLevel => clone.ZoneGoToLevels.Add((ZoneGoToLevel)zoneGoToLevel.Clone()));
      }
      if (ZoneGoToWhiteTuningLevels != null)
      {
        clone.ZoneGoToWhiteTuningLevels = new List<ZoneGoToWhiteTuningLevel>();
        ZoneGoToWhiteTuningLevels.ForEach(zoneGoToWhiteTuningLevels => clone.ZoneGoToWhiteTuningLevels.Add((ZoneGoToWhiteTuningLevel)zoneGoToWhiteTuningLevels.Clone()));
      }

      return clone;
    }

    #endregion

    #region Protected Overrides

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
      return new[]
               {
                 PropertyType.ZoneGoToLevels,
                 PropertyType.ZoneGoToWhiteTuningLevels
               };
    }

    #endregion
  }
}
