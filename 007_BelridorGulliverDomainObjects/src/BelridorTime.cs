/*
 * Defines the seven kinds of schedule time as a type-safe enumeration: one fixed time and before,
 * at or after sunrise or sunset, each with a byte Id, a time standard and an astronomic event
 * type. GetBelridorTime maps an event type and a signed offset to one of these values, while FromId
 * and the list methods expose the values or product-specific subsets. GetTimeString formats a
 * fixed value as a clock time and an astronomic value as an hours-and-minutes phrase followed by
 * its Label.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

using Utilities = Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// Class BelridorTime that holds types of Time that can be set in a schedule.
	/// </summary>
	public class BelridorTime : TypeSafeEnum
	{
		/// <summary>
		/// Static Member that holds a fixed time.
		/// </summary>
		[I18NName(nameof(I18NStringKey.Schedule_FixedTime))]
		public static readonly BelridorTime FixedTime = new BelridorTime(0, TimeStandard.FixedTime, Utilities.AstronomicEventType.None);
		/// <summary>
		/// Static Member that holds Time for before Sunrise event.
		/// </summary>
		[I18NName(nameof(I18NStringKey.Schedule_BeforeSunrise))]
		public static readonly BelridorTime BeforeSunrise = new BelridorTime(1, TimeStandard.Astronomic, Utilities.AstronomicEventType.Sunrise);
		/// <summary>
		/// Static Member that holds Time for Sunrise event.
		/// </summary>
		[I18NName(nameof(I18NStringKey.Schedule_AtTimeOfSunrise))]
		public static readonly BelridorTime AtSunrise = new BelridorTime(2, TimeStandard.Astronomic, Utilities.AstronomicEventType.Sunrise);
		/// <summary>
		/// Static Member that holds Time for after Sunrise event.
		/// </summary>
		[I18NName(nameof(I18NStringKey.Schedule_AfterSunrise))]
		public static readonly BelridorTime AfterSunrise = new BelridorTime(3, TimeStandard.Astronomic, Utilities.AstronomicEventType.Sunrise);
		/// <summary>
		/// Static Member that holds Time for before Sunset event.
		/// </summary>
		[I18NName(nameof(I18NStringKey.Schedule_BeforeSunset))]
		public static readonly BelridorTime BeforeSunset = new BelridorTime(4, TimeStandard.Astronomic, Utilities.AstronomicEventType.Sunset);
		/// <summary>
		/// Static Member that holds Time for Sunset event.
		/// </summary>
		[I18NName(nameof(I18NStringKey.Schedule_AtTimeOfSunset))]
		public static readonly BelridorTime AtSunset = new BelridorTime(5, TimeStandard.Astronomic, Utilities.AstronomicEventType.Sunset);
		/// <summary>
		/// Static Member that holds Time for after Sunset event.
		/// </summary>
		[I18NName(nameof(I18NStringKey.Schedule_AfterSunset))]
		public static readonly BelridorTime AfterSunset = new BelridorTime(6, TimeStandard.Astronomic, Utilities.AstronomicEventType.Sunset);

		// Written here from TimeCalculator, which switches on Id: the ids of the sun-relative
		// times above ("Suntime" is sunset).
		public const byte Id_SunriseMinus = 1;
		public const byte Id_Sunrise = 2;
		public const byte Id_SunrisePlus = 3;
		public const byte Id_SuntimeMinus = 4;
		public const byte Id_Suntime = 5;
		public const byte Id_SuntimePlus = 6;

		/// <summary>
		/// Gets the identity of the Time.
		/// </summary>
		/// <value>The id.</value>
		public byte Id { get; private set; }
		/// <summary>
		/// Gets the serial order.
		/// </summary>
		/// <value>The order.</value>
		public int Order {
			// The ordinal is supplied by the TypeSafeEnum base.
			get { return ordinal; }
		}
		/// <summary>
		/// Gets the type of the Time.
		/// </summary>
		/// <value>The time standard.</value>
		public TimeStandard TimeStandard { get; private set; }
		/// <summary>
		/// Gets the Astronomic event type.
		/// </summary>
		/// <value>The astronomic event type.</value>
		public Utilities.AstronomicEventType AstronomicEventType { get; private set; }
		/// <summary>
		/// Constructor.
		/// </summary>
		private BelridorTime(byte id, TimeStandard timeStandard, 
			Utilities.AstronomicEventType astronomicTimeType)
		{
			this.Id = id;
			this.TimeStandard = timeStandard;
			this.AstronomicEventType = astronomicTimeType;
		}

		/// <summary>
		/// Gets the time string.
		/// </summary>
		/// <param name="hours">The hours.</param>
		/// <param name="minutes">The minutes.</param>
		/// <param name="ampm">whether AM or PM.</param>
		/// <param name="locale">The culture object for different cultures and languages.</param>
		/// <returns>returns time string either as literal or number</returns>
		public String GetTimeString(Int32 hours, Int32 minutes, String ampm, System.Globalization.CultureInfo locale = null)
		{
			String timeString;

			// If a fixed time was chosen return the time returned from the schedule
			if (this == FixedTime)
			{
				// Reference comparison is enough because only the static instances exist; the
				// constructor is private.
				timeString = GetFixedTimeString(hours, minutes, ampm);
			}
			// Otherwise return a string representing the interval of time from the event trigger
			else
			{
				// For astronomic values the ampm argument is ignored.
				timeString = GetAstronomicTimeString(hours, minutes, locale);
			}

			return timeString;
		}

		/// <summary>
		/// Gets the time string which also be used to write to reference report.
		/// </summary>
		/// <param name="offsetInMinutes">The time in minutes</param>
		/// <returns>Time string which also be used to write to reference report</returns>
		public String GetTimeString(Int32 offsetInMinutes)
		{
			// The offset is split into clock parts; for example, 810 minutes gives 13 hours and 30
			// minutes.
			int hours = offsetInMinutes / 60;
			int minutes = offsetInMinutes % 60;
			// The designator comes from the current culture, not from any locale argument; 13
			// hours is at or past 12, so PM is chosen.
			String ampm = hours >= 12 ? System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator : System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator;

			// Only hours above 12 are reduced, so 13 becomes 1 while 12 stays 12, giving "1:30 PM"
			// and "12:00 PM" for a fixed time.
			hours = hours - (hours > 12 ? 12 : 0) + (hours == 0 && this == FixedTime ? 12 : 0);

			return GetTimeString(hours, minutes, ampm);
		}

		/// <summary>
		/// Gets all the time types for this installation.
		/// </summary>
		/// <returns>A collection of time types</returns>
		public static IList<BelridorTime> GetAllValues()
		{
			return TypeSafeEnum.GetValues<BelridorTime>();
		}

		/// <summary>
		/// Gets the Hyperion time values.
		/// </summary>
		/// <returns>Returns a collection of the time values compatible with Hyperion.</returns>
		public static IList<BelridorTime> GetTimeValuesForHyperion()
		{
			// Omits BeforeSunrise and AfterSunset; the other five keep their declaration order.
			List<BelridorTime> lueList = new List<BelridorTime>();
			lueList.Add(FixedTime);
			lueList.Add(AtSunrise);
			lueList.Add(AfterSunrise);
			lueList.Add(BeforeSunset);
			lueList.Add(AtSunset);
			return lueList;
		}

		/// <summary>
		/// Gets the "time values" for emergency time clocks. This only applies to Dali emergency time clocks. 
		/// <remarks> They only support fixed times </remarks>
		/// </summary>
		/// <returns>Returns a collection of the time values compatible with an emergency time clock.</returns>
		public static IList<BelridorTime> GetTimeValuesForDaliEmergencyTimeClocks()
		{
			// A new list is returned on each call, so callers may change it freely.
			return new List<BelridorTime> {FixedTime};
		}
		
		/// <summary>
		/// Gets the time based on the Id.
		/// </summary>
		public static BelridorTime FromId(byte id)
		{
			// Linear search over all declared values; an unknown id yields null instead of an
			// exception.
			foreach (BelridorTime type in GetValues<BelridorTime>())
			{
				if (type.Id == id)
				{
					return type;
				}
			}

			return null;
		}

		/// <summary>
		/// Get the BelridorTime for the event type and offset
		/// </summary>
		/// <param name="eventType">The astro time type</param>
		/// <param name="eventOffset">The event offset</param>
		/// <returns>The time for type and offset</returns>
		public static BelridorTime GetBelridorTime(Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType eventType, int eventOffset)
		{
			// If type is fixed then return fixed
			switch (eventType)
			{
				// sunrise
				case Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType.Sunrise:
					// fixed means at sunrise, less than means before, greater than means after
					return eventOffset == 0 ? AtSunrise : eventOffset < 0 ? BeforeSunrise : AfterSunrise;

				// sunset
				case Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType.Sunset:
					// fixed means at sunset, less than means before, greater than means after
					return eventOffset == 0 ? AtSunset : eventOffset < 0 ? BeforeSunset : AfterSunset;

				// Any event type other than Sunrise or Sunset maps to FixedTime, whatever the
				// offset.
				default:
					return FixedTime;
			}
		}

		/// <summary>
		/// If this is before an event
		/// </summary>
		public bool IsBeforeEvent()
		{
			// At-event and fixed values count as neither before nor after.
			return this == BeforeSunrise || this == BeforeSunset;
		}

		/// <summary>
		/// If this is after an event
		/// </summary>
		public bool IsAfterEvent()
		{
			return this == AfterSunrise || this == AfterSunset;
		}

		#region private methods


		/// <summary>
		/// Gets the astronomic time string.
		/// </summary>
		/// <param name="hours">The hours.</param>
		/// <param name="minutes">The minutes.</param>
		/// <param name="locale">The culture object for different cultures and languages.</param>
		/// <returns>A formatted time string for an astronomic time type</returns>
		private String GetAstronomicTimeString(Int32 hours, Int32 minutes, System.Globalization.CultureInfo locale = null)
		{
			StringBuilder timeText = new StringBuilder();


			// Zero or negative parts are left out; for example, 1 hour and 30 minutes gives the
			// singular hour word, then "30" with the plural minutes word, then the Label.
			if (hours > 0)
			{
				timeText.Append(string.Format("{0} {1} ", hours, ((hours) == 1 ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CommonWord_Hour, locale) : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CommonWord_Hours, locale))));
			}

			if (minutes > 0)
			{
				timeText.Append(string.Format("{0} {1} ", minutes, ((minutes) == 1 ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CommonWord_Minute, locale) : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CommonWord_Minutes, locale))));
			}

			// The Label always ends the text, so zero hours and zero minutes yield the Label
			// alone.
			return timeText.Append(string.Format("{0}", Label)).ToString();
		}

		/// <summary>
		/// Gets the fixed time string.
		/// </summary>
		/// <param name="hours">The hours.</param>
		/// <param name="minutes">The minutes.</param>
		/// <param name="ampm">The AM/PM designator, or empty.</param>
		/// <returns>A formatted time string for a fixed time type</returns>
		private static String GetFixedTimeString(Int32 hours, Int32 minutes, String ampm)
		{
			// Without a designator the result is a plain time such as "9:05"; otherwise the
			// designator follows after a space, as in "9:05 PM".
			if (ampm == string.Empty)
			{
				// Minutes are zero-padded to two digits, but hours are not padded.
				return string.Format("{0}:{1}", hours, minutes.ToString().PadLeft(2, '0'));
			}
			return string.Format("{0}:{1} {2}", hours, minutes.ToString().PadLeft(2, '0'), ampm);
		}
		#endregion
	}

}
