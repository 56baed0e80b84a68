/*
 * A self-contained WPF control that edits a time choice through dependency properties. Radio
 * buttons built from ItemSource send the chosen BelridorTime through a routed command, which sets
 * SelectedTimeType and resets TimeOfDay, Offset and SelectedTimeClockEventType for that choice.
 * Under the EffectiveTime standard, Hours, Minutes and AMPM read and write a lazily built
 * FixedTime that writes back into TimeOfDay. Under other standards they split the absolute Offset
 * into hours and minutes and take the sign from whether the type is a before-event one. These CLR
 * properties raise PropertyChanged themselves, and the XAML picks an edit or read-only template
 * from DisplayMode and the standard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections;
using Belridor.Gulliver.ModelViews;

using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// View for VacationModeTimeDisplayControl
    /// </summary>
    public partial class VacationModeTimeDisplayControl : UserControl, INotifyPropertyChanged
    {
        #region Dependency Properties

        /// <summary>
        /// SelectedTimeType Dependency Property
        /// </summary>
        public static DependencyProperty SelectedTimeTypeProperty;

        /// <summary>
        /// TimeOfDay Property
        /// </summary>
        public static DependencyProperty TimeOfDayProperty;

        /// <summary>
        /// SelectedTimeClockEventType Property
        /// </summary>
        public static DependencyProperty SelectedTimeClockEventTypeProperty;

        /// <summary>
        /// OffsetProperty Property
        /// </summary>
        public static DependencyProperty OffsetProperty;

        /// <summary>
        /// ItemSourceProperty Property
        /// </summary>
        public static DependencyProperty ItemSourceProperty;

        /// <summary>
        /// Changed event of Time style command.
        /// </summary>
        public static RoutedCommand changedTimeTypeCommand = null;

        /// <summary>
        /// The display mode property
        /// </summary>
        public static DependencyProperty DisplayModeProperty;

        /// <summary>
        /// The control title property
        /// </summary>
        public static DependencyProperty ControlTitleProperty;
        #endregion
        /// <summary>
        /// Created lazily by the FixedTime property, and only while the standard is EffectiveTime.
        /// It is cleared when code sets SelectedTimeClockEventType to EffectiveTime, so the next
        /// read rebuilds it from the current TimeOfDay.
        /// </summary>
        private FixedTime fixedTime;

        /// <summary>
        /// Initializes static members of the <see cref="VacationModeTimeDisplayControl"/> class.
        /// </summary>
        static VacationModeTimeDisplayControl()
        {
            // Register SelectedTimeType Dependency.
            VacationModeTimeDisplayControl.SelectedTimeTypeProperty = DependencyProperty.Register(
                "SelectedTimeType", 
                typeof(BelridorTime), 
                typeof(VacationModeTimeDisplayControl), 
                null);

            // Register SelectedTimeClockEventType
            VacationModeTimeDisplayControl.SelectedTimeClockEventTypeProperty =
                DependencyProperty.Register(
                "SelectedTimeClockEventType",
                typeof(TimeStandard),
                typeof(VacationModeTimeDisplayControl),
                new PropertyMetadata(TimeStandard.FixedTime));

            // Register TimeOfDay Property
            VacationModeTimeDisplayControl.TimeOfDayProperty = DependencyProperty.Register(
                "TimeOfDay", 
                typeof(uint), 
                typeof(VacationModeTimeDisplayControl), 
                null);

            // Register Offset Property
            VacationModeTimeDisplayControl.OffsetProperty = DependencyProperty.Register(
                "Offset", 
                typeof(int), 
                typeof(VacationModeTimeDisplayControl), 
                new PropertyMetadata(0));

            // Register ItemSourceProperty Dependency.
            VacationModeTimeDisplayControl.ItemSourceProperty = DependencyProperty.Register(
                "ItemSource", 
                typeof(ICollection), 
                typeof(VacationModeTimeDisplayControl), 
                null);

            // Defaults to read-only, which the XAML turns into the read-only text templates.
            VacationModeTimeDisplayControl.DisplayModeProperty =
                DependencyProperty.Register("DisplayMode", typeof(ModelViewModes), typeof(VacationModeTimeDisplayControl), new PropertyMetadata(ModelViewModes.ReadOnly));

            // Default null leaves the bold title line empty.
            VacationModeTimeDisplayControl.ControlTitleProperty =
                DependencyProperty.Register("ControlTitle", typeof(string), typeof(VacationModeTimeDisplayControl), new PropertyMetadata(null));
        }

        /// <summary>
        /// Initializes a new instance of the VacationModeTimeDisplayControl.
        /// </summary>
        public VacationModeTimeDisplayControl()
        {
            InitializeComponent();
            // Each instance binds the shared static command to its own handler. The radio buttons
            // inside this control raise the command with their item as parameter, and as it
            // bubbles up it reaches this instance's binding first.
            CommandBinding cb = new CommandBinding(this.ChangedTimeTypeCommand);
            cb.Executed += new ExecutedRoutedEventHandler(this.cb_Executed);
            this.CommandBindings.Add(cb);
        }
        #region Public Properties

        /// <summary>
        /// Gets or sets the time type for offset
        /// </summary>
        public BelridorTime SelectedTimeType
        {
            // Defaults to null, so TimeClockEventTimeString and the offset branches of Hours and
            // Minutes need a type to be selected first.
            get { return (BelridorTime)GetValue(SelectedTimeTypeProperty); }
            set { SetValue(SelectedTimeTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the time of day
        /// </summary>
        public uint TimeOfDay
        {
            get { return (uint)GetValue(TimeOfDayProperty); }
            set 
            { 
                // Bindings write the dependency property directly and skip this setter, so the
                // notification below fires only when code sets TimeOfDay, such as the FixedTime
                // callback and the type switch.
                SetValue(TimeOfDayProperty, value);
                this.OnPropertyChanged("TimeOfDay");
            }
        }

        /// <summary>
        /// Gets or sets the selected time clock event type.
        /// </summary>
        /// <value>
        /// The selected time clock event type.
        /// </value>
        public TimeStandard SelectedTimeClockEventType
        {
            // The XAML's DataTrigger compares this value to EffectiveTime to choose the fixed-time
            // templates over the offset ones.
            get { return (TimeStandard)GetValue(SelectedTimeClockEventTypeProperty); }
            set
            {
                // Clearing the cached FixedTime makes the next read rebuild it from TimeOfDay.
                // This runs only when code sets the property, not when a binding does.
                if (value == TimeStandard.FixedTime)
                {
                    this.fixedTime = null;
                }

                SetValue(SelectedTimeClockEventTypeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the time Offset
        /// </summary>
        public int Offset
        {
            get { return (int)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        /// <summary>
        /// Gets or sets the item source
        /// </summary>
        /// <value>
        /// The item source
        /// </value>
        public ICollection ItemSource
        {
            // Each item becomes a radio button whose content and command parameter are the item
            // itself.
            get { return (ICollection)GetValue(ItemSourceProperty); }
            set { SetValue(ItemSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the display mode.
        /// </summary>
        /// <value>
        /// The display mode.
        /// </value>
        public ModelViewModes DisplayMode
        {
            // ReadOnly swaps the edit boxes for a single text built from TimeClockEventTimeString.
            get { return (ModelViewModes)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the control title.
        /// </summary>
        /// <value>
        /// The control title.
        /// </value>
        public string ControlTitle
        {
            get { return (string)GetValue(ControlTitleProperty); }
            set { SetValue(ControlTitleProperty, value); }
        }

        /// <summary>
        /// Gets the time clock event time string.
        /// </summary>
        /// <value>
        /// The time clock event time string.
        /// </value>
        public string TimeClockEventTimeString
        {
            get
            {
                // Formats the current Hours, Minutes and AMPM through the selected type for the
                // read-only templates.
                return TimeSettingCommonFunctions.GetTimeSummaryText(this.SelectedTimeType, this.Hours, this.Minutes, this.AMPM);
            }
        }

        /// <summary>
        /// Gets or sets the hours.
        /// </summary>
        /// <value>
        /// The hours.
        /// </value>
        public int Hours
        {
            get
            {
                int hour = 0;

                // EffectiveTime reads the hour from FixedTime; other standards show the absolute
                // offset, so -135 gives 2.
                if (this.SelectedTimeClockEventType == TimeStandard.FixedTime)
                {
                    hour = this.FixedTime.Hours;
                }
                else
                {
                    hour = Math.Abs(this.Offset) / 60;
                }

                return hour;
            }
            set
            {
                // Fixed hours go to FixedTime with no range check here, and AMPM is re-raised
                // because it is read from the same FixedTime.
                if (this.SelectedTimeClockEventType == TimeStandard.FixedTime)
                {
                    this.FixedTime.Hours = value;
                    this.OnPropertyChanged("AMPM");
                }
                else if (value >= 0 && value <= 12)
                {
                    // Offset hours from 0 to 12 keep the current minutes and take their sign from
                    // the type. A before-event type with 15 minutes and 2 hours entered gives -15
                    // - 120 = -135.
                    if (this.SelectedTimeType.IsBeforeEvent())
                    { 
                        this.Offset = -this.Minutes - (value * 60);
                    }
                    else
                    {
                        this.Offset = this.Minutes + (value * 60);
                    }
                }

                // Raised even when the value was rejected, so the box re-reads and shows the
                // unchanged hours.
                this.OnPropertyChanged("Hours");
                this.OnPropertyChanged("TimeClockEventTimeString");
            }
        }

        /// <summary>
        /// Gets or sets the minutes.
        /// </summary>
        /// <value>
        /// The minutes.
        /// </value>
        public int Minutes
        {
            get
            {
                int mins = 0;

                if (this.SelectedTimeClockEventType == TimeStandard.FixedTime)
                {
                    mins = this.FixedTime.Minutes;
                }
                else
                {
                    // Minutes ignore the sign, so -135 gives 15.
                    mins = Math.Abs(this.Offset);
                    mins %= 60;
                }

                return mins;
            }
            set
            {
                // Values outside 0 to 59 change nothing, but the notifications below still refresh
                // the box.
                if (value >= 0 && value < 60)
                {
                    int newTime = value;
                    int currentTime = this.Minutes;

                    if (this.SelectedTimeClockEventType == TimeStandard.FixedTime)
                    {
                        this.FixedTime.Minutes = newTime;
                    }
                    else
                    {
                        // Rebuilds the offset from the current hours and the new minutes, signed
                        // by the type. A before-event type at 2 hours with 45 entered gives -120 -
                        // 45 = -165.
                        if (this.SelectedTimeType.IsBeforeEvent())
                        {
                            this.Offset = (-1 * this.Hours * 60) - newTime;
                        }
                        else
                        {
                            this.Offset = (this.Hours * 60) + newTime;
                        }
                    }
                }

                this.OnPropertyChanged("Minutes");
                this.OnPropertyChanged("TimeClockEventTimeString");
            }
        }

        /// <summary>
        /// Gets or sets the AMPM.
        /// </summary>
        /// <value>
        /// The AMPM.
        /// </value>
        public string AMPM
        {
            get
            {
                // Returns null when the designator is turned off or when no FixedTime exists.
                if (!UtilityFunctions.ShowAMPMDesignator)
                {
                    return null;
                }

                return this.FixedTime?.AMPM;
            }

            set
            {
                // The text passes through SetTimeDesignator before FixedTime stores it. This needs
                // a FixedTime, which exists under EffectiveTime. Hours and Minutes are re-raised
                // because they are read from the same object.
                this.FixedTime.AMPM = UtilityFunctions.SetTimeDesignator(value);
                this.OnPropertyChanged("Minutes");
                this.OnPropertyChanged("AMPM");
                this.OnPropertyChanged("Hours");
                this.OnPropertyChanged("TimeClockEventTimeString");
            }
        }
        
        /// <summary>
        /// Gets the type of the changed time.
        /// </summary>
        public RoutedCommand ChangedTimeTypeCommand 
        {
            get 
            {
                // Created on first access and kept in a static field, so every instance shares one
                // RoutedCommand owned by this control type.
                if (VacationModeTimeDisplayControl.changedTimeTypeCommand == null)
                {
                    VacationModeTimeDisplayControl.changedTimeTypeCommand = new RoutedCommand("ChangedTimeTypeCommand", typeof(VacationModeTimeDisplayControl));
                }

                return VacationModeTimeDisplayControl.changedTimeTypeCommand;
            }
        }
        #endregion

        /// <summary>
        /// Fires when [property changed].
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires the property changed notification.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void OnPropertyChanged(string propertyName)
        {
            // Hours, Minutes, AMPM and TimeClockEventTimeString are not dependency properties, so
            // the XAML bindings refresh them only through this event.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Handles the Loaded event of the TimeTextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void TimeTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Pulls the property's current value back into the box, so the text matches what the
            // property holds, such as the old value after a rejected entry.
            BindingOperations.GetBindingExpression(sender as TextBox, TextBox.TextProperty).UpdateTarget();
        }

        /// <summary>
        /// Handles the LostFocus event of the TextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Reuses the focus handler to refresh the text once editing ends.
            this.TimeTextBox_Loaded(sender, e);
        }

        /// <summary>
        /// Updates the time for time clock event type change.
        /// </summary>
        private void UpdateTimeWhenForTimeTypeChanged()
        {
            // Resets the time fields for the chosen type through the property setters. Setting
            // EffectiveTime from here therefore clears the cached FixedTime. Ids 1 to 3 share one
            // TimeOfDay value and ids 4 to 6 another.
            switch (this.SelectedTimeType.Id)
            {
                case 0:
                    // Id 0 switches to EffectiveTime at 12 * 60 = 720. TimeOfDay is set before the
                    // standard, so the FixedTime rebuilt on the next read starts from 720.
                    this.TimeOfDay = 12 * 60;
                    this.Offset = 0;
                    this.SelectedTimeClockEventType = TimeStandard.FixedTime;
                    break;
                // Ids 1 and 4 force a negative offset of the same size: 90 becomes -90, and 0
                // becomes -60.
                case 1:
                    this.TimeOfDay = 2000;
                    this.Offset = this.Offset == 0 ? -60 : -Math.Abs(this.Offset);
                    this.SelectedTimeClockEventType = TimeStandard.Astronomic;
                    break;
                // Ids 2 and 5 use no offset.
                case 2:
                    this.TimeOfDay = 2000;
                    this.Offset = 0;
                    this.SelectedTimeClockEventType = TimeStandard.Astronomic;
                    break;
                // Ids 3 and 6 force a positive offset: -90 becomes 90, and 0 becomes 60.
                case 3:
                    this.TimeOfDay = 2000;
                    this.Offset = this.Offset == 0 ? 60 : Math.Abs(this.Offset);
                    this.SelectedTimeClockEventType = TimeStandard.Astronomic;
                    break;
                case 4:
                    this.TimeOfDay = 2001;
                    this.Offset = this.Offset == 0 ? -60 : -Math.Abs(this.Offset);
                    this.SelectedTimeClockEventType = TimeStandard.Astronomic;
                    break;
                case 5:
                    this.TimeOfDay = 2001;
                    this.Offset = 0;
                    this.SelectedTimeClockEventType = TimeStandard.Astronomic;
                    break;
                case 6:
                    this.TimeOfDay = 2001;
                    this.Offset = this.Offset == 0 ? 60 : Math.Abs(this.Offset);
                    this.SelectedTimeClockEventType = TimeStandard.Astronomic;
                    break;
                // Unknown ids leave every value as it is; the notifications below still run.
                default:
                    break;
            }

            // The derived display properties are re-raised once the type and values have changed.
            this.OnPropertyChanged("TimeClockEventTimeString");
            this.OnPropertyChanged("Hours");
            this.OnPropertyChanged("Minutes");
            this.OnPropertyChanged("AMPM");
        }


        /// <summary>
        /// Handles the Executed event of the cb control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void cb_Executed(object sender, ExecutedRoutedEventArgs e)
        { 
            // Ignores parameters that are not a BelridorTime. The type is stored before the update
            // because the switch reads its Id.
            if (e.Parameter != null && e.Parameter is BelridorTime)
            {
                this.SelectedTimeType = (BelridorTime)e.Parameter;
                this.UpdateTimeWhenForTimeTypeChanged();
            }
        }

        /// <summary>
        /// Gets the fixed time.
        /// </summary>
        /// <value>
        /// The fixed time.
        /// </value>
        private FixedTime FixedTime
        {
            get
            {
                // Built only under EffectiveTime, from the current TimeOfDay, with a callback that
                // writes changes back through the TimeOfDay setter as a uint. Under other
                // standards this returns null unless one was built earlier.
                if (this.fixedTime == null && this.SelectedTimeClockEventType == TimeStandard.FixedTime)
                {
                    this.fixedTime = new FixedTime((int)this.TimeOfDay, (x) => this.TimeOfDay = (uint)x);
                }

                return this.fixedTime;
            }
        }
    }
}
