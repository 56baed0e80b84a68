/*
 * Tracks a timeclock's enable state and sends commands to change it. The state lives in a single
 * monitorable wrapper, and only Update changes it, from runtime monitor values sent by the server.
 * Each public method picks a TimeclockEnableStateEnum value and executes a set-enable-state
 * command on the TimeClock domain object. The local state therefore shows a change only after the
 * server reports it back.
 */
using System;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

/// <summary>
/// Runtime class for timeclock.
/// </summary>
public class TimeClockRuntimeDomainObject : RuntimeDomainObjectBase
{
    #region Member Variables

    /// <summary>
    /// The timeclock's enable state.
    /// </summary>
    private MonitorableRuntimeProperty<TimeclockEnableStateEnum> timeClockEnableState;

    /// <summary>
    /// Field initializers run before the constructor body, so the constructor can already use this
    /// to build its assert message.
    /// </summary>
    private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

    #endregion Member Variables

    #region Constructors
    /// <summary>
    /// This is the constructor for the timeclock Runtime object.
    /// </summary>
    /// <param name="domainObject">Domain Object for the Timeclock.</param>

    internal TimeClockRuntimeDomainObject(TimeClock domainObject)
        : base(domainObject)
    {
        System.Diagnostics.Trace.Assert(domainObject != null, this.stringManager.GetString(I18NStringKey.CommonDomainObject_Assert_Description, "Timeclock"));
        this.timeClockEnableState = new MonitorableRuntimeProperty<TimeclockEnableStateEnum>("TimeclockEnableState", RuntimePropertyNumberEnum.TimeclockEnableState, this);
    }

    #endregion Constructors

    #region Accessors

    /// <summary>
    /// Gets and Sets the Enable state of the timeclock
    /// </summary>
    [MonitorableRuntimePropertyAttribute("TimeclockEnableState", true, true, RuntimePropertyNumberEnum.TimeclockEnableState)]
    public TimeclockEnableStateEnum TimeclockEnableState
    {
        // Read-only with no setter, so any change of state goes through the command methods below.
        get { return this.timeClockEnableState.PropertyValue; }
    }
     
    #endregion Accessors
     
    #region Methods
    /// <summary>
    /// This method updates the value given by monitor.
    /// </summary>
    /// <param name="value">Value from monitor.</param>
    public override void Update(MonitorValue value)
    {
        // Configuration monitor values are ignored without error, while an unknown runtime number
        // throws.
        if (value.MonitorIdentifier.IsRuntimeProperty)
        {
            switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
            {
                case RuntimePropertyNumberEnum.TimeclockEnableState:
                    this.timeClockEnableState.UpdateValueByServer((TimeclockEnableStateEnum)value.ParameterValue);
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
        // Only TimeclockEnableState maps to a name; every other runtime number and every
        // configuration number throws InvalidOperationException.
        if (isRuntimeProperty)
        {
            switch ((RuntimePropertyNumberEnum)propertyNumber)
            {
                case RuntimePropertyNumberEnum.TimeclockEnableState:
                    return this.timeClockEnableState.PropertyName;
                default:
                    throw new InvalidOperationException();
            }
        }
        else
        {
            throw new InvalidOperationException();
        }
    }
    /// <summary>
    /// The enable method will enable the timeclock, running catch-up events when requested.
    /// </summary>
    public void Enable(bool catchup)
    {
        TimeclockEnableStateEnum timeClockEnableState;
        // true maps to EnableRunCatchup and false to plain Enabled.
        if (catchup)
        {
            timeClockEnableState = TimeclockEnableStateEnum.EnableRunCatchup;
        }
        else
        {
            timeClockEnableState = TimeclockEnableStateEnum.Enabled;
        }

        // The command is built and executed at once; timeClockEnableState keeps its old value
        // until Update receives the new state.
        IDataTransferCommand dataTransferCommand = DataTransferCommand.CreateTimeclockSetEnableStateCommand((TimeClock)this.DomainObject, timeClockEnableState);
        dataTransferCommand.Execute();
    }

    /// <summary>
    /// The disableUntilEndOfDay method will disable the timeclock until default end of day time is met.
    /// </summary>
    public void DisableUntilEndOfDay(bool catchup)
    {
        TimeclockEnableStateEnum timeClockEnableStateEnum;
        // true selects DisableUntilEndofDayWithCatchup and false selects DisableUntilEndofDay.
        if (catchup)
        {
            timeClockEnableStateEnum = TimeclockEnableStateEnum.DisableUntilEndofDayWithCatchup;
        }
        else
        {
            timeClockEnableStateEnum = TimeclockEnableStateEnum.DisableUntilEndofDay;
        }
        IDataTransferCommand dataTransferCommand = DataTransferCommand.CreateTimeclockSetEnableStateCommand((TimeClock)this.DomainObject, timeClockEnableStateEnum);
        dataTransferCommand.Execute();
    }

    /// <summary>
    /// The disableIndefinitely method will disable the timeclock indefinitely or until enable message comes from Enable method.
    /// </summary>
    public void DisableIndefinitely()
    {
        // Sends Disabled with no catch-up choice; the state lasts until another one is sent, for
        // example through Enable.
        IDataTransferCommand dataTransferCommand = DataTransferCommand.CreateTimeclockSetEnableStateCommand((TimeClock)this.DomainObject, TimeclockEnableStateEnum.Disabled);
        dataTransferCommand.Execute();
    }

    /// <summary>
    /// The enableAndRunLastEvent method will enables the timeclock and runs any events that occured while the timeclock was disabled.
    /// </summary>
    public void EnableAndRunLastEvent()
    {
        // Sends EnableAndRunLastEvent, which is a separate state from the EnableRunCatchup that
        // Enable(true) sends.
        IDataTransferCommand dataTransferCommand = DataTransferCommand.CreateTimeclockSetEnableStateCommand((TimeClock)this.DomainObject, TimeclockEnableStateEnum.EnableAndRunLastEvent);
        dataTransferCommand.Execute();
    }
    #endregion Methods
}
