/*
 * Keeps a time of day as a minute offset and exposes it as bindable hour, minute and AM/PM
 * properties. Every edit ends in TimeOffset, which passes the new offset to the owner's callback
 * and raises change notifications for the three derived properties. Hours and AMPM read each
 * other, so the 12-hour conversion always works from the current offset.
 */
using System;
using System.Windows;

using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Common;

public class FixedTime(int timeOffset, Action<int> updateFunc) : NotifiableDependencyObjectBase {
    private const int TwelveHoursInMinutes = 720;
    private const int HoursInHalfDay = 12;

    /// <summary>
    /// Set from the constructor without invoking updateFunc. Only later changes reach the owner.
    /// </summary>
    private int timeOffset = timeOffset;

    public int TimeOffset {
        get { return timeOffset; }
        set {
            // Assigning the same value does nothing, so no callback or notification fires.
            if (timeOffset != value) {
                timeOffset = value;
                updateFunc.Invoke(value);
                OnPropertyChanged(nameof(Hours));
                OnPropertyChanged(nameof(Minutes));
                OnPropertyChanged(nameof(AMPM));
            }
        }
    }

    public int Hours {
        get {
            int hours = TimeOffset / 60;

            if(UtilityFunctions.ShowAMPMDesignator) {
                // For example, offset 30 gives hour 0 with AM and shows 12. Offset 810 gives hour
                // 13 with PM and shows 1.
                if(AMPM.Equals(UtilityFunctions.AMDesignator) && hours == 0) {
                    hours = HoursInHalfDay;
                }
                if(AMPM.Equals(UtilityFunctions.PMDesignator) && hours > HoursInHalfDay) {
                    hours -= HoursInHalfDay;
                }
            }
            return hours;
        }
        set {
            int newValue = value;
            // A value of 24 skips the conversion in SetHours and keeps only the minutes, which
            // gives hour 0.
            if(newValue >= 0 && newValue <= 24) {
                SetHours(newValue);
            }
        }
    }

    private void SetHours(int hours) {
        int minutes = Minutes;  // Minutes always need to be preserved in either format
        int newTimerOffset = minutes;

        if(hours < 24) {
            if(UtilityFunctions.ShowAMPMDesignator) {
                // With PM and offset 810, entering 3 becomes 15, so the offset becomes 930. With
                // AM, entering 12 becomes 0.
                if(AMPM.Equals(UtilityFunctions.PMDesignator) && hours < HoursInHalfDay && hours != 0) {
                    hours += HoursInHalfDay;
                }
                else if(AMPM.Equals(UtilityFunctions.AMDesignator) && hours == HoursInHalfDay) {
                    hours = 0;
                }
                // Assigning AMPM can shift the offset by 720 minutes and invoke updateFunc before
                // the offset below replaces it.
                if(hours >= HoursInHalfDay) {
                    AMPM = UtilityFunctions.PMDesignator;
                }
                else {
                    AMPM = UtilityFunctions.AMDesignator;
                }
            }
            newTimerOffset = hours * 60 + minutes;
        }

        UpdateAndSetLocalTimeProperties(newTimerOffset);
    }

    public int Minutes {
        get { return TimeOffset % 60; }
        set {
            if(value >= 0 && value < 60) {
                int minutes = value;
                int oldMinutes = Minutes;
                // Swaps the minute part and keeps the hour. For example, offset 630 with the value
                // 15 gives 630 + 15 - 30 = 615.
                UpdateAndSetLocalTimeProperties((Math.Abs(TimeOffset) + minutes) - oldMinutes);
            }
        }
    }

    public string AMPM {
        get { return TimeOffset / 60 < HoursInHalfDay ? UtilityFunctions.AMDesignator : UtilityFunctions.PMDesignator; }
        set {
            // Setting AM/PM to AM/PM is always okay, but the value must be AMDesignator or PMDesignator.
            if(!value.Equals(AMPM)) {
                if(value.Equals(UtilityFunctions.PMDesignator)) {
                    UpdateAndSetLocalTimeProperties(TimeOffset + TwelveHoursInMinutes);
                }
                else if(value.Equals(UtilityFunctions.AMDesignator)) {
                    UpdateAndSetLocalTimeProperties(TimeOffset - TwelveHoursInMinutes);
                }
                else {
                    // Any string other than the two designators throws, unless it equals the
                    // current marker.
                    throw new BelridorInvalidArgumentException(I18NStringKey.ExceptionSetInvalidValueAMPM, ExceptionSeverity.Error);
                }
            }
        }
    }

   /// <summary>
   /// Single path through which every setter writes the offset.
   /// </summary>
   private void UpdateAndSetLocalTimeProperties (int offset) 
        {
           TimeOffset = offset;
        }
}
