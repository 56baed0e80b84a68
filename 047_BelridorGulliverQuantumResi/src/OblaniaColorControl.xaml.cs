/*
 * Hosts a tab control with warm-dim, warm-cool (CCT) and full-colour pages over one ColorModel,
 * and picks the shown tab from the model and several mode flags. UpdateSelectedTab re-picks the
 * tab whenever ColorModel, IsWarmDimEnabled, IsCCTOnly or SupportsVibrancyProgramming changes.
 * When the user switches tabs, the current colour is converted into the target tab's form, CCT to
 * CIE xy or back. While auto-vibrancy is on and warm dim is off, every model notification
 * recomputes Vibrancy from the CCT or xy, on the UI thread. Finished edits of vibrancy, CCT or xy
 * are sent to LogUpdateCommand as a property name.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi
{
    public partial class OblaniaColorControl : UserControl
    {
        #region Dependency property

        /// <summary>
        /// The three option-visibility flags default to true, and this class never reads them or
        /// reacts to their changes.
        /// </summary>
        public static readonly DependencyProperty IsWarmDimOptionVisibleProperty =
       DependencyProperty.Register(
           "IsWarmDimOptionVisible",
           typeof(bool),
           typeof(OblaniaColorControl),
           new PropertyMetadata(true));

        public static readonly DependencyProperty IsFullColorOptionVisibleProperty =
       DependencyProperty.Register(
           "IsFullColorOptionVisible",
           typeof(bool),
           typeof(OblaniaColorControl),
           new PropertyMetadata(true));

        public static readonly DependencyProperty IsCCTColorOptionVisibleProperty =
       DependencyProperty.Register(
           "IsCCTColorOptionVisible",
           typeof(bool),
           typeof(OblaniaColorControl),
           new PropertyMetadata(true));

        /// <summary>
        /// Turning CCT-only mode on re-runs tab selection, and when the model has a CCT that
        /// selection switches auto-vibrancy off and sets Vibrancy to int.MinValue.
        /// </summary>
        public static readonly DependencyProperty IsCCTOnlyProperty =
       DependencyProperty.Register(
           nameof(IsCCTOnly),
           typeof(bool),
           typeof(OblaniaColorControl),
           new PropertyMetadata(false, OnCCTOnlyModeChanged));

        /// <summary>
        /// Any change re-runs tab selection through OnCCTColorModeChanged.
        /// </summary>
        public static readonly DependencyProperty SupportsVibrancyProgrammingProperty =
       DependencyProperty.Register(
           nameof(SupportsVibrancyProgramming),
           typeof(bool),
           typeof(OblaniaColorControl),
           new PropertyMetadata(false, OnCCTColorModeChanged));

        /// <summary>
        /// Besides re-running tab selection, a true value stops SetVibrancy and
        /// TabControl_SelectionChanged from touching the model or Vibrancy.
        /// </summary>
        public static readonly DependencyProperty IsWarmDimEnabledProperty =
       DependencyProperty.Register(
           nameof(IsWarmDimEnabled),
           typeof(bool),
           typeof(OblaniaColorControl),
           new PropertyMetadata(false, OnWarmDimEnabled));

        /// <summary>
        /// int.MinValue means no curve, which stops the warm-dim tab from being chosen. There is no
        /// change callback, so changing the id alone does not re-pick the tab.
        /// </summary>
        public static readonly DependencyProperty WarmDimCurveIdProperty =
       DependencyProperty.Register(
           nameof(WarmDimCurveId),
           typeof(int),
           typeof(OblaniaColorControl),
           new PropertyMetadata(0));

        /// <summary>
        /// Changing the model re-picks the tab before subscribing to the new model's
        /// PropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ColorModelProperty = DependencyProperty.Register("ColorModel",
                                                                                typeof(ColorModel),
                                                                                typeof(OblaniaColorControl),
                                                                                new PropertyMetadata(OnColorModelChanged));

        /// <summary>
        /// Defaults to true, and UpdateSelectedTab forces it to false in CCT-only mode; while
        /// false, SetVibrancy leaves Vibrancy alone.
        /// </summary>
        public static readonly DependencyProperty IsAutoVibrancyEnabledProperty =
            DependencyProperty.Register(nameof(IsAutoVibrancyEnabled), typeof(bool), typeof(OblaniaColorControl), new PropertyMetadata(true));

        /// <summary>
        /// Defaults to 25; int.MinValue is written here in CCT-only mode.
        /// </summary>
        public static readonly DependencyProperty VibrancyProperty =
            DependencyProperty.Register(nameof(Vibrancy), typeof(int), typeof(OblaniaColorControl), new PropertyMetadata(25));

        public static readonly DependencyProperty EnableDisableAutoVibrancyCommandProperty =
            DependencyProperty.Register(nameof(EnableDisableAutoVibrancyCommand), typeof(ICommand), typeof(OblaniaColorControl));

        /// <summary>
        /// Holds one of the tab-index constants below, written by UpdateSelectedTab.
        /// </summary>
        public static readonly DependencyProperty SelectedTabProperty = DependencyProperty.Register(nameof(SelectedTab), typeof(int), typeof(OblaniaColorControl));

        /// <summary>
        /// May be null, in which case LogPropertyChange logs nothing; otherwise it receives a
        /// dictionary with a single "PropertyName" entry.
        /// </summary>
        public static readonly DependencyProperty LogUpdateCommandProperty =
         DependencyProperty.Register(nameof(LogUpdateCommand), typeof(ICommand), typeof(OblaniaColorControl), new PropertyMetadata(null));

        public static readonly DependencyProperty WarmDimCurveListProperty =
       DependencyProperty.Register(
           nameof(WarmDimCurveList),
           typeof(List<uint>),
           typeof(OblaniaColorControl));

        public static readonly DependencyProperty IsChromaZoneHasVaryingWarmDimCurveIDProperty =
       DependencyProperty.Register(
           nameof(IsChromaZoneHasVaryingWarmDimCurveID),
           typeof(bool),
           typeof(OblaniaColorControl),
           new PropertyMetadata(false));

        public static readonly DependencyProperty ControlTypeProperty =
       DependencyProperty.Register(
           nameof(ControlType),
           typeof(ControlType),
           typeof(OblaniaColorControl),
           new PropertyMetadata((ControlType.RGB)));
        #endregion

        #region Constants
        /// <summary>
        /// Tab positions in the tab control; TabControl_SelectionChanged compares SelectedIndex
        /// with the literals 1 and 2, which must stay equal to WarmCoolTabIndex and
        /// FullcolorTabIndex.
        /// </summary>
        private const int WarmDimTabIndex = 0;
        private const int WarmCoolTabIndex = 1;
        private const int FullcolorTabIndex = 2;
        #endregion Constants
        public OblaniaColorControl()
        {
            this.InitializeComponent();
        }
        #region Properties

        /// <summary>
        /// Get or Set the LogUpdateCommand DependencyProperty.
        /// </summary>
        public ICommand LogUpdateCommand
        {
            get
            {
                return (ICommand)GetValue(LogUpdateCommandProperty);
            }
            set
            {
                SetValue(LogUpdateCommandProperty, value);
            }
        }

        /// <summary>
        /// Get or Set the ColorModel DependencyProperty.
        /// </summary>
        public ColorModel ColorModel
        {
            get
            {
                return GetValue(ColorModelProperty) as ColorModel;
            }
            set
            {
                SetValue(ColorModelProperty, value);
            }
        }
        public bool IsChromaZoneHasVaryingWarmDimCurveID
        {
            get
            {
                return (bool)GetValue(IsChromaZoneHasVaryingWarmDimCurveIDProperty);
            }
            set
            {
                SetValue(IsChromaZoneHasVaryingWarmDimCurveIDProperty, value);
            }
        }
        /// <summary>
        /// Get or Set the vibrancy DependencyProperty.
        /// </summary>
        public int Vibrancy
        {
            get
            {
                return (int)GetValue(VibrancyProperty);
            }
            set
            {
                SetValue(VibrancyProperty, value);
            }
        }

        public List<uint> WarmDimCurveList
        {
            get
            {
                return (List<uint>)GetValue(WarmDimCurveListProperty);
            }
            set
            {
                SetValue(WarmDimCurveListProperty, value);
            }
        }

        /// <summary>
        /// Get or Set the IsAutoVibrancyEnabled Dependency Property
        /// </summary>
        public bool IsAutoVibrancyEnabled
        {
            get
            {
                return (bool)GetValue(IsAutoVibrancyEnabledProperty);
            }
            set
            {
                SetValue(IsAutoVibrancyEnabledProperty, value);
            }
        }

        /// <summary>
        /// Get or Set the IsCCTOnly DependencyProperty.
        /// </summary>
        public bool IsCCTOnly
        {
            get
            {
                return (bool)GetValue(IsCCTOnlyProperty);
            }
            set
            {
                SetValue(IsCCTOnlyProperty, value);
            }
        }

        public bool SupportsVibrancyProgramming
        {
            get
            {
                return (bool)GetValue(SupportsVibrancyProgrammingProperty);
            }
            set
            {
                SetValue(SupportsVibrancyProgrammingProperty, value);
            }
        }

        /// <summary>
        /// Get or Set the IsCCTColorOptionVisible DependencyProperty.
        /// </summary>
        public bool IsCCTColorOptionVisible
        {
            get
            {
                return (bool)GetValue(IsCCTColorOptionVisibleProperty);
            }
            set
            {
                SetValue(IsCCTColorOptionVisibleProperty, value);
            }
        }

        /// <summary>
        /// Get or Set the IsFullColorOptionVisible DependencyProperty.
        /// </summary>
        public bool IsFullColorOptionVisible
        {
            get
            {
                return (bool)GetValue(IsFullColorOptionVisibleProperty);
            }
            set
            {
                SetValue(IsFullColorOptionVisibleProperty, value);
            }
        }
        /// <summary>
        /// Warm Dim link is enabled only when lib table is present. 
        /// In delivery mode, a dummy table in corrupt mode is created, hence adding that check for enabling Warm Dim link
        /// Binding to Hyperlink IsEnabled and Visibility doesn't work directly, tried using Command but didn't move as expected,
        /// hence using XAML.cs for binding.
        /// </summary>
        public bool IsWarmDimCurveGuideLinkShown
        {
            get
            {
                return QuantumResiUtilities.IsWarmDimCurveGuideLinkShown();
            }
        }
        /// <summary>
        /// Get or Set the IsWarmDimOptionVisible DependencyProperty.
        /// </summary>
        public bool IsWarmDimOptionVisible
        {
            get
            {
                return (bool)GetValue(IsWarmDimOptionVisibleProperty);
            }
            set
            {
                SetValue(IsWarmDimOptionVisibleProperty, value);
            }
        }

        public bool IsWarmDimEnabled
        {
            get
            {
                return (bool)GetValue(IsWarmDimEnabledProperty);
            }
            set
            {
                SetValue(IsWarmDimEnabledProperty, value);
            }
        }

        public int WarmDimCurveId
        {
            get
            {
                return (int)GetValue(WarmDimCurveIdProperty);
            }
            set
            {
                SetValue(WarmDimCurveIdProperty, value);
            }
        }

        public int SelectedTab
        {
            get
            {
                return (int)GetValue(SelectedTabProperty);
            }
            set
            {
                SetValue(SelectedTabProperty, value);
            }
        }

        /// <summary>
        /// Get or Set the EnableDisableAutoVibrancyCommand Dependency Property
        /// </summary>
        public ICommand EnableDisableAutoVibrancyCommand
        {
            get
            {
                return (ICommand)GetValue(EnableDisableAutoVibrancyCommandProperty);
            }
            set
            {
                SetValue(EnableDisableAutoVibrancyCommandProperty, value);
            }
        }

        public ControlType ControlType
        {
            get
            {
                return (ControlType)GetValue(ControlTypeProperty);
            }
            set
            {
                SetValue(ControlTypeProperty, value);
            }
        }
        #endregion Properties

        #region Dependency Property handler
        /// <summary>
        /// The cast is non-null because the property is registered only on this type. The tab is
        /// chosen from the new model before the old model is unsubscribed.
        /// </summary>
        private static void OnColorModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OblaniaColorControl oblaniaColorControl = d as OblaniaColorControl;
            oblaniaColorControl.Initialize();
            oblaniaColorControl.HookPropertyChanged(e.OldValue as ColorModel, e.NewValue as ColorModel);
        }

        /// <summary>
        /// Moves the single handler from the old model to the new one, so a replaced model no
        /// longer drives Vibrancy; null on either side is skipped.
        /// </summary>
        private void HookPropertyChanged(ColorModel oldValue, ColorModel newValue)
        {
            if (oldValue != null)
            {
                oldValue.PropertyChanged -= ColorModel_PropertyChanged;
            }
            if (newValue != null)
            {
                newValue.PropertyChanged += ColorModel_PropertyChanged;
            }
        }

        private void ColorModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Model notifications may arrive on another thread, and Vibrancy, a dependency
            // property, must be set on the control's own thread; the work is queued at Background
            // priority and the operation handle is discarded.
            if (!this.Dispatcher.CheckAccess())
            {
                _ = this.Dispatcher.BeginInvoke(DispatcherPriority.Background, () => SetVibrancy());
                return;
            }
            SetVibrancy();
        }
        private void SetVibrancy()
        {
            // CCT takes precedence: if both CCTColor and xy are set, vibrancy comes from CCT. If
            // neither is set, Vibrancy keeps its previous value.
            if (!this.IsWarmDimEnabled && IsAutoVibrancyEnabled && this.ColorModel != null)
            {
                if (this.ColorModel.CCTColor != int.MinValue)
                {
                    Vibrancy = ColorConversion.GetVibrancyForOptimalCRIFromCCT(this.ColorModel.CCTColor);
                }
                else if (this.ColorModel.CIE1931Color.CIE1931X != int.MinValue && this.ColorModel.CIE1931Color.CIE1931Y != int.MinValue)
                {
                    Vibrancy = ColorConversion.GetVibrancyForOptimalCRIFromXY(this.ColorModel.CIE1931Color.CIE1931X, this.ColorModel.CIE1931Color.CIE1931Y);
                }
            }
        }

        /// <summary>
        /// Priority order: warm dim with a curve selects tab 0, then a set CCT selects tab 1, then
        /// a set xy pair selects tab 2. If nothing matches, for example a null model with warm dim
        /// off, SelectedTab is left unchanged.
        /// </summary>
        private void UpdateSelectedTab()
        {
            // As per the logic, first check for track white - warm dim.
            if (this.IsWarmDimEnabled && (this.WarmDimCurveId != int.MinValue))
            {
                this.SelectedTab = WarmDimTabIndex;
            }
            // Next, select warm cool it color mode is CCT.
            else if (this.ColorModel != null)
            {
                if (this.ColorModel.CCTColor != int.MinValue)
                {
                    if (this.IsCCTOnly)
                    {
                        //disable vibrancy since we should not be allowing vibrancy change in CCTOnly.
                        IsAutoVibrancyEnabled = false;
                        // Because auto-vibrancy is switched off first, later model notifications
                        // do not overwrite this int.MinValue through SetVibrancy.
                        Vibrancy = int.MinValue;
                    }
                    this.SelectedTab = WarmCoolTabIndex;
                }
                // Finally, choose CIEXY.
                else if (this.ColorModel.CIE1931Color.CIE1931X != int.MinValue && this.ColorModel.CIE1931Color.CIE1931Y != int.MinValue)
                {
                    this.SelectedTab = FullcolorTabIndex;
                }
            }
        }

        /// <summary>
        /// Update the tab on tab changed. This will happen when user click a tab by them selfs.
        /// </summary>
        /// <param name="sender">Source object</param>
        /// <param name="e">Selection changed event arguments</param>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Do nothing when warm dim is selected.
            if (false == this.IsWarmDimEnabled && this.ColorModel != null)
            {
                // SelectionChanged is a bubbling routed event, so selections in nested selectors
                // also arrive here; the checks use tabControl.SelectedIndex, not the sender.
                // Moving to the full-colour tab while a CCT is set seeds the xy colour from that
                // temperature.
                if (this.ColorModel.CCTColor != int.MinValue && 2 == this.tabControl.SelectedIndex)
                {
                    // Set the CIE1931 from the current temperature.
                    double[] cieXY = ColorConversion.GetXYFromCCT(this.ColorModel.CCTColor);
                    this.ColorModel.CIE1931Color.UpdateCIE1931XY(cieXY[0], cieXY[1]);
                }
                else if (false == this.IsCCTOnly && this.ColorModel.CIE1931Color.CIE1931X != int.MinValue && this.ColorModel.CIE1931Color.CIE1931Y != int.MinValue && 1 == this.tabControl.SelectedIndex)
                {
                    // Find the nearest temp based on the cieXY
                    int newTemp = ColorConversion.GetCCTFromXY(this.ColorModel.CIE1931Color.CIE1931X, this.ColorModel.CIE1931Color.CIE1931Y);
                    // The converter returns -1 when it finds no temperature for the xy point, and
                    // the model's DefaultCCTValue is used instead.
                    if (newTemp == -1)
                    {
                        this.ColorModel.CCTColor = ColorModel.DefaultCCTValue;
                    }
                    else
                    {
                        this.ColorModel.CCTColor = newTemp;
                    }
                }
            }
        }

        /// <summary>
        /// IsWarmDimEnabled, IsCCTOnly and SupportsVibrancyProgramming all funnel into the same tab
        /// re-selection through OblaniaControlInitialize.
        /// </summary>
        private static void OnWarmDimEnabled(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OblaniaControlInitialize(d);
        }

        private static void OnCCTOnlyModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OblaniaControlInitialize(d);
        }

        private static void OnCCTColorModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OblaniaControlInitialize(d);
        }

        /// <summary>
        /// The cast is non-null because these callbacks are registered only on this type.
        /// </summary>
        private static void OblaniaControlInitialize(DependencyObject d)
        {
            var oblaniaControl = d as OblaniaColorControl;
            oblaniaControl.Initialize();
        }
        /// <summary>
        /// Initialization consists only of tab selection, so it can run repeatedly whenever a mode
        /// flag or the model changes.
        /// </summary>
        private void Initialize()
        {
            this.UpdateSelectedTab();
        }
        #endregion Dependency property handler

        #region Private methods
        /// <summary>
        /// Log the update event.
        /// </summary>
        /// <param name="propertyName">Name of the prpperty that has been updated.</param>
        private void LogPropertyChange(string propertyName)
        {
            // Nothing is logged when no command is bound.
            if (this.LogUpdateCommand != null)
            {
                // Create the argument.
                Dictionary<string, string> argument = new Dictionary<string, string>()
                                                                {
                                                                    { "PropertyName", propertyName }
                                                                };
                // Call the execute command.
                this.LogUpdateCommand.Execute(argument);
            }
        }
        /// <summary>
        /// Runs when the mouse is released over the vibrancy control, so one entry is logged per
        /// finished adjustment rather than per value step.
        /// </summary>
        private void Vibrancy_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.LogPropertyChange("Vibrancy");
        }

        /// <summary>
        /// Logs "CCT" when the temperature control reports a finished change.
        /// </summary>
        private void WarmCoolColorControl_OnCCTChangeFinish(object sender, RoutedEventArgs e)
        {
            this.LogPropertyChange("CCT");
        }

        /// <summary>
        /// Logs "XY" when the full-colour picker raises OnXYChangeFinish at the end of a drag.
        /// </summary>
        private void FullColorControl_OnXYChangeFinish(object sender, RoutedEventArgs e)
        {
            this.LogPropertyChange("XY");
        }
        #endregion Events
        /// <summary>
        /// Opens the warm-dim curve guide through the shared utility.
        /// </summary>
        private void WarmDimCurveGuideLink_Click(object sender, RoutedEventArgs e)
        {
          QuantumResiUtilities.OpenWarmDimCurveGuide();
        }
    }
}
