/*
 * Keeps the client-side view of one switch leg's lamp and level state. Each value lives in a
 * runtime property wrapper that the constructor binds to either a runtime or a configuration
 * property number. The server's values arrive through Update, which dispatches on the monitor
 * identifier's property number, and GetPropertyName maps the same numbers back to wrapper names.
 * LampHoursRemaining is also offered as a composite monitor built from lamp hours used and lamp
 * life expectancy. The lamp setters write the SwitchLeg domain object before the wrapper, and
 * GoToLoadState builds a device command and executes it at once.
 */
using System;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

/// <summary>
/// Runtime class for switchleg. 
/// </summary>
public class SwitchLegRuntimeDomainObject : RuntimeDomainObjectBase, IHasCompositeMonitorableRuntimeProperty, IGotoLoadRuntimeDomainObject
{
    /// <summary>
    /// Shared by the highEnd wrapper and by the SetProperty call in the HighEnd setter, so both use
    /// the same property name.
    /// </summary>
    private const string HIGHENDPROPERTYNAME = "HighEnd";
    /// <summary>
    /// Both GetCompositeMonitorIdentifier and PrepareCompositeMonitorIdentifier compare against
    /// this name, and it is the only name either one accepts.
    /// </summary>
    private const string LampHourRemainingPropertyName = "LampHoursRemaining";

    #region Member Variables

    private ControllableMonitorableRuntimeProperty<uint?> lampLifeExpectancy;
    private ControllableMonitorableRuntimeProperty<ushort?> lampPreWarningTime;
    private ControllableMonitorableRuntimeProperty<uint?> lampHoursUsed;
    private MonitorableRuntimeProperty<ushort?> lampsNearingEndOfLife;
    private ControllableRuntimeProperty<ushort> highEnd;
    private MonitorableRuntimeProperty<uint?> lampHoursRemaining;
    private readonly MonitorableRuntimeProperty<LightLevelInfo> lightLevel;

    #endregion Member Variables

    #region Constructors

    /// <summary>
    /// This is the constructor for the switchleg Runtime object. 
    /// </summary>
    /// <param name="domainObject">Holds the switchleg Domain object.</param>
    internal SwitchLegRuntimeDomainObject(SwitchLeg domainObject)
        : base(domainObject)
    {
        System.Diagnostics.Trace.Assert(domainObject != null, "DomainObject should be of Type SwitchLeg");

        // Lamp life expectancy, pre-warning time and high end are bound to configuration property
        // numbers. Lamp hours used, lamps nearing end of life, lamp hours remaining and light
        // level use runtime numbers, and Update and GetPropertyName branch on the same split.
        this.lampLifeExpectancy = new ControllableMonitorableRuntimeProperty<uint?>("LampLifeExpectancy", ConfigurationPropertyNumberEnum.propSwitchLegLampSetOrig_LampLifeExpectancy, this);
        this.lampPreWarningTime = new ControllableMonitorableRuntimeProperty<ushort?>("LampPreWarningTime", ConfigurationPropertyNumberEnum.propSwitchLegLampSetOrig_LampPreWarningTime, this);
        this.lampHoursUsed = new ControllableMonitorableRuntimeProperty<uint?>("LampHoursUsed", RuntimePropertyNumberEnum.LampHoursUsed, this);
        // High end is controllable only, not monitorable, so Update has no case for it and it
        // changes only through the HighEnd setter.
        this.highEnd = new ControllableRuntimeProperty<ushort>(HIGHENDPROPERTYNAME, ConfigurationPropertyNumberEnum.propModelControllableSettings_HighEnd, this);
        this.lampsNearingEndOfLife = new MonitorableRuntimeProperty<ushort?>("LampsNearingEndOfLife", RuntimePropertyNumberEnum.LampsNearingEndOfLife, this);
        // Unlike the other wrappers, this one and the light level wrapper on the next line use the
        // overload with a leading flag: false here and true for light level.
        this.lampHoursRemaining = new MonitorableRuntimeProperty<uint?>(false, SwitchLegRuntimeDomainObject.LampHourRemainingPropertyName, RuntimePropertyNumberEnum.LampHoursRemaining, this);
        this.lightLevel = new MonitorableRuntimeProperty<LightLevelInfo>(true, "LightLevel", RuntimePropertyNumberEnum.LightLevel, this);
    }

    #endregion Constructors

    #region Accessors

    /// <summary>
    /// Gets and Sets the lamps nearing end of life.
    /// </summary>
    [MonitorableRuntimePropertyAttribute("LampsNearingEndOfLife", true, true, RuntimePropertyNumberEnum.LampsNearingEndOfLife)]
    public ushort? LampsNearingEndOfLife
    {
        // Read-only; the value changes only when Update receives a LampsNearingEndOfLife monitor
        // value.
        get { return this.lampsNearingEndOfLife.PropertyValue; }
    }

    /// <summary>
    /// This property return and sets the value of lamp life expectancy.
    /// </summary>
    public uint? LampLifeExpectancy
    {
        get
        {
            return this.lampLifeExpectancy.PropertyValue;
        }

        set
        {
            // A null assignment is ignored entirely, leaving both the domain object and the
            // wrapper unchanged.
            if (value.HasValue)
            {
                ((SwitchLeg)this.DomainObject).LampSettingsContainer.LampLifeExpectancy = new uint?(value.Value);
                // Written after the domain object's lamp settings, so the stored configuration and
                // the runtime wrapper end up holding the same value.
                this.lampLifeExpectancy.PropertyValue = value;
            }
        }
    }

    /// <summary>
    /// This property return and sets the value of lamp life prewarning time.
    /// </summary>
    public ushort? LampLifePreWarningTime
    {
        get
        {
            return this.lampPreWarningTime.PropertyValue;
        }

        set
        {
            // Same pattern as LampLifeExpectancy: a null assignment is ignored, otherwise the
            // domain object's LampPreWarningTime is written first and then the wrapper.
            if (value.HasValue)
            {
                ((SwitchLeg)this.DomainObject).LampSettingsContainer.LampPreWarningTime = new ushort?(value.Value);
                this.lampPreWarningTime.PropertyValue = value;
            }
        }
    }

    /// <summary>
    /// This property return and sets the value of lamp hours Used.
    /// </summary>
    [MonitorableRuntimePropertyAttribute("LampHoursUsed", true, true, RuntimePropertyNumberEnum.LampHoursUsed)]
    private uint? LampHoursUsed
    {
        get
        {
            return this.lampHoursUsed.PropertyValue;
        }

        set
        {
            // Unlike the public lamp setters, this writes only the wrapper and leaves the domain
            // object alone, and it accepts null.
            this.lampHoursUsed.PropertyValue = value;
        }
    }

    /// <summary>
    /// This property return and sets the value of lamp hours remaining.
    /// </summary>
    [MonitorableRuntimePropertyAttribute("LampHoursRemaining", true, RuntimePropertyNumberEnum.LampHoursRemaining, "SwitchLeg.*.LampHoursUsed", "SwitchLeg.*.LampLifeExpectancy")]
    public uint? LampHoursRemaining => this.lampHoursRemaining.PropertyValue;

    /// <summary>
    /// Sets the value of high end.
    /// </summary>
    public ushort HighEnd
    {
        set
        {
            // SetProperty writes the raw value into the domain object first, and only afterwards
            // are HighEnd and LowEnd read back from it for the conversion below.
            var SwitchLegDO = (SwitchLeg)this.DomainObject;
            SwitchLegDO.SetProperty(HIGHENDPROPERTYNAME, value);

            // For program-assignable control, the wrapper gets the value converted from the domain
            // object's HighEnd, LowEnd and the new value; every other control type stores the
            // value unchanged.
            if(SwitchLegDO.ControlType == ControlType.CONTROLTYPE_PROGASSIGNABLE)
            {
                // Converting the raw Level Value to Percentage value as the Server sends back the Raw value of the switchleg
                // This method is used to convert value in percentage format by checking our range (low to high)
                this.highEnd.PropertyValue = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.ConvertValueToPercent(Convert.ToUInt16(SwitchLegDO.HighEnd), Convert.ToUInt16(SwitchLegDO.LowEnd), Convert.ToUInt16(value));
            }
            else
            {
                this.highEnd.PropertyValue = value;
            }
        }
    }
    #endregion Accessors

    #region Methods

    /// <summary>
    /// Gets the composite monitor identifer.
    /// </summary>
    /// <param name="propertyName">the property name.</param>
    /// <returns>The identifier.</returns>
    public CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName)
    {
        // Only LampHoursRemaining has a composite monitor; any other name, null included, throws
        // BelridorException with Error_NotCompositeProperty.
        if (propertyName == SwitchLegRuntimeDomainObject.LampHourRemainingPropertyName)
        {
            return this.PrepareCompositeMonitorIdentifier(propertyName);
        }
        else
        {
            throw new BelridorException(I18NStringKey.Error_NotCompositeProperty);
        }
    }

    /// <summary>
    /// Prepares the composite property with its monitor identifier.
    /// </summary>
    /// <param name="propertyName">Name of the property to work with.</param>
    /// <returns>Composite monitor identifier built from given property.</returns>
    private CompositeMonitorIdentifier PrepareCompositeMonitorIdentifier(string propertyName)
    {
        CompositeMonitorIdentifier monitorIdentifier = null;

        if (propertyName == SwitchLegRuntimeDomainObject.LampHourRemainingPropertyName)
        {
            // The parent identifier carries the LampHoursRemaining number with the
            // LampHoursRemainingCalculator calculator type, and its two children are the inputs it is
            // computed from.
            monitorIdentifier = new CompositeMonitorIdentifier(this.ObjectId, ObjectType.SwitchLeg, (ushort)RuntimePropertyNumberEnum.LampHoursRemaining, true, MonitorValueCalculatorType.LampHoursRemainingCalculator);
            // Each leaf's flag matches the kind of number it carries: true for the runtime
            // LampHoursUsed number, false for the configuration LampLifeExpectancy number. These
            // are the same pair listed in the LampHoursRemaining attribute.
            monitorIdentifier.AddChild(new LeafMonitorIdentifier(this.ObjectId, ObjectType.SwitchLeg, (ushort)RuntimePropertyNumberEnum.LampHoursUsed, true));
            monitorIdentifier.AddChild(new LeafMonitorIdentifier(this.ObjectId, ObjectType.SwitchLeg, (ushort)ConfigurationPropertyNumberEnum.propSwitchLegLampSetOrig_LampLifeExpectancy, false));
        }
        else
        {
            // GetCompositeMonitorIdentifier already filters the name, so this branch is reached
            // only when this method is called with another name directly, and it throws rather
            // than return null.
            throw new BelridorException(I18NStringKey.Error_NotCompositeProperty);
        }

        return monitorIdentifier;
    }

    /// <summary>
    /// Gets and Sets the light level.
    /// </summary>
    /// 
    [MonitorableRuntimePropertyAttribute("LightLevel", true, true, RuntimePropertyNumberEnum.LightLevel)]
    public ushort? LightLevel
    {
        // Returns null when no LightLevelInfo has been received yet; otherwise it returns the
        // info's Level, which may itself be null.
        get { return this.lightLevel.PropertyValue != null ? this.lightLevel.PropertyValue.Level ?? this.lightLevel.PropertyValue.Level : null; }
    }

    /// <summary>
    /// This method updates the value given by monitor.
    /// </summary>
    /// <param name="value">Value from monitor.</param>
    public override void Update(MonitorValue value)
    {
        // IsRuntimeProperty decides which enumeration the property number is read as. The cast to
        // WildcardMonitorIdentifier throws InvalidCastException for any other identifier type.
        if (value.MonitorIdentifier.IsRuntimeProperty)
        {
            switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
            {
                case RuntimePropertyNumberEnum.LampHoursUsed:
                    // A null value is skipped and the previous value kept. Convert.ToUInt32 throws
                    // OverflowException for out-of-range input, so a value of -1 raises an error
                    // rather than wrapping.
                    if (value.ParameterValue != null)
                    {
                        this.lampHoursUsed.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                    }

                    break;
                case RuntimePropertyNumberEnum.LampsNearingEndOfLife:
                    if (value.ParameterValue != null)
                    {
                        this.lampsNearingEndOfLife.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    }

                    break;
                case RuntimePropertyNumberEnum.LampHoursRemaining:
                    if (value.ParameterValue != null)
                    {
                        this.lampHoursRemaining.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                    }

                    break;
                case RuntimePropertyNumberEnum.LightLevel:
                    // Light level has no null check: the value is cast and forwarded to the
                    // wrapper as it is.
                    this.lightLevel.UpdateValueByServer((LightLevelInfo)value.ParameterValue);
                    break;
                default:
                    // Runtime numbers not handled above throw, so a monitor value for any other
                    // property fails here.
                    throw new InvalidOperationException();
            }
        }
        else
        {
            // Only the two lamp-setting configuration numbers are handled; the high-end number has
            // no case and falls to the throw below.
            switch ((ConfigurationPropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.propSwitchLegLampSetOrig_LampLifeExpectancy:
                    if (value.ParameterValue != null)
                    {
                        this.lampLifeExpectancy.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                    }

                    break;
                case ConfigurationPropertyNumberEnum.propSwitchLegLampSetOrig_LampPreWarningTime:
                    if (value.ParameterValue != null)
                    {
                        this.lampPreWarningTime.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    }

                    break;
                default:
                    throw new InvalidOperationException();
            }
        }
    }

    /// <summary>
    /// Provides the name of the managed property for the property code identifier specified.
    /// </summary>
    /// <param name="propertyNumber">configuration or runtime property that is being updated.</param>
    /// <param name="isRuntimeProperty">is the property being updated a runtime property.</param>
    /// <returns>the neme of the physically managed property.</returns>
    protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
    {
        // Any runtime number not listed throws BelridorException with Error_UnhandleExceptionCode.
        // Any configuration number not listed throws BelridorInvalidArgumentException with
        // Error_ReferenceNotValid.
        if (isRuntimeProperty)
        {
            switch ((RuntimePropertyNumberEnum)propertyNumber)
            {
                case RuntimePropertyNumberEnum.LampHoursUsed:
                    return this.lampHoursUsed.PropertyName;
                case RuntimePropertyNumberEnum.LampsNearingEndOfLife:
                    return this.lampsNearingEndOfLife.PropertyName;
                case RuntimePropertyNumberEnum.LightLevel:
                    return this.lightLevel.PropertyName;
                default:
                    throw new BelridorException(I18NStringKey.Error_UnhandleExceptionCode, propertyNumber.ToString());
            }
        }
        else
        {
            switch ((ConfigurationPropertyNumberEnum)propertyNumber)
            {
                case ConfigurationPropertyNumberEnum.propSwitchLegLampSetOrig_LampLifeExpectancy:
                    return this.lampLifeExpectancy.PropertyName;
                case ConfigurationPropertyNumberEnum.propSwitchLegLampSetOrig_LampPreWarningTime:
                    return this.lampPreWarningTime.PropertyName;
                // High end is listed here even though Update never handles it, because the
                // constructor binds its wrapper to this configuration number.
                case ConfigurationPropertyNumberEnum.propModelControllableSettings_HighEnd:
                    return this.highEnd.PropertyName;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Error_ReferenceNotValid, propertyNumber.ToString());
            }
        }
    }
    #endregion Methods

    public void GoToLoadState(ushort? level, ushort fadeTime, ushort delay, double? chromaticityX, double? chromaticityY, byte? vibrancy, int? warmDimCurveId, ushort? cct)
    {
        // The as cast yields null when the domain object is not a ProjectDomainObjectBase, and the
        // command factory receives that value either way.
        var projectDomainObject = this.DomainObject as ProjectDomainObjectBase;
        // A null level stays null, so the command carries no level; any other level goes through
        // CalculateProcessorLevel. Fade time, delay and the colour settings pass through
        // unchanged.
        ushort? transferLevel = level == null ? null : (ushort?)Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.CalculateProcessorLevel((ushort)level);
        var dataTransferCommand = DataTransferCommand.CreateGoToLoadStateCommand(projectDomainObject, transferLevel, fadeTime, delay, chromaticityX, chromaticityY, vibrancy, warmDimCurveId, cct, DeviceCommandTargetType.Processor);
        // Executed immediately; nothing here changes lightLevel, which is updated only when the
        // server reports back through Update.
        dataTransferCommand.Execute();
    }
}
