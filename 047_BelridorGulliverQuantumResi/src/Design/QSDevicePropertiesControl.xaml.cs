/*
 * A WPF user control for editing a QS device's properties, whose code-behind only declares
 * bindable dependency properties and loads its markup. The host supplies a DevicePropertiesHelper,
 * a zone count and the selected model through bindings. It also sets flags for the Grafik Eye
 * case, for shade groups versus channels, and for whether the backlight level-change options show
 * and how they are laid out. None of these properties has a change callback, so the markup's
 * bindings react to new values and this class does not.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Used to configure the properties of a QS device 
    /// </summary>
    public partial class QSDevicePropertiesControl : UserControl
    {
        #region Public Dependency Properties
        /// <summary>
        /// No metadata is given, so the value is null until a host binds or sets it. Using nameof
        /// keeps the registered name in step with the wrapper property if either is renamed.
        /// </summary>
        public static readonly DependencyProperty PropertiesModelViewProperty = DependencyProperty.Register(nameof(PropertiesModelView), typeof(DevicePropertiesHelper), typeof(QSDevicePropertiesControl));
        /// <summary>
        /// With no default in metadata, NumberOfZones reads 0 until a host sets it.
        /// </summary>
        public static DependencyProperty NumberOfZonesProperty = DependencyProperty.Register(nameof(NumberOfZones), typeof(int), typeof(QSDevicePropertiesControl));
        /// <summary>
        /// The default is null, so bindings against SelectedModel see no model until the host picks
        /// one.
        /// </summary>
        public static DependencyProperty SelectedModelProperty = DependencyProperty.Register(nameof(SelectedModel), typeof(ModelInfoObjectBase), typeof(QSDevicePropertiesControl));
        #endregion

        #region Properties

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue. WPF bindings and XAML write through
        /// the dependency property directly and skip this setter, so logic added here would not run
        /// for bound values.
        /// </summary>
        public DevicePropertiesHelper PropertiesModelView
        {
            get { return (DevicePropertiesHelper)GetValue(PropertiesModelViewProperty); }
            set { SetValue(PropertiesModelViewProperty, value); }
        }

        public int NumberOfZones
        {
            get { return (int)GetValue(NumberOfZonesProperty); }
            set { SetValue(NumberOfZonesProperty, value); }
        }

        /// <summary>
        /// Indicates whether the HWI Grafik Eye is selected
        /// </summary>
        public bool IsHWIGrafikEye
        {
            // The field read here is declared further down the class. That is fine because the
            // getter runs only after all static fields are initialised.
            get { return (bool)GetValue(IsHWIGrafikEyeProperty); }
            set { SetValue(IsHWIGrafikEyeProperty, value); }
        }

        /// <summary>
        /// Indicates whether to show Shade groups or Channels
        /// </summary>
        public bool ShadeGroupsVisible
        {
            get { return (bool)GetValue(ShadeGroupsVisibleProperty); }
            set { SetValue(ShadeGroupsVisibleProperty, value); }
        }

        /// <summary>
        /// SelectedModel from the selected model list
        /// </summary>
        public ModelInfoObjectBase SelectedModel
        {
            get { return (ModelInfoObjectBase)GetValue(SelectedModelProperty); }
            set { SetValue(SelectedModelProperty, value); }
        }
        #endregion

        #region Dependency Properties
        /// <summary>
        /// Registered by string literal, which must stay equal to the wrapper's name "Orientation"
        /// or XAML bindings will not find it. The default is Vertical.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation",
                                     typeof(Orientation),
                                     typeof(QSDevicePropertiesControl),
                                     new PropertyMetadata(Orientation.Vertical));
        /// <summary>
        /// Orientation of the backlight options
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// The default is false, so the backlight level-change options start hidden until a host
        /// turns them on.
        /// </summary>
        public static readonly DependencyProperty BacklightLevelChangeOptionsVisibleProperty =
            DependencyProperty.Register("BacklightLevelChangeOptionsVisible",
                typeof(bool), typeof(QSDevicePropertiesControl), new PropertyMetadata(false));

        public bool BacklightLevelChangeOptionsVisible
        {
            get { return (bool)GetValue(BacklightLevelChangeOptionsVisibleProperty); }
            set { SetValue(BacklightLevelChangeOptionsVisibleProperty, value); }
        }

        /// <summary>
        /// The default is false, so the control behaves as a non-Grafik Eye device unless told
        /// otherwise.
        /// </summary>
        public static readonly DependencyProperty IsHWIGrafikEyeProperty =
            DependencyProperty.Register("IsHWIGrafikEye",
                typeof(bool), typeof(QSDevicePropertiesControl), new PropertyMetadata(false));

        /// <summary>
        /// The default is true, so shade groups are shown instead of channels unless the host sets
        /// this to false.
        /// </summary>
        public static readonly DependencyProperty ShadeGroupsVisibleProperty =
            DependencyProperty.Register("ShadeGroupsVisible",
                typeof(bool), typeof(QSDevicePropertiesControl), new PropertyMetadata(true));
        #endregion

        #region Public Methods
        /// <summary>
        /// Creates an instance of <see cref="QSDevicePropertiesControl"/> class.
        /// </summary>
        public QSDevicePropertiesControl()
        {
            // Loads the control's markup. It must run before any named element from that markup is
            // touched.
            InitializeComponent();
        }
        #endregion
    }
}
