/*
 * Keeps one integer, SelectedLevel, as the only stored level, and both the slider and the editable
 * ComboBoxes read and write it. Typed text goes through LevelValueToStringConverter.ConvertBack
 * into the CurrentLevelValue setter. That setter parses the text and, for shade types, scales it
 * by 100 before storing it in SelectedLevel. Changing SelectedLevel raises PropertyChanged for
 * CurrentLevelValue, so the ComboBox text is formatted again. Changing ControlType derives
 * IncrementStep and a default MaximumValue. Edits are committed when a ComboBox loses focus, or on
 * Enter while its drop-down is closed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

using Key = System.Windows.Input.Key;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for LevelSelectionControl.xaml
    /// </summary>
    public partial class LevelSelectionControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the stored level. For shade types it is in hundredths of a percent (0 to 10000
        /// once the maximum is derived), and for other types it is the plain value. The value -1
        /// marks the unaffected state and disables the slider.
        /// </summary>
        public static readonly DependencyProperty SelectedLevelProperty = DependencyProperty.Register(
            "SelectedLevel",
            typeof(int),
            typeof(LevelSelectionControl),
            new FrameworkPropertyMetadata(
                0,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnSelectedLevelChanged));

        /// <summary>
        /// Items offered in both drop-downs. The string converter also searches this list to show a
        /// matching DisplayString for DMX levels and for an LOutShade level of 0.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
           "ItemsSource",
           typeof(List<ParameterValueDisplayObject>),
           typeof(LevelSelectionControl),
           new FrameworkPropertyMetadata(new List<ParameterValueDisplayObject>()));

        public static readonly DependencyProperty ControlTypeProperty = DependencyProperty.Register(
            "ControlType",
            typeof(ControlType),
            typeof(LevelSelectionControl),
            new FrameworkPropertyMetadata(
                ControlType.Undefined,
                OnControlTypeChanged));

        /// <summary>
        /// Defaults to UnAffectedValue (-1), which SetMaximumValueAndIncrementStep treats as not
        /// set by the host and replaces with a derived maximum.
        /// </summary>
        public static readonly DependencyProperty MaximumValueProperty = DependencyProperty.Register(
            "MaximumValue",
            typeof(int),
            typeof(LevelSelectionControl),
            new FrameworkPropertyMetadata(
                UnAffectedValue,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty MinimumValueProperty = DependencyProperty.Register(
            "MinimumValue",
            typeof(int),
            typeof(LevelSelectionControl),
            new FrameworkPropertyMetadata(
                0,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// These are plain CLR fields, not dependency properties, so their changes reach the XAML
        /// bindings only through PropertyChanged.
        /// </summary>
        private Visibility sliderVisibility;
        private int incrementStep;
        private const int LightingZoneIncrementalStep = 1;
        /// <summary>
        /// Serves both as the slider's SmallChange for Dimmer, LOutShade and Fluorescent and as the
        /// factor that makes their default maximum 100 * 100 = 10000.
        /// </summary>
        private const int ShadeIncrementalStep = 100;
        private const int Percent = 100;
        public static readonly int DMXColorLevelMaxValue;
        public static readonly int DMXColorLevelMinValue;
        /// <summary>
        /// Marks both an unaffected level and a MaximumValue the host has not set.
        /// </summary>
        private const int UnAffectedValue = -1;

        /// <summary>
        /// The maximum also serves as the upper clamp limit in
        /// LevelValueToStringConverter.ConvertBack for DMX3ChannelZone.
        /// </summary>
        static LevelSelectionControl()
        {
            DMXColorLevelMaxValue = 255;
            DMXColorLevelMinValue = 0;
        }

        public LevelSelectionControl()
        {
            this.InitializeComponent();
        }

        public int SelectedLevel
        {
            get => (int)this.GetValue(SelectedLevelProperty);
            set => this.SetValue(SelectedLevelProperty, value);
        }

        public List<ParameterValueDisplayObject> ItemsSource
        {
            get => (List<ParameterValueDisplayObject>) this.GetValue(ItemsSourceProperty);
            set => this.SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Acts as the first source of the ComboBox MultiBinding. The getter returns the raw stored
        /// number for the converter to format, and the setter receives the string ConvertBack has
        /// already clamped.
        /// </summary>
        public string CurrentLevelValue
        {
            get
            {
                return SelectedLevel.ToString();
            }
            set
            {
                if (!ControlType.IsShadeControlType())
                {
                    // If control type is percentage type it should be updated to percentage again
                    HandleCurrentLevelValueForNonShadeControlType(value);
                }
                else // For shade update value to 0.000 - 1.000 as value repeated setter call will result into further multiplication
                {
                    HandleCurrentLevelValueForShadeControlType(value);
                }

                // Raised even when SelectedLevel did not change, so the ComboBox runs Convert
                // again and replaces unparsable or out-of-range text with the stored value.
                this.RaisePropertyChangedEvent("CurrentLevelValue");
            }
        }

        private void HandleCurrentLevelValueForNonShadeControlType(string inputString)
        {
            int inputValue = 0;
            // Unparsable input, such as the empty string ConvertBack returns for "abc", leaves
            // SelectedLevel unchanged. The equality check skips a set that would change nothing.
            if (int.TryParse(inputString, out inputValue))
            {
                if (inputValue != SelectedLevel)
                {
                    SelectedLevel = inputValue;
                }
            }
        }

        private void HandleCurrentLevelValueForShadeControlType(string inputString)
        {
            double inputValue = 0;
            if (double.TryParse(inputString, out inputValue))
            {
                var inputLevel = -1;
                if ((int)inputValue != -1)
                {
                    // Scales a percentage into hundredths and truncates, so 37.5 becomes 3750 and
                    // 12.345 becomes 1234. Any value whose integer part is -1 is stored as -1, the
                    // unaffected marker.
                    inputLevel = (int)(inputValue * 100);
                }

                this.SelectedLevel = inputLevel;
            }
        }

        public Visibility SliderVisibility
        {
            get => this.sliderVisibility;
            set
            {
                if (this.sliderVisibility != value)
                {
                    this.sliderVisibility = value;
                    this.RaisePropertyChangedEvent("SliderVisibility");
                    this.RaisePropertyChangedEvent("ComboBoxVisibility");
                }
            }
        }

        /// <summary>
        /// Computed as the opposite of SliderVisibility: Collapsed when the slider is Visible, and
        /// Visible when the slider is Collapsed or Hidden.
        /// </summary>
        public Visibility ComboBoxVisibility
        {
            get
            {
                Visibility returnVisibility;
                returnVisibility = (this.SliderVisibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;    
                
                return returnVisibility;
            }
        }

        public ControlType ControlType
        {
            get => (ControlType)this.GetValue(ControlTypeProperty);
            set => this.SetValue(ControlTypeProperty, value);
        }

        public int MaximumValue
        {
            get => (int)this.GetValue(MaximumValueProperty);
            set => this.SetValue(MaximumValueProperty, value);
        }

        public int MinimumValue
        {
            get => (int)this.GetValue(MinimumValueProperty);
            set => this.SetValue(MinimumValueProperty, value);
        }

        /// <summary>
        /// Bound as the slider's SmallChange; within this class only
        /// SetMaximumValueAndIncrementStep sets it.
        /// </summary>
        public int IncrementStep
        {
            get => this.incrementStep;
            set
            {
                if (this.incrementStep != value)
                {
                    this.incrementStep = value;
                    this.RaisePropertyChangedEvent("IncrementStep");
                }
            }
        }

        /// <summary>
        /// Any change of the stored level, whether from the slider or the host, refreshes the
        /// ComboBox text through CurrentLevelValue.
        /// </summary>
        private static void OnSelectedLevelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((LevelSelectionControl)obj).RaisePropertyChangedEvent("CurrentLevelValue");
        }

        private static void OnControlTypeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((LevelSelectionControl)obj).SetMaximumValueAndIncrementStep();
        }

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Protected Methods

        /// <summary>
        /// Raise the PropertyChanged Event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void RaisePropertyChangedEvent(string propertyName)
        {
            this.OnPropertyChanged(propertyName);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/>, if handled.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Runs whenever ControlType changes. Dimmer, LOutShade and Fluorescent step by 100 and get
        /// a default maximum of 10000. DMX3ChannelZone steps by 1 with a default maximum of
        /// DMXColorLevelMaxValue, and other types step by 1 with a default maximum of 100. A
        /// MaximumValue other than -1 is kept, so a host value set before ControlType stays in
        /// place.
        /// </summary>
        protected void SetMaximumValueAndIncrementStep()
        {
            switch (this.ControlType)
            {
                case ControlType.Dimmer:
                case ControlType.LOutShade:
                case ControlType.Fluorescent:
                    this.IncrementStep = ShadeIncrementalStep;
                    break;
                case ControlType.DMX3ChannelZone:
                    this.IncrementStep = LightingZoneIncrementalStep;
                    if (this.MaximumValue == UnAffectedValue)
                    {
                        this.MaximumValue = DMXColorLevelMaxValue;
                    }
                    break;
                default:
                    this.IncrementStep = LightingZoneIncrementalStep;
                    break;
            }

            // Else for percentage type  set maximum value to 100.
            // One exemption is for WhiteTuneZone as it has range set per device basis
            if ((this.MaximumValue == UnAffectedValue) && (this.ControlType != ControlType.WhiteTuneZone))
            {
                this.MaximumValue = Percent * this.IncrementStep;
            }
        }

        /// <summary>
        /// Losing focus commits whatever text was typed.
        /// </summary>
        private void levelSelectionComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox is null)
            {
                return;
            }
            this.UpdateValue(comboBox);
        }

        private void levelSelectionComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox is null)
            {
                return;
            }
            // While the drop-down is open, Enter is left to the ComboBox for choosing an item, and
            // nothing is committed here.
            if (e.Key == Key.Enter)
            {
                if (!comboBox.IsDropDownOpen)
                {
                    this.UpdateValue(comboBox);
                }
            }
        }

        private void UpdateValue(ComboBox comboBox)
        {
            //default TwoWay bound binding are not getting update on UI update so doing manually. 
            //Below methods prompt binding to update data manually
            BindingExpressionBase expression =
                BindingOperations.GetMultiBindingExpression(comboBox, ComboBox.TextProperty);
            // Runs ConvertBack on the current text and writes the result into CurrentLevelValue.
            expression.UpdateSource();

            // Makes Convert run again so the text shows the stored, clamped value formatted for
            // the control type; for example, typing 150 for a percentage type then shows the
            // formatting of 100.
            RaisePropertyChangedEvent("CurrentLevelValue");
        }
        #endregion
    }
}
