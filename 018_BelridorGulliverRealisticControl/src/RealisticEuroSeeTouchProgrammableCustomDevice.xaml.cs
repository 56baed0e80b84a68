/*
 * Code-behind for a two-column keypad drawing: the constructor passes a resource dictionary path
 * to the base class, then loads the XAML, whose radio buttons all route Checked to
 * DeviceButton_Selected. The twelve button and raise/lower colour rectangles bind their Fill to
 * ButtonKitColor through ElementName=UserControl.
 */
#pragma warning disable IDE0003

namespace Belridor.Gulliver.RealisticControls
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using System.Windows.Media.Animation;


  /// <summary>
  /// Interaction logic for RealisticEuroSeeTouchProgrammableCustomDevice.xaml
  /// </summary>
  [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
  [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
  public partial class RealisticEuroSeeTouchProgrammableCustomDevice : RealisticProgrammableDevice
  {
    private const string ResourceDictionaryName = "EuroSeeTouch/EuroSeeTouchResources.xaml";

    /// <summary>
    /// The default is one white brush held in the metadata and shared by every instance. Setting a
    /// new brush repaints all twelve bound rectangles at once.
    /// </summary>
    public static readonly DependencyProperty ButtonKitColorProperty = DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticEuroSeeTouchProgrammableCustomDevice), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));
    /// <summary>
    /// Defaults to false.
    /// </summary>
    public static readonly DependencyProperty CanCustomizeButtonProperty = DependencyProperty.Register("CanCustomizeButton", typeof(bool), typeof(RealisticEuroSeeTouchProgrammableCustomDevice), new FrameworkPropertyMetadata(false));

    /// <summary>
    /// Initialize the Layout/UI.
    /// </summary>
    public RealisticEuroSeeTouchProgrammableCustomDevice()
      : base(ResourceDictionaryName)
    {
      this.InitializeComponent();
    }

    public Brush ButtonKitColor
    {
      get { return (Brush)GetValue(ButtonKitColorProperty); }
      set { SetValue(ButtonKitColorProperty, value); }
    }

    public bool CanCustomizeButton
    {
      get { return (bool)GetValue(CanCustomizeButtonProperty); }
      set { SetValue(CanCustomizeButtonProperty, value); }
    }
  }
}
