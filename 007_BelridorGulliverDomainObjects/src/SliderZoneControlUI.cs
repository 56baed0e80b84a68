/*
 * Models one slider on a slider control station, holding its low-end behaviour. Creating it
 * through Create checks that the info describes a slider and defaults the low end to SlideToOff.
 * The value is loaded and saved as a byte, and IsMasterSlider compares this control's Id with the
 * parent station's stored master Id.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// Represents the zone control of the Slider control.
/// </summary>
/// <design_role>DomainObject</design_role>
[DesignTraceabilityIntent(DesignDocs.DomainObjects, "3.53.2")]
public class SliderZoneControlUI : ZoneControlUI, IAnalogDeviceZoneControlUI {
    /// <summary>
    /// Persisted as a single byte in the SliderLowEndType column.
    /// </summary>
    private LowEndType sliderLowEndType;

    static SliderZoneControlUI() {
        // The only rule registered for this type. It checks the zones assigned to this control.
        RemoteOnlyAssignedZones.Create(typeof(SliderZoneControlUI), I18NStringKey.ID_OnlyRemoteCanBeAssignedToAZoneControlUI);
    }

    /// <summary>
    /// Gets and sets the slider low end type
    /// </summary>
    /// <design_role>Public</design_role>
    /// <value>The slider low end type</value>
    [DesignTraceabilityIntent(DesignDocs.DomainObjects, "3.35.2")]
    public LowEndType SliderLowEndType {
        // Routed through SetProperty; the SliderLowEndType case of SetPropertyInternal writes the
        // field.
        set { SetProperty(nameof(SliderLowEndType), value); }
        get { return sliderLowEndType; }
    }

    /// <summary>
    /// Gets whether this slider is the master slider of its control station device.
    /// </summary>
    /// <design_role>Public</design_role>
    /// <value>The IsMasterSlider information</value>
    [DesignTraceabilityIntent(DesignDocs.DomainObjects, "3.53.2")]
    public bool IsMasterSlider {
        get {
            // The parent must be a SliderControlStationDevice, or the cast throws
            // InvalidCastException.
            if (Id == ((SliderControlStationDevice)BelridorParent).MasterSliderID) {
                return true;
            }
            else
                return false;
        }
    }

    #region Private Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SliderZoneControlUI"/> class.
    /// </summary>
    /// <param name="name">The Name.</param>
    /// <param name="zoneControlUIInfo">The Zone Control UI Information.</param>
    /// <param name="belridorParent">The Belridor Parent.</param>
    private SliderZoneControlUI(string name, ZoneControlUIInfo zoneControlUIInfo, DomainDeviceBase belridorParent)
        : base(name, zoneControlUIInfo, belridorParent, ObjectType.SliderZoneControlUI) {
        // Checked after the base constructor has run, so an invalid info still reaches the base
        // constructor before the exception.
        if (zoneControlUIInfo.ZoneControlUIType != ZoneControlUIType.Slider) {
            throw new BelridorInvalidArgumentException(I18NStringKey.ID_InvalidZoneControlUIInfo);
        }
        // Assigned through the property rather than the field, so the default goes through
        // SetPropertyInternal and its validation.
        SliderLowEndType = LowEndType.SlideToOff;
    }

    #endregion

    #region Internal Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SliderZoneControlUI"/> class.
    /// </summary>
    /// <design_role>Internal</design_role>
    internal SliderZoneControlUI() {
        // Loading path; the low end type keeps the enum's default until InitializeFromDatabase
        // sets it.
        ObjectType = ObjectType.SliderZoneControlUI;
    }

    #endregion

    #region Factory Methods

    /// <summary>
    /// Create a Slider Zone Control UI.
    /// </summary>
    /// <param name="name">The Name.</param>
    /// <param name="zoneControlUIInfo">The Zone Control UI.</param>
    /// <param name="belridorParent">The Belridor Parent.</param>
    /// <returns>A new Slider Zone Control UI instance.</returns>
    /// <design_role>Internal</design_role>
    internal static SliderZoneControlUI Create(string name, ZoneControlUIInfo zoneControlUIInfo, DomainDeviceBase belridorParent) {
        return new SliderZoneControlUI(name, zoneControlUIInfo, belridorParent);
    }

    #endregion

    /// <summary>
    /// Initializes from database.
    /// </summary>
    /// <param name="reader">The Reader.</param>
    /// <design_role>Internal</design_role>
    protected override void InitializeFromDatabase(IBelridorDataReader reader) {
        base.InitializeFromDatabase(reader);

        SuppressEvent = true;

        // The byte is cast without a range check, so any stored value becomes a LowEndType.
        sliderLowEndType = (LowEndType)reader.GetByte("SliderLowEndType");

        MarkOld();
        SuppressEvent = false;
    }

    /// <summary>
    /// Set the value to the specified property.
    /// </summary>
    /// <param name="propertyName">The property name to be set.</param>
    /// <param name="propertyValue">The property value to be set.</param>
    /// <returns>The old value.</returns>
    /// <design_role>Internal</design_role>
    public override object SetPropertyInternal(string propertyName, object propertyValue) {
        //Perform PreValidate only on properties which has business rules
        BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

        object oldValue;

        // Unknown names return straight from the base, skipping the local oldValue.
        switch (propertyName) {
            case "SliderLowEndType":
                oldValue = SliderLowEndType;
                // No change event or dirty mark when the value is unchanged.
                if (sliderLowEndType != (LowEndType)propertyValue) {
                    sliderLowEndType = (LowEndType)propertyValue;
                    RaisePropertyChangeAndMarkDirty("SliderLowEndType");
                }
                break;

            default:
                return base.SetPropertyInternal(propertyName, propertyValue);
        }

        return oldValue;
    }

    /// <summary>
    /// Writes the Zone Control UI specific properties to the database.
    /// </summary>
    /// <param name="writer">The Database Writer.</param>
    /// <design_role>Internal</design_role>
    protected override void WriteZoneControlUISpecificProperties(IWriter writer) {
        // Set some irrelevant properties to null value.
        HeatingVentilationAirConditioningZoneControlUI.WriteNullProperties(writer);

        writer.Write("SliderLowEndType", (byte)SliderLowEndType);
    }

    /// <summary>
    /// Writes null to the database for the Zone Control UI specific properties.
    /// </summary>
    /// <param name="writer">The Database Writer.</param>
    internal static void WriteNullProperties(IWriter writer) {
        writer.Write("SliderLowEndType", (byte?)null);
    }

    #region ICompilable Methods

    /// <summary>
    /// Compiles the processors to transfer to.
    /// </summary>
    /// <design_role>Internal</design_role>
    public override void CompileProcessorsToTransferTo() {
        // Same split as the station: in RadioRa products only this control's Id is mapped.
        if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct()) {
            ObjectToProcessorMap.Add(Id);
        }
        else {
            base.CompileProcessorsToTransferTo();
        }
    }

    #endregion
}
