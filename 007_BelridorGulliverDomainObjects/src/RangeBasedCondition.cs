/*
 * Models a condition that holds when a runtime value lies between a lower bound in SecondOperand
 * and an upper bound in ThirdOperand, and prepares those bounds for the processors. For time
 * conditions each operand packs a time or event number in its upper 16 bits and a signed offset in
 * its lower 16 bits, and the start/end properties read and write those halves through shared bit
 * helpers. SetOperandValues gives the bounds defaults that depend on the zone control type or the
 * condition type, and the setpoint command rounds HVAC temperature bounds whenever a condition is
 * built by Create. On writing, the raw upper bound is stored next to a processor form: a
 * color-tuning percentage or a value from Utilities.ConvertToQ87Format.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
namespace Belridor.Gulliver.DomainObjects
{
    public class RangeBasedCondition : Condition
    {
        #region Fields

        /// <summary>
        /// Upper bound, or the packed end time and end offset for time conditions. It is assigned
        /// directly only while loading; every other change goes through SetPropertyInternal, so
        /// validation and dirty marking run.
        /// </summary>
        private uint thirdOperand;

        /// <summary>
        /// Column names for the raw upper bound and for the form that
        /// CalculateProcessorValueForThirdOperand computes.
        /// </summary>
        public const string THIRD_OPERAND = "ThirdOperand";
        public const string THIRD_OPERAND_PROCESSOR = "ThirdOperand_Processor";

        #endregion

        #region Properties

        /// <summary>
        /// True for temperature-sensor conditions and for the three HVAC fixture properties. When
        /// it is true, CalculateProcessorValueForThirdOperand sends the upper bound through the Q87
        /// conversion instead of unchanged.
        /// </summary>
        protected override bool TransferOperandPropertiesInQ87Format
        {
            get
            {
                bool shouldTransferInQ87Format = false;
                if (this.ConditionType == ConditionType.TemperatureSensors)
                {
                    shouldTransferInQ87Format = true;
                }
                else
                {
                    RuntimePropertyNumberEnum firstOperandProperty = this.FirstOperandProperty;
                    switch (firstOperandProperty)
                    {
                        case RuntimePropertyNumberEnum.HvacFixtureAirTemperature:
                        case RuntimePropertyNumberEnum.HvacFixtureEnergyMeterData:
                        case RuntimePropertyNumberEnum.HvacFixtureSetpoint:
                            shouldTransferInQ87Format = true;
                            break;
                        default:
                            break;
                    }
                }
                return shouldTransferInQ87Format;
            }
        }

        /// <summary>
        /// The getter reads the field. The setter passes THIRD_OPERAND to SetProperty, and
        /// SetPropertyInternal below handles that name.
        /// </summary>
        public uint ThirdOperand
        {
            get
            {
                return this.thirdOperand;
            }
            set
            {
                SetProperty(THIRD_OPERAND, value);
            }
        }

        /// <summary>
        /// Combines StartTime, read as an astronomic event type, with the signed StartTimeOffset.
        /// EndTimeType does the same with the halves of ThirdOperand.
        /// </summary>
        public BelridorTime StartTimeType
        {
            get
            {
                return BelridorTime.GetBelridorTime((Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType)this.StartTime, this.StartTimeOffset);
            }
        }

        public BelridorTime EndTimeType
        {
            get
            {
                return BelridorTime.GetBelridorTime((Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType)this.EndTime, this.EndTimeOffset);
            }
        }

        /// <summary>
        /// Reports the secondary clock only when the start is the secondary clock's sunrise or
        /// sunset event. Every other value, including plain clock times, reports the default
        /// standard.
        /// </summary>
        public TimeStandard StartTimeClockEventType
        {
            get
            {
                if (this.StartTime == ( uint ) Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType.SecondaryClockSunrise ||
                    this.StartTime == ( uint ) Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType.SecondaryClockSunset)
                {
                    return TimeStandard.SecondaryClock;
                }
                else
                {
                    return TimeStandard.Default;
                }
            }
        }

        public TimeStandard EndTimeClockEventType
        {
            get
            {
                if (this.EndTime == (uint)Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType.SecondaryClockSunrise ||
                    this.EndTime == (uint)Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType.SecondaryClockSunset)
                {
                    return TimeStandard.SecondaryClock;
                }
                else
                {
                    return TimeStandard.Default;
                }
            }
        }

        /// <summary>
        /// The offset shares the operand with the time: it sits in the low 16 bits, so setting it
        /// leaves StartTime in the high 16 bits untouched. Example: StartTime 5 with offset -30
        /// gives SecondOperand 0x0005FFE2.
        /// </summary>
        public int StartTimeOffset
        {
            get
            {
                return GetOffsetValueFromOperand(SecondOperand);
            }

            set
            {
                SecondOperand = CalculateValueFromOffset(SecondOperand, value);
            }
        }

        public int EndTimeOffset
        {
            get
            {
                return GetOffsetValueFromOperand(ThirdOperand);
            }

            set
            {
                ThirdOperand = CalculateValueFromOffset(ThirdOperand, value);
            }
        }

        /// <summary>
        /// The time occupies the high 16 bits, and any bits of a set value above 0xFFFF are lost.
        /// </summary>
        public uint StartTime
        {
            get
            {
                return GetTimeValueFromOperand(SecondOperand);
            }

            set
            {
                SecondOperand = CalculateOperandFromTime(SecondOperand, value);
            }
        }

        public uint EndTime
        {
            get
            {
                return GetTimeValueFromOperand(ThirdOperand);
            }

            set
            {
                ThirdOperand = CalculateOperandFromTime(ThirdOperand, value);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Registers rules for every instance. The AND rule keys on the first-operand object, and
        /// the range rule is applied to both bounds, which share one message key.
        /// </summary>
        static RangeBasedCondition()
        {
            CannotApplyAndOperatorOnSameObjectWithinSameCondition.Create(typeof(RangeBasedCondition), FIRST_OPERAND_OBJECT, (I18NStringKey)ERROR_MESSAGE_STRING_ID);
            RangeConditionPropertyValueRule.Create(typeof(RangeBasedCondition), SECOND_OPERAND, (I18NStringKey)8366);
            RangeConditionPropertyValueRule.Create(typeof(RangeBasedCondition), THIRD_OPERAND, (I18NStringKey)8366);
        }

        // Constructor used by DomainObjectFramework while fetching base list from database.
        internal RangeBasedCondition() 
            : base()
        {
            this.ObjectType = ObjectType.RangeBasedCondition;
        }

        // Constructor used by DomainObjectFramework while fetching Conditions of RangeBasedCondition list from database.
        private RangeBasedCondition( ProjectDomainObjectBase belridorParent, ConditionObjectWrapper conditionObjectWrapper )
            : base(belridorParent, conditionObjectWrapper, ObjectType.RangeBasedCondition)
        {
            // Runs the setpoint rounding as a command as soon as a condition is built from a
            // wrapper. Conditions made by Create, including clones, therefore start with rounded
            // HVAC bounds.
            AdjustSetpointsToIntegerValue();
        }
       
        #endregion

        #region Internal Methods

        internal static RangeBasedCondition Create(ProjectDomainObjectBase belridorParent, ConditionObjectWrapper conditionObjectWrapper)
        {
            return new RangeBasedCondition(belridorParent, conditionObjectWrapper);
        }

        #endregion
        #region Overridden Methods

        /// <summary>
        /// A change notification named AdjustSetpointsToIntegerValue reruns the setpoint rounding.
        /// All other names only reach the base handler.
        /// </summary>
        internal override void ConditionObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.ConditionObject_PropertyChanged(sender, e);
            if (e.PropertyName == "AdjustSetpointsToIntegerValue")
            {
                AdjustSetpointsToIntegerValueInternal();
            }
        }

        /// <summary>
        /// Assigns the field directly, so loading raises no change event and runs no validation. A
        /// null column leaves the bound at its current value, which is zero for a fresh object.
        /// </summary>
        protected override void InitializeSpecificProperties(IBelridorDataReader reader)
        {
            if (reader.GetUInt32(THIRD_OPERAND).HasValue)
            {
                this.thirdOperand = reader.GetUInt32(THIRD_OPERAND).Value;
            }
        }

        public override void WriteSpecificProperties(IWriter writer)
        {
            // Both third-operand columns are computed from the field at write time. The raw bound
            // is kept for the designer and the converted value is for the processors.
            WriteConditionSpecificProperties(writer);
            writer.Write(THIRD_OPERAND, this.thirdOperand);
            writer.Write(THIRD_OPERAND_PROCESSOR, CalculateProcessorValueForThirdOperand());
        }

        /// <summary>
        /// Writes zero to both third-operand columns for rows that have no upper bound, such as
        /// Relationship rows.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            writer.Write(THIRD_OPERAND, 0u);
            writer.Write(THIRD_OPERAND_PROCESSOR, 0u);
        }

        public override object SetPropertyInternal( string propertyName, object propertyValue )
        {
            // Validation comes first and may throw before anything changes. For THIRD_OPERAND this
            // is where the range rule runs.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldPropertyValue;
            if ( propertyName == THIRD_OPERAND )
            {
                oldPropertyValue = this.thirdOperand;
                // The boxed value must be a uint, and unboxing any other type throws. An equal
                // value raises no event and does not mark the object dirty, but the old value is
                // still returned.
                uint newPropertyValue = (uint)propertyValue;
                if ( this.thirdOperand != newPropertyValue )
                {
                    this.thirdOperand = newPropertyValue;
                    this.RaisePropertyChangeAndMarkDirty(THIRD_OPERAND);
                }
            }
            else
            {
                oldPropertyValue = base.SetPropertyInternal(propertyName, propertyValue);
            }
            return oldPropertyValue;
        }

        protected override void SetOperandValues(ConditionObjectWrapper conditionObjectWrapper)
        {
            // A zone object sets the bounds from its control type. The listed switched, continuous
            // and loop loads get 100 as the top, the two RadioRa2 types get 255, and unlisted
            // control types leave the operands unchanged.
            Zone zone = conditionObjectWrapper.ConditionObject as Zone;
            if (zone != null)
            {
                switch (zone.ControlType)
                {
                    case ControlType.Switched:
                    case ControlType.AureusContinuousLoad:
                    case ControlType.AureusRelayLoad:
                    case ControlType.ContinuousLoop:
                    case ControlType.RelayLoop:
                        {
                            this.ThirdOperand = 100;
                            break;
                        }
                    case ControlType.RadioRa2L1:
                    case ControlType.RadioRa2L2:
                        {
                            this.ThirdOperand = 255;
                            break;
                        }
                    case ControlType.HeatingVentilationAirConditioning:
                        {
                            // HVAC bounds are tenths of a degree taken from the first assigned
                            // fixture; for example, a MaxHeatSetpoint of 80 gives 800. Both
                            // assignments run with validation suspended, so neither is
                            // prevalidated.
                            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                            {
                                this.ThirdOperand = (uint)zone.GetFirstAssignedFixture().MaxHeatSetpoint * 10;
                                this.SecondOperand = (uint)zone.GetFirstAssignedFixture().MinCoolSetpoint * 10;
                            }
                            break;
                        }
                    case ControlType.AureusColorTuning:
                        {
                            // The low bound becomes MaxValueOfLowEnd and the high bound
                            // MinValueOfHighEnd. CopySingleChildPropertyInternal clamps copied
                            // values to this same pair.
                            this.ThirdOperand = zone.MinValueOfHighEnd();
                            this.SecondOperand = zone.MaxValueOfLowEnd();
                            break;
                        }
                }
            }
            else if (this.ConditionType == ConditionType.TimePeriod)
            {               
                // These three checks are independent ifs, and any other property leaves the
                // operands as they were. Week conditions span January to December, day-of-week
                // conditions Monday to Sunday, and time-clock events start with time and offset
                // both zero.
                if (this.FirstOperandProperty == RuntimePropertyNumberEnum.Week)
                {                   
                    this.ThirdOperand = ( uint ) MonthOfYear.December;                    
                    this.SecondOperand = ( uint ) MonthOfYear.January;                    
                }

                if ( this.FirstOperandProperty == RuntimePropertyNumberEnum.DayOfWeek )
                {                    
                    this.ThirdOperand = ( uint ) DayOfWeekType.Sun;                    
                    this.SecondOperand = ( uint ) DayOfWeekType.Mon;                   
                }

                if ( this.FirstOperandProperty == RuntimePropertyNumberEnum.TimeClockEvent )
                {                    
                    this.ThirdOperand = 0;                    
                    this.SecondOperand = 0;
                }                
            }
            else if (this.ConditionType == ConditionType.TemperatureSensors)
            {
                // Max value for all temperature condition
                this.ThirdOperand = 1000;

                // Min value for all temperature condition
                this.SecondOperand = 400;
            }
            else if ( this.ConditionType == ConditionType.ShadowSensors )
            {
                // Max value for all Sunload condition
                this.ThirdOperand = 10000;

                // Min value for all Sunload condition
                this.SecondOperand = 0;
            }
            else if ( this.ConditionType == ConditionType.Devices )
            {
                // Max value for EcoSystem condition
                this.ThirdOperand = ( uint ) 100;
                // Min value for EcoSystem condition
                this.SecondOperand = 0; 
            }
        }

        protected override Condition CloneConditionObject(ProjectDomainObjectBase parent, ConditionObjectWrapper newConditionObjectWrapper)
        {
            return RangeBasedCondition.Create(parent, newConditionObjectWrapper);
        }

        /// <summary>
        /// The upper bound is copied first and may fail the range rule on the target. Only a
        /// color-tuning lighting zone absorbs that failure, by clamping the source bound into the
        /// target's pair; for example, source 6500 with a target range of 3000..5000 stores 5000.
        /// Any other failure is rethrown with its stack, and the base copy then never runs.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            RangeBasedCondition rangeTarget = (RangeBasedCondition)target;

            try
            {
                rangeTarget.ThirdOperand = this.ThirdOperand;
            }
            catch (PreValidationException exception)
            {
                Zone zone = rangeTarget.ConditionObjectWrapper.ConditionType == ConditionType.LightingZone ? rangeTarget.FirstOperandObject as Zone : null;
                if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.PropertyValueOutOfRange && zone != null && zone.ControlType == ControlType.AureusColorTuning)
                {
                    uint minimum = zone.MaxValueOfLowEnd();
                    uint maximum = zone.MinValueOfHighEnd();
                    if (this.ThirdOperand < minimum)
                    {
                        rangeTarget.ThirdOperand = minimum;
                    }
                    else if (this.ThirdOperand > maximum)
                    {
                        rangeTarget.ThirdOperand = maximum;
                    }
                }
                else
                {
                    throw;
                }
            }

            base.CopySingleChildPropertyInternal(target);
        }

        /// <summary>
        /// RadioRa products register only this condition's Id with the processor map. Other
        /// products use the base compilation.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Keeps the high 16 bits and puts the offset's two's-complement low 16 bits below them.
        /// Offsets outside -32768..32767 wrap around.
        /// </summary>
        private static uint CalculateValueFromOffset( uint operand, int value )
        {
            int startOffsetOperand = ( value ) & 0xffff;
            return ( operand & 0xffff0000 ) | (uint)startOffsetOperand;
        }

        /// <summary>
        /// Casting the low 16 bits to Int16 restores the sign, so 0xFFE2 reads back as -30.
        /// </summary>
        private static int GetOffsetValueFromOperand( uint operand )
        {
            return (Int16)( operand & 0xffff );
        }

        /// <summary>
        /// Moves the low 16 bits of the value into the upper half and keeps the operand's offset
        /// half.
        /// </summary>
        private static uint CalculateOperandFromTime( uint operand, uint value )
        {
            uint startTimeOperand = ( value & 0xffff );
            startTimeOperand <<= 16;
            return ( operand & 0xffff ) | ( startTimeOperand );
        }

        private static uint GetTimeValueFromOperand( uint operand )
        {
            return ( ( operand & 0xffff0000 ) >> 16 );
        }

        /// <summary>
        /// Only the three HVAC fixture properties are rounded. Each bound is handled on its own, so
        /// one may change while the other stays as it is.
        /// </summary>
        internal void AdjustSetpointsToIntegerValueInternal()
        {
            RuntimePropertyNumberEnum firstOperandProperty = this.FirstOperandProperty;
            if (firstOperandProperty == RuntimePropertyNumberEnum.HvacFixtureSetpoint ||
                firstOperandProperty == RuntimePropertyNumberEnum.HvacFixtureEnergyMeterData ||
                firstOperandProperty == RuntimePropertyNumberEnum.HvacFixtureAirTemperature)
            {
                AdjustTargetSetPointToIntegerValue((int)SecondOperand,SECOND_OPERAND);
                AdjustTargetSetPointToIntegerValue((int)ThirdOperand, THIRD_OPERAND);
            }
        }

        internal void AdjustSetpointsToIntegerValue()
        {
            AdjustSetpointsToIntegerValueCommand setpointsToIntegerValueCommand = new AdjustSetpointsToIntegerValueCommand(this);
            ((ICommand)setpointsToIntegerValueCommand).Execute();
        }

        /// <summary>
        /// Bounds are tenths of a degree Fahrenheit. The value is converted to Celsius and rounded
        /// to the nearest half degree, and only a result ending in .5 is changed: it is raised to
        /// the next whole Celsius degree and stored back in tenths of Fahrenheit. Example: 725 is
        /// 72.5 F or 22.5 C, which becomes 23 C, 73.4 F, stored as 734. By contrast, 720 is 22.2 C,
        /// rounds to 22 and stays unchanged.
        /// </summary>
        void AdjustTargetSetPointToIntegerValue( int operandValue, string propertyName )
        {
            double adjustedFractionalSetPointinCelcius = (Math.Round(TemperatureConverter.GetAbsoluteCelsius(operandValue / 10d) * 2d)) / 2d;
            if (adjustedFractionalSetPointinCelcius % 1d != 0)
            {
                adjustedFractionalSetPointinCelcius = Math.Ceiling(adjustedFractionalSetPointinCelcius);
                int adjustedIntSetPointinfahrenheit = (int)(Math.Round(TemperatureConverter.GetAbsoluteFahrenheit(adjustedFractionalSetPointinCelcius), 1) * 10);
                if ( propertyName == SECOND_OPERAND )
                {
                    this.SecondOperand = (uint)adjustedIntSetPointinfahrenheit;
                }
                else if ( propertyName == THIRD_OPERAND )
                {
                    this.ThirdOperand = (uint)adjustedIntSetPointinfahrenheit;
                }
            }
        }

        /// <summary>
        /// A color-tuning lighting zone sends a percentage from GetColorTempPercentage, with the
        /// bound cut to 16 bits. Other lighting zones send the raw bound and never reach the Q87
        /// branch. Other Q87 conditions send the bound divided by ten; for example, 725 passes 72.5
        /// to the conversion.
        /// </summary>
        internal uint CalculateProcessorValueForThirdOperand()
        {

            uint val = this.thirdOperand;
            if (this.ConditionType == ConditionType.LightingZone)
            {
                Zone zone = this.FirstOperandObject as Zone;
                if (zone != null && zone.ControlType == ControlType.AureusColorTuning)
                {
                    val = zone.GetColorTempPercentage((ushort)this.thirdOperand);
                }
            }
            else if(this.TransferOperandPropertiesInQ87Format)
            {
                val = Utilities.ConvertToQ87Format(((double)val / 10));
            }

            return val;
            
        }

        #endregion
    }
}
