/*
 * Holds two live values for a keypad station, its status flag and its latest button event, each
 * readable and writable through the controllable property wrapper. Server pushes enter through
 * Update, which switches on the run-time property number. GetPropertyName maps the same two
 * numbers back to the names registered in the constructor.
 */
using System;
using System.Diagnostics;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public class ControlStationRuntimeDomainObject : RuntimeDomainObjectBase
    {
        #region Private Declarations
        
        private ControllableMonitorableRuntimeProperty<bool> controlStationStatus;
        private ControllableMonitorableRuntimeProperty<KeypadButtonInfo> keypadButtonInfo;
        private IBelridorI18NReaderInstance stringManager =  BelridorI18NReader.GetReader().GetInstance();
        #endregion

        #region Constructor

        public ControlStationRuntimeDomainObject(IDomainObject domainObject):base(domainObject)
        {
            // Fails fast on any domain object that is not a ControlStation, before either property
            // is created.
            Trace.Assert(domainObject is ControlStation, stringManager.GetExceptionString(I18NStringKey.InvalidDomainObjectIs, "ControlStation"));
            controlStationStatus = new ControllableMonitorableRuntimeProperty<bool>("ControlStationStatus", RuntimePropertyNumberEnum.PHANTOM_CONTROL_STATION_STATUS, this);
            keypadButtonInfo = new ControllableMonitorableRuntimeProperty<KeypadButtonInfo>("KeypadButtonInfo", RuntimePropertyNumberEnum.PHANTOM_CONTROL_STATION_BUTTON_EVENT, this);
        }
        #endregion


        #region Public Properties

        /// <summary>
        /// Both accessors delegate to the wrapper's PropertyValue, so reads use its unforced get
        /// and writes use its non-wait set.
        /// </summary>
        public bool ControlStationStatus
        {
            get { return controlStationStatus.PropertyValue; }
            set { controlStationStatus.PropertyValue = value; }
        }

        public KeypadButtonInfo KeypadButtonInfo
        {
            get { return keypadButtonInfo.PropertyValue; }
            set { keypadButtonInfo.PropertyValue = value; }
        }
        #endregion

        #region Public Methods

        public override void Update(MonitorValue value)
        {
            // Only run-time values are handled: a configuration value is ignored without error,
            // while an unknown run-time number throws.
            if (value.MonitorIdentifier.IsRuntimeProperty)
                switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                {
                    case RuntimePropertyNumberEnum.PHANTOM_CONTROL_STATION_STATUS:
                        // The casts expect a bool for the status and a KeypadButtonInfo for the
                        // button event; a value of any other type throws InvalidCastException.
                        controlStationStatus.UpdateValueByServer((bool)value.ParameterValue);
                        break; 
                    case RuntimePropertyNumberEnum.PHANTOM_CONTROL_STATION_BUTTON_EVENT:
                        keypadButtonInfo.UpdateValueByServer((KeypadButtonInfo)value.ParameterValue);
                        break; 
                    default:
                        throw new InvalidOperationException();
                }
        }

        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            if (isRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)propertyNumber)
                {
                    case RuntimePropertyNumberEnum.PHANTOM_CONTROL_STATION_STATUS: 
                        return controlStationStatus.PropertyName;
                    case RuntimePropertyNumberEnum.PHANTOM_CONTROL_STATION_BUTTON_EVENT: 
                        return keypadButtonInfo.PropertyName; 
                    default:
                        throw new InvalidOperationException();
                }
            }
            // Configuration numbers always throw, since this object registers no configuration
            // property.
            throw new InvalidOperationException();
        }
        #endregion

    }
}
