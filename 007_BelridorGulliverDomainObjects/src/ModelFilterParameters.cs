/*
 * Carries the criteria a catalogue query narrows on as plain settable properties, with no checks
 * or logic of its own; a caller fills in the fields it needs and passes the object on. Unset
 * properties keep the language defaults: null for LocationCityInfo, the zero member of each enum,
 * and false for both flags.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects;
public class ModelFilterParameters
{
    /// <summary>
    /// Indicates the lacmode or country that need to be filtered by
    /// </summary>
    public Belridor.Gulliver.InfoObjects.ReferenceInfo.LocationCityInfo LocationCityInfo { get; set; }
    /// <summary>
    /// Indicates the RfFrequency that need to be filtered by
    /// </summary>
    public RFFrequencyType RfFrequency { get; set; }
    /// <summary>
    /// Indicates the common voltage that need to be filtered by
    /// </summary>
    public VoltageTypes CommonVoltage { get; set; }
    /// <summary>
    /// Indicates the alternate voltage that need to be filtered by
    /// </summary>
    public VoltageTypes AlternateVoltage { get; set; }
    /// <summary>
    /// Indicates the Transformer type that need to be filtered by
    /// </summary>
    public TransformerType TransformerType { get; set; }
    /// <summary>
    /// Demo project check for filtering demo models
    /// </summary>
    public bool IsDemoProject { get; set; }
    /// <summary>
    /// The unit is stored exactly as given, with no conversion or check.
    /// </summary>
    public Belridor.Gulliver.Infrastructure.TemperatureUnitType TemperatureUnitType { get; set; }
    /// <summary>
    /// Defaults to false, so the override stays off unless a caller sets it.
    /// </summary>
    public bool IsLocationOverrideEnabled { get; set; }
}
