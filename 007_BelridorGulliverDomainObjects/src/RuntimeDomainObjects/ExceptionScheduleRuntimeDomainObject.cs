/*
 * Runtime counterpart of an exception schedule, holding a single controllable property of type
 * ExceptionScheduleInfo under the ExceptionSchedule configuration property number. Values can only
 * be set, monitor updates are ignored, and only that one property number resolves to a name.
 */
using System.Diagnostics;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;


namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public class ExceptionScheduleRuntimeDomainObject : RuntimeDomainObjectBase
    {
        private ControllableRuntimeProperty<ExceptionScheduleInfo> exceptionScheduleInfo;

        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        internal ExceptionScheduleRuntimeDomainObject(IDomainObject domainObject)
            : base(domainObject)
        {
            // Construction requires an ExceptionSchedule domain object.
            Trace.Assert(domainObject is ExceptionSchedule, this.stringManager.GetExceptionString(I18NStringKey.RuntimeDomainobjectFailureNotOfSpecifiedType, "ExceptionSchedule"));
            this.exceptionScheduleInfo = new ControllableRuntimeProperty<ExceptionScheduleInfo>("ExceptionSchedule", ConfigurationPropertyNumberEnum.ExceptionSchedule, this);
        }

        #region Runtime Property Get Set

        /// <summary>
        /// Write-only: the value is passed to the controllable property, and nothing in this class
        /// reads it back.
        /// </summary>
        public ExceptionScheduleInfo ExceptionScheduleInfo
        {
            set
            {
                this.exceptionScheduleInfo.PropertyValue = value;
            }
        }

        #endregion

        #region Monitor Update
        /// <summary>
        /// Every monitor value is ignored; this object keeps no monitored state of its own.
        /// </summary>
        public override void Update(MonitorValue value)
        {
        }
        #endregion

        /// <summary>
        /// Every runtime property number returns an empty string. Among configuration numbers only
        /// ExceptionSchedule has a name, and any other number throws.
        /// </summary>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            string propertyName = null;

            if (isRuntimeProperty)
            {
                propertyName = "";
            }
            else
            {
                if (propertyNumber == (ushort)ConfigurationPropertyNumberEnum.ExceptionSchedule)
                {
                    propertyName = this.exceptionScheduleInfo.PropertyName;
                }
                else
                {
                    throw new System.InvalidOperationException();
                }
            }

            return propertyName;
        }
    }
}
