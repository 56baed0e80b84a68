/*
 * Draws a clear-connect module whose artwork depends on enclosure type and finish colour. Both
 * dependency properties share one change callback, which picks a drawing brush from the Phoenix
 * resources and paints the clearConnect shape with it. The base constructor receives the resource
 * dictionary path so FindResource can resolve the brush keys.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticClearConnectModule : RealisticControlBase 
    {
        #region Constructor(s)

        private const string ResourceDictionaryName = "Phoenix/PhoenixResources.xaml";
        
        public RealisticClearConnectModule()
            :base(ResourceDictionaryName)                              
        {            
            InitializeComponent();            
        }
        
        #endregion

        #region Dependency Properties
        
        /// <summary>
        /// A change to either EnclosureType or ColorInfo reruns OnPropertyChanged, so both values
        /// are always read together, whichever one changed.
        /// </summary>
        public static readonly DependencyProperty EnclosureTypeProperty =
           DependencyProperty.Register("EnclosureType", typeof(EnclosureType),
           typeof(RealisticClearConnectModule),
           new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));

        public EnclosureType EnclosureType
        {
            get
            {
                return (EnclosureType)GetValue(EnclosureTypeProperty);
            }
            set
            {
                SetValue(EnclosureTypeProperty, value);
            }
        }

        public static readonly DependencyProperty ColorInfoProperty =
          DependencyProperty.Register("ColorInfo", typeof(ColorInfo),
          typeof(RealisticClearConnectModule),
          new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));

        public ColorInfo ColorInfo
        {
            get
            {
                return (ColorInfo)GetValue(ColorInfoProperty);
            }
            set
            {
                SetValue(ColorInfoProperty, value);
            }
        }

        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticClearConnectModule clearConnectModule = (RealisticClearConnectModule)d;

            // Only the Fabric enclosure sets a fill here; for any other enclosure the shape keeps
            // whatever fill it already has.
            if (clearConnectModule.EnclosureType == EnclosureType.Fabric)
            {
                // A colour abbreviation of "BL" selects the brush key with the "-BL" suffix; any
                // other abbreviation, or a null ColorInfo, selects the plain brush.
                string resourceBrush = string.Equals(clearConnectModule.ColorInfo?.Abbreviation, "BL") ? "RealisticClearConnectDrawingBrush-BL" : "RealisticClearConnectDrawingBrush";
                clearConnectModule.clearConnect.Fill = clearConnectModule.FindResource(resourceBrush) as DrawingBrush;
            }     
        }

        #endregion
    }
}
