/*
 * Draws a plain visor-control receiver that has no buttons but can show activation hints. Two
 * independent boolean properties drive it. ShowActivationHints moves the control between the two
 * states of the ActivationStates group declared in its markup, and ShowFullFlash swaps the
 * DrawingBrush on the VCRx rectangle. Both act only through change callbacks, so setting a
 * property to the value it already holds does nothing. The constructor passes the visor-control
 * resource dictionary path to RealisticControlBase before building the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using Belridor.Gulliver.RealisticControls;

namespace Belridor.Gulliver.RealisticControls
{
	/// <summary>
	/// Interaction logic for RealisticVisorControlReceiver.xaml
	/// </summary>
	[TemplateVisualState(Name = "Selected", GroupName = "SelectionStates")]
	[TemplateVisualState(Name = "NotSelected", GroupName = "SelectionStates")]
	public partial class RealisticVisorControlReceiver : RealisticControlBase
	{
		private const string ResourceDictionaryName = @"VisorControl/VisorControlResources.xaml";

		/// <summary>
		/// Construct a display object to represent a visor control programmable object.
		/// </summary>
		public RealisticVisorControlReceiver()
			: base(ResourceDictionaryName)
		{
			InitializeComponent();
		}


		/// <summary>
		/// Dependency property for the ShowActivationHints property.
		/// </summary>
		public static readonly DependencyProperty ShowActivationHintsProperty = DependencyProperty.Register("ShowActivationHints",
																											typeof(bool),
																											typeof(RealisticVisorControlReceiver),
																											new UIPropertyMetadata(false,
																																	new PropertyChangedCallback(ShowActivationHintsChanged)));


		/// <summary>
		/// Gets or sets whether activation hints are shown.
		/// </summary>
		public bool ShowActivationHints
		{
			get { return (bool)GetValue(ShowActivationHintsProperty); }
			set { SetValue(ShowActivationHintsProperty, value); }
		}


		/// <summary>
		/// Show activation hints when the keypad goes into activation mode.
		/// </summary>
		private static void ShowActivationHintsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			RealisticVisorControlReceiver visorControl = ((RealisticVisorControlReceiver)d);

			// The strings passed to GoToState must match the VisualState names in the markup
			// exactly: true picks ShowActivationHintsState and false picks NoActivationHintsState.
			// The default is false and the callback fires only on a change, so a new control is
			// sent to NoActivationHintsState only after hints have been shown once.
			if ((bool)e.NewValue)
			{
				visorControl.GoToState("ShowActivationHintsState");
				return;
			}

			visorControl.GoToState("NoActivationHintsState");
		}


		/// <summary>
		/// Dependency property for the ShowFullFlash property.
		/// </summary>
		public static readonly DependencyProperty ShowFullFlashProperty = DependencyProperty.Register("ShowFullFlash",
																										typeof(bool),
																										typeof(RealisticVisorControlReceiver),
                                                                                                        new UIPropertyMetadata(false,
                                                                                                                                new PropertyChangedCallback(DeviceTypeChanged)));


        /// <summary>
        /// Gets or sets whether the receiver is drawn with the full flash.
        /// </summary>
        public bool ShowFullFlash
        {
            get { return (bool)GetValue(ShowFullFlashProperty); }
            set { SetValue(ShowFullFlashProperty, value); }
        }

        /// <summary>
        /// Updates the receiver image when ShowFullFlash changes.
        /// </summary>
        private static void DeviceTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticVisorControlReceiver visorControl = ((RealisticVisorControlReceiver)d);

            // This is the same swap as in the programmable receiver: true selects the full-flash
            // drawing without text and false the plain receiver drawing. The return keeps the
            // second assignment from running.
            if ((bool)e.NewValue)
            {
                visorControl.VCRx.Fill = visorControl.FindResource("VisorReceiverWithFullFlashWithOutTextDrawingBrush") as DrawingBrush;
                return;
            }

            visorControl.VCRx.Fill = visorControl.FindResource("VisorReceiverDrawingBrush") as DrawingBrush;
        }
    }
}
