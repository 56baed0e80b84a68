/*
 * Shows a device's link health either as three bars of rising height or as a text label. A change
 * to Status or DeviceDiagnosticsStatus, and the Loaded event, each run UpdateDisplay.
 * UpdateDisplay first picks label or bars from the diagnostics state, then recomputes the three
 * bar brushes from the health status. The XAML binds the bars to those brush properties, and every
 * update overwrites them. A lit bar takes the status colour and an unlit bar stays grey.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters.CCX;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsLeapDevices.SignalStrengthIndicator;
/// <summary>
/// Interaction logic for SignalStrengthIndicator.xaml
/// </summary>

public partial class SignalStrengthIndicator : UserControl
{
    #region Colors

    // Signal Level 0 Colors (Unlit)
    private static readonly SolidColorBrush GreyColorBrush = new SolidColorBrush(
        (Color)ColorConverter.ConvertFromString("#D2D2D2"));

    // Status Color Brushes (Lit)
    private static readonly SolidColorBrush RedColorBrush = new SolidColorBrush(
        (Color)ColorConverter.ConvertFromString("#CC0000"));  // Red

    private static readonly SolidColorBrush OrangeColorBrush = new SolidColorBrush(
        (Color)ColorConverter.ConvertFromString("#DB6900"));  // Orange

    private static readonly SolidColorBrush GreenColorBrush = new SolidColorBrush(
        (Color)ColorConverter.ConvertFromString("#3A7934"));  // Green

    // Status to Level Lit Mapping (includes color mapping for lit levels)
    private static readonly Dictionary<CcxLinkHealthStatus, SolidColorBrush> StatusColorMap = new()
    {
        { CcxLinkHealthStatus.Poor, RedColorBrush },
        { CcxLinkHealthStatus.Okay, OrangeColorBrush },
        { CcxLinkHealthStatus.Good, GreenColorBrush }
    };
    #endregion

    #region Status to Signal Level Mapping

    /// <summary>
    /// Gives the number of bars lit for each status, counted from the shortest bar; a status
    /// missing from this map lights none.
    /// </summary>
    private static readonly Dictionary<CcxLinkHealthStatus, int> StatusLevelMap = new()
    {
        { CcxLinkHealthStatus.Poor, 1 },
        { CcxLinkHealthStatus.Okay, 2 },
        { CcxLinkHealthStatus.Good, 3 }
    };
    #endregion

    #region Dependency Properties

    /// <summary>
    /// The default is null, meaning no health reading; the change callback redraws the control
    /// whenever the value changes.
    /// </summary>
    public static readonly DependencyProperty StatusProperty = DependencyProperty.Register(
        nameof(Status),
        typeof(CcxLinkHealthStatus?),
        typeof(SignalStrengthIndicator),
        new PropertyMetadata(null, OnDisplayPropertyChanged));

    /// <summary>
    /// The default NotApplicable shows the "--" label, so the bars appear only once a state other
    /// than NotResponding, Offline or NotApplicable is assigned and Status has a value.
    /// </summary>
    public static readonly DependencyProperty DeviceDiagnosticsStatusProperty = DependencyProperty.Register(
        nameof(DeviceDiagnosticsStatus),
        typeof(DeviceDiagnosticsStatusEnum),
        typeof(SignalStrengthIndicator),
        new PropertyMetadata(DeviceDiagnosticsStatusEnum.NotApplicable, OnDisplayPropertyChanged));

    /// <summary>
    /// The three colour properties have no change callback, and UpdateSignalLevelColors overwrites
    /// them on each update, so a value set from outside lasts only until Status or
    /// DeviceDiagnosticsStatus next changes.
    /// </summary>
    public static readonly DependencyProperty SignalLevel0ColorProperty = DependencyProperty.Register(
    nameof(SignalLevel0Color),
    typeof(Brush),
    typeof(SignalStrengthIndicator),
    new PropertyMetadata(Brushes.Transparent));

    public static readonly DependencyProperty SignalLevel1ColorProperty = DependencyProperty.Register(
    nameof(SignalLevel1Color),
    typeof(Brush),
    typeof(SignalStrengthIndicator),
    new PropertyMetadata(Brushes.Transparent));

    public static readonly DependencyProperty SignalLevel2ColorProperty = DependencyProperty.Register(
        nameof(SignalLevel2Color),
        typeof(Brush),
        typeof(SignalStrengthIndicator),
        new PropertyMetadata(Brushes.Transparent));
    /// <summary>
    /// Gets or sets the health status that determines which level is lit
    /// </summary>
    public CcxLinkHealthStatus? Status
    {
        get => (CcxLinkHealthStatus?)GetValue(StatusProperty);
        set => SetValue(StatusProperty, value);
    }

    /// <summary>
    /// Gets or sets the device diagnostics status that determines which signal strength level is lit
    /// </summary>
    public DeviceDiagnosticsStatusEnum DeviceDiagnosticsStatus
    {
        get => (DeviceDiagnosticsStatusEnum)GetValue(DeviceDiagnosticsStatusProperty);
        set => SetValue(DeviceDiagnosticsStatusProperty, value);
    }

    #region Computed Color Properties

    /// <summary>
    /// Gets or sets the computed color for signal level 0 based on current Status
    /// </summary>
    public Brush SignalLevel0Color
    {
        get => (Brush)GetValue(SignalLevel0ColorProperty);
        set => SetValue(SignalLevel0ColorProperty, value);
    }

    /// <summary>
    /// Gets or sets the computed color for signal level 1 based on current Status
    /// </summary>
    public Brush SignalLevel1Color
    {
        get => (Brush)GetValue(SignalLevel1ColorProperty);
        set => SetValue(SignalLevel1ColorProperty, value);
    }

    /// <summary>
    /// Gets or sets the computed color for signal level 2 based on current Status
    /// </summary>
    public Brush SignalLevel2Color
    {
        get => (Brush)GetValue(SignalLevel2ColorProperty);
        set => SetValue(SignalLevel2ColorProperty, value);
    }
    #endregion

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="SignalStrengthIndicator"/> class.
    /// </summary>
    public SignalStrengthIndicator()
    {
        InitializeComponent();
        // Change callbacks do not fire for default values, so the Loaded handler makes sure the
        // default state is drawn at least once.
        Loaded += OnControlLoaded;
    }

    #endregion

    #region Event Handlers

    private void OnControlLoaded(object sender, RoutedEventArgs e)
    {
        UpdateDisplay();
    }

    private static void OnDisplayPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The callback is registered only on this control's own properties, so the cast always
        // succeeds.
        var indicator = (SignalStrengthIndicator)d;
        indicator.UpdateDisplay();
    }
    #endregion

    #region Display Updates

    /// <summary>
    /// Visibility and colours are updated independently, and the colours are still computed while
    /// the label hides the bars.
    /// </summary>
    private void UpdateDisplay()
    {
        UpdateVisibility();
        UpdateSignalLevelColors();
    }

    private void UpdateVisibility()
    {
        // These three diagnostics states take priority over Status: the label shows "--" even when
        // a health reading exists.
        var shouldShowStatusLabel = (this.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.NotResponding
            || this.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.Offline
            || this.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.NotApplicable);

        if (shouldShowStatusLabel)
        {
            this.StatusLabel.Content = "--";
            this.StatusLabel.Visibility = Visibility.Visible;
            this.SignalStrengthPanel.Visibility = Visibility.Collapsed;
            return;
        }

        // A reachable device with no health reading shows a localized text from the string table
        // instead of the bars.
        var noStatusAvailable = !this.Status.HasValue;
        if (noStatusAvailable)
        {
            this.StatusLabel.Content = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)37552);
            this.StatusLabel.Visibility = Visibility.Visible;
            this.SignalStrengthPanel.Visibility = Visibility.Collapsed;
            return;
        }

        this.StatusLabel.Visibility = Visibility.Collapsed;
        this.SignalStrengthPanel.Visibility = Visibility.Visible;
    }

    private void UpdateSignalLevelColors()
    {
        // With no status all three bars become transparent rather than grey.
        if (!this.Status.HasValue)
        {
            this.SignalLevel0Color = Brushes.Transparent;
            this.SignalLevel1Color = Brushes.Transparent;
            this.SignalLevel2Color = Brushes.Transparent;
            return;
        }

        // A status found in neither map gets grey and zero lit bars, so all three bars show grey.
        var statusColor = StatusColorMap.TryGetValue(this.Status.Value, out var color) ? color : GreyColorBrush;
        // For example, OK gives orange with level 2: the short and middle bars turn orange and the
        // tall bar stays grey.
        var litLevel = StatusLevelMap.TryGetValue(this.Status.Value, out var level) ? level : 0;

        // Signal Level 0: Lit if status is Poor (1) or higher
        this.SignalLevel0Color = litLevel >= 1 ? statusColor : GreyColorBrush;

        // Signal Level 1: Lit if status is OK (2) or higher
        this.SignalLevel1Color = litLevel >= 2 ? statusColor : GreyColorBrush;

        // Signal Level 2: Lit if status is Good (3)
        this.SignalLevel2Color = litLevel >= 3 ? statusColor : GreyColorBrush;
    }

    #endregion
}
