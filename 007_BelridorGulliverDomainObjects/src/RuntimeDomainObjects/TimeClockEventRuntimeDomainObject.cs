/*
 * Holds a timeclock event's enable state and its time as controllable, monitorable wrappers. The
 * constructor seeds the time from the TimeClockEvent domain object's TimeOfDay. Later changes come
 * either from callers through the setters or from the server through Update. GetPropertyName maps
 * the two runtime numbers back to wrapper names.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

/// <summary>
/// Runtime class for timeclockevent.
/// </summary>
public class TimeClockEventRuntimeDomainObject : RuntimeDomainObjectBase
{
    /// <summary>
    /// The timeclockevent's enable state.
    /// </summary>
    private ControllableMonitorableRuntimeProperty<TimeclockEventEnableStateEnum> enableState;

    /// <summary>
    /// Time of the clockEvent.
    /// </summary>
    private ControllableMonitorableRuntimeProperty<ushort> timeClockEventTime;

    /// <summary>
    /// Field initializers run before the constructor body, which needs this for its assert message.
    /// </summary>
    private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

    #region Constructors

    /// <summary>
    /// This is the constructor for the timeclockevent Runtime object.
    /// </summary>
    /// <param name="domainObject">Domain Object for the ClockEvent.</param>
    internal TimeClockEventRuntimeDomainObject(TimeClockEvent domainObject)
        : base(domainObject)
    {
        System.Diagnostics.Trace.Assert(domainObject != null, this.stringManager.GetString(I18NStringKey.CommonDomainObject_Assert_Description, "TimeClockEvent"));
        this.enableState = new ControllableMonitorableRuntimeProperty<TimeclockEventEnableStateEnum>("TimeclockEventEnableState", RuntimePropertyNumberEnum.TimeclockEventEnableState, this);
        // Only enable state changes are flagged for sending to all systems; the time wrapper keeps
        // the default.
        this.enableState.SendToAllSystems = true;
        this.timeClockEventTime = new ControllableMonitorableRuntimeProperty<ushort>("TimeClockEventTime", RuntimePropertyNumberEnum.TimeClockEventTime, this);
        // Links the wrapper to the domain object's TimeOfDay property, because the wrapper's own
        // name, TimeClockEventTime, differs from the name used there.
        this.timeClockEventTime.PropertyNameInDO = "TimeOfDay";
        // Seeds the time through the server update path, so the wrapper holds the configured time
        // before any monitor value arrives.
        this.timeClockEventTime.UpdateValueByServer((ushort)domainObject.TimeOfDay);
    }

    #endregion Constructors

    #region Accessors

    /// <summary>
    /// Gets and Sets the Enable state of the timeclockevent
    /// </summary>
    [MonitorableRuntimePropertyAttribute("TimeClockEventEnableState", true, RuntimePropertyNumberEnum.TimeclockEventEnableState)]
    public TimeclockEventEnableStateEnum? EnableState
    {
        // The wrapper holds a non-nullable enum, which is lifted to a nullable value here.
        get { return this.enableState.PropertyValue; }

        set
        {
            // A null assignment is ignored and the current state kept.
            if (value.HasValue)
            {
                this.enableState.PropertyValue = value.Value;
            }
        }
    }

    /// <summary>
    /// Gets or sets the time of the time clock Event.
    /// </summary>
    [MonitorableRuntimePropertyAttribute("TimeClockEventTime", true, true, RuntimePropertyNumberEnum.TimeClockEventTime)]
    public ushort TimeClockEventTime
    {
        get
        {
            return this.timeClockEventTime.PropertyValue;
        }

        set
        {
            this.timeClockEventTime.PropertyValue = value;
        }
    }
    #endregion Accessors

    #region Methods

    /// <summary>
    /// This method updates the value given by monitor.
    /// </summary>
    /// <param name="value">Value from monitor.</param>
    public override void Update(MonitorValue value)
    {
        // Configuration monitor values are ignored without error; only runtime numbers are
        // dispatched.
        if (value.MonitorIdentifier.IsRuntimeProperty)
        {
            switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
            {
                case RuntimePropertyNumberEnum.TimeclockEventEnableState:
                    this.enableState.UpdateValueByServer((TimeclockEventEnableStateEnum)value.ParameterValue);
                    break;
                case RuntimePropertyNumberEnum.TimeClockEventTime:
                    // Convert.ToUInt16 returns 0 for a null value and throws OverflowException
                    // outside 0 to 65535, for example on 70000. The extra true argument is passed
                    // only for the time, not for the enable state.
                    this.timeClockEventTime.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue), true);
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }
    }

    /// <summary>
    /// Provides the name of the managed property for the property code identifier specified.
    /// </summary>
    /// <param name="propertyNumber">CRF or configuration property that is being updated.</param>
    /// <param name="isRuntimeProperty">Is the property being updated a runtime property.</param>
    /// <returns>The neme of the physically managed property.</returns>
    protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
    {
        // Runtime numbers other than the two handled here throw InvalidOperationException.
        if (isRuntimeProperty)
        {
            switch ((RuntimePropertyNumberEnum)propertyNumber)
            {
                case RuntimePropertyNumberEnum.TimeclockEventEnableState:
                    return this.enableState.PropertyName;
                case RuntimePropertyNumberEnum.TimeClockEventTime:
                    return this.timeClockEventTime.PropertyName;
                default:
                    throw new InvalidOperationException();
            }
        }

        // Configuration numbers fall through to an empty string rather than throwing, unlike the
        // runtime branch.
        return "";
    }
    #endregion Methods
}
