/*
 * Model view for a single event in an HVAC daily schedule. Time and setpoints pass through to the
 * domain object, but a setpoint edit that would make an invalid heat/cool pair first moves the
 * other setpoint by the fixture's heat-cool delta. The enabled flag is coordinated with sibling
 * events: when the domain rejects disabling the last enabled event, the event is marked, and a
 * later disable elsewhere tries to restore the marked events. The fixture used for these checks is
 * the first fixture of the zone's first associated zonable, reached through the parent schedule.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Diagnostics.CodeAnalysis;
namespace Belridor.Gulliver.ModelViews
{
	public class HvacScheduleEventModelView : DomainObjectModelViewBase, IParentModelViewType<HvacDailyScheduleModelView, HvacDailySchedule>
	{
     
		#region Public properties

        internal HvacScheduleEvent HvacScheduleEvent
        { 
            get 
            {     
                return (HvacScheduleEvent)DomainObject; 
            }
        }

        public byte EventTimeHours
        {
            get
            {
                return HvacScheduleEvent.EventTimeHours;
            }

            set
            {
                HvacScheduleEvent.EventTimeHours = value;
            }
        }

        public byte EventTimeMinutes
        {
            get
            {
                return HvacScheduleEvent.EventTimeMinutes;
            }

            set
            {
                HvacScheduleEvent.EventTimeMinutes = value;
            }
        }

        public double HeatSetPoint
        {
            get
            {
                return HvacScheduleEvent.HeatSetPoint;
            }

            set
            {
                //Assign default values to both heat and cool to avoid setppoint error
                if (CorrespondingFixtureModelView != null)
                {
                    if (false == CorrespondingFixtureModelView.AreValidHeatCoolSetPoints(value, this.CoolSetPoint, false))
                    {
                        double otherValue = value + CorrespondingFixtureModelView.SetPointHeatCoolDelta;
                        // In Fahrenheit, the heat value is converted to absolute Celsius and the
                        // delta goes through GetRelativeCelsius. The two are added and the sum is
                        // converted back to Fahrenheit.
                        if (CorrespondingFixtureModelView.TemperatureUnits == TemperatureUnitType.Fahrenheit)
                        {
                            double absoluteCelsius = TemperatureConverter.GetAbsoluteCelsius(value);
                            byte relativeCelsiusConversion = (byte)TemperatureConverter.GetRelativeCelsius(CorrespondingFixtureModelView.SetPointHeatCoolDelta);
                            otherValue = TemperatureConverter.GetAbsoluteFahrenheit(absoluteCelsius + relativeCelsiusConversion);
                        }

                        //set the value to the value rounded up.
                        otherValue = Math.Ceiling(otherValue);
                        //check if the resulting value is valid, then do assignment

                        if (CorrespondingFixtureModelView.AreValidHeatCoolSetPoints(value, otherValue, false))
                        {
                            HvacScheduleEvent.CoolSetPoint = otherValue;
                        }
                    }
                }
                HvacScheduleEvent.HeatSetPoint = value;
            }
        }

        public double CoolSetPoint
        {
            get
            {
                return HvacScheduleEvent.CoolSetPoint;
            }

            set
            {
                //Assign default values to both heat and cool to avoid setppoint error
                if (CorrespondingFixtureModelView != null)
                {
                    if (false == CorrespondingFixtureModelView.AreValidHeatCoolSetPoints(this.HeatSetPoint, value, false))
                    {
                        double otherValue = value - CorrespondingFixtureModelView.SetPointHeatCoolDelta;
                        if (CorrespondingFixtureModelView.TemperatureUnits == TemperatureUnitType.Fahrenheit)
                        {
                            double absoluteCelsius = TemperatureConverter.GetAbsoluteCelsius(value);
                            byte relativeCelsiusConversion = (byte)TemperatureConverter.GetRelativeCelsius(CorrespondingFixtureModelView.SetPointHeatCoolDelta);
                            otherValue = TemperatureConverter.GetAbsoluteFahrenheit(absoluteCelsius - relativeCelsiusConversion);
                        }

                        //set teh value to the floor value as decimals removed
                        otherValue = Math.Floor(otherValue);
                        //check if the resulting value is valid, then do assignment
                        if (CorrespondingFixtureModelView.AreValidHeatCoolSetPoints(otherValue, value, false))
                        {
                            HvacScheduleEvent.HeatSetPoint = otherValue;
                        }
                    }
                }
                HvacScheduleEvent.CoolSetPoint = value;
            }
        }

        public bool EventEnabled
        {
            get
            {
                return HvacScheduleEvent.EventEnabled;
            }

            set
            {
                // Only a PreValidationException with NoEnabledEventsInHVACSchedule is rethrown,
                // after this event is marked. Other PreValidationExceptions are swallowed and the
                // loop below still runs.
                try
                {
                    HvacScheduleEvent.EventEnabled = value;
                }
                catch (PreValidationException preValidationException)
                {
                    if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.NoEnabledEventsInHVACSchedule)
                    {
                        this.HasPreValidationException = true;
                        throw;
                    }
                }
                HvacDailyScheduleModelView hvacDailyScheduleModelView = this.ParentModelView as HvacDailyScheduleModelView;
                // If this event is now disabled, other marked events that are still disabled are
                // re-enabled directly on the domain object. If that is rejected, their
                // EventEnabled is announced again so bindings re-read it. The mark on every event,
                // this one included, is cleared.
                foreach (HvacScheduleEventModelView item in hvacDailyScheduleModelView.HvacScheduleEventModelViewCollection)
                {
                    if (!this.EventEnabled && item != this && item.HasPreValidationException && item.EventEnabled == false)
                    {
                        try
                        {
                            item.HvacScheduleEvent.EventEnabled = true;
                        }
                        catch (PreValidationException)
                        {
                            item.OnPropertyChanged("EventEnabled");
                        }
                    }   
                    item.HasPreValidationException = false;
                }
            }
        }
      
        /// <summary>
        /// Set when the domain refused to change this event's enabled state; cleared by the next
        /// EventEnabled change on any sibling that is not rejected with
        /// NoEnabledEventsInHVACSchedule.
        /// </summary>
        public bool HasPreValidationException { get; set; }

        /// <summary>
        /// Recomputed on every read. Returns null when the zone has no associated zonables, and
        /// otherwise the first fixture of the first zonable.
        /// </summary>
        public FixtureModelView CorrespondingFixtureModelView
        {
            get
            {
                HVACZoneModelView hvacZoneModelView = (this.ParentModelView as HvacDailyScheduleModelView).ParentModelView as HVACZoneModelView;
                if (hvacZoneModelView.AssociatedZonableModelViewCollection.Any())
                {
                    return hvacZoneModelView.AssociatedZonableModelViewCollection[0].GetAssociatedFixtures().FirstOrDefault();
                }
                return null;
            }
        }

		#endregion Public properties
	    
		public void AdjustSetPoints()
		{
			this.HvacScheduleEvent.AdjustSetPoints();
		}
	}
}
