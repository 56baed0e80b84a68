/*
 * Code-behind for the shade validation detail popup. When its bubble content loads, it finds the
 * enclosing Popup and makes it size its height to the new content. If no Popup is found, nothing
 * is changed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for ShadeValidationDetailPopupView.xaml
    /// </summary>
    public partial class ShadeValidationDetailPopupView : UserControl, IView
    {

        public ShadeValidationDetailPopupView()
        {
            InitializeComponent();
        }

      private void BubbleContentControl_Loaded(object sender, RoutedEventArgs e)
        {
            var myPopUp = UtilityFunctions.FindParent<Belridor.Gulliver.UIFramework.WpfCore.Services.Popup>(this);
            if (myPopUp != null)
            {
                // Assigning Height alone would not change a value that is already Height, so
                // switching to Manual first forces a real change.
                myPopUp.SizeToContent = System.Windows.SizeToContent.Manual;
                myPopUp.SizeToContent = System.Windows.SizeToContent.Height;

            }
        }
    }
}
