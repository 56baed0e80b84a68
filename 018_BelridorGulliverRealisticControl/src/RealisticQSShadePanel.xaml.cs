/*
 * Draws a shade power supply panel as one rectangle. The PowerSupplyType dependency property picks
 * the rectangle's fill brush, and for some types its width. The constructor hands the resource
 * dictionary path to the base class, then InitializeComponent builds the named rectangle. Each
 * later change of the type runs a static callback that swaps the brush by resource key. The
 * callback fires only on a real change, so a panel left at the default type keeps the fill given
 * in markup.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticQSShadePanel : RealisticControlBase
    {
        #region Constructor

        /// <summary>
        /// Relative path of the dictionary that holds the brush keys used in the callback below.
        /// </summary>
        private const string ResourceDictionaryName = "QSShadePanel/QSShadePanelResources.xaml";

        public RealisticQSShadePanel()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }

        #endregion
         
       
        #region DependencyProperty

        public static readonly DependencyProperty PowerSupplyTypeProperty =
        DependencyProperty.Register("PowerSupplyType", typeof(ModelAppearanceType.PowerSupplyType), typeof(RealisticQSShadePanel),
        new FrameworkPropertyMetadata(ModelAppearanceType.PowerSupplyType.NonPowerSupply, FrameworkPropertyMetadataOptions.AffectsRender, PowerSupplyTypeChanged));

        /// <summary>
        /// Gets or sets the power supply type.
        /// </summary>
            public ModelAppearanceType.PowerSupplyType PowerSupplyType
        {
            get { return (ModelAppearanceType.PowerSupplyType)GetValue(PowerSupplyTypeProperty); }
            set { SetValue(PowerSupplyTypeProperty, value); }
        }

        /// <summary>
        /// Returns early for any object that is not this panel, so no other type is touched.
        /// </summary>
        private static void PowerSupplyTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is RealisticQSShadePanel me))
            {
                return;
            }
            // Each case sets the fill as a resource reference, so the brush is resolved by key and
            // follows later changes to that resource. Only two cases set Width. For example,
            // switching to QSShadePanel4021 sets 330, and a later switch to PowerPack keeps 330
            // because that case leaves Width as it was.
            switch ((ModelAppearanceType.PowerSupplyType)e.NewValue)
            {
            case ModelAppearanceType.PowerSupplyType.PowerPack:
                    me.QSShadePanelControl.SetResourceReference(Shape.FillProperty, "Cellular-PowerSupply-Panel-DrawingBrush");
                    break;

			case ModelAppearanceType.PowerSupplyType.QSShadePanel4021:
					me.QSShadePanelControl.Width = 330;
					me.QSShadePanelControl.SetResourceReference(Shape.FillProperty, "ShadesSupply-10PNL-DrawingBrush");
					break;

			case ModelAppearanceType.PowerSupplyType.PowerSupplyThreePortTrim:
                    me.QSShadePanelControl.SetResourceReference(Shape.FillProperty, "QSShadePanel-PowerSupply-DrawingBrush");
                    break;

					case ModelAppearanceType.PowerSupplyType.ThreePortPowerSupply:
						me.QSShadePanelControl.Width = 190;
						me.QSShadePanelControl.SetResourceReference(Shape.FillProperty, "QSShadePowerSupply-30PNL-DrawingBrush");
						break;

					// These two types, and any type without a case, change neither brush nor
					// width, so the previous look stays.
					case ModelAppearanceType.PowerSupplyType.QsPowerSupply30PNL:
					case ModelAppearanceType.PowerSupplyType.QsPowerSupplyWithRoomController:
						break;
			}
		}

		#endregion
	}
}
