/*
 * Code-behind for the guest presence detection settings editor. It only loads the XAML layout and
 * is marked as an IView.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System.Windows.Controls;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Interaction logic for GuestPresenceDetectionTemplateSettingView.xaml
    /// </summary>
    public partial class GuestPresenceDetectionTemplateSettingView : UserControl, IView
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="GuestPresenceDetectionTemplateSettingView" /> class.
        /// </summary>
        public GuestPresenceDetectionTemplateSettingView()
        {
            // This creates the named elements from the XAML, so it must run before any of them is
            // used.
            this.InitializeComponent();
        }
    }
}
