/*
 * View for the ballast communication check that shows a busy indicator area. It loads its markup
 * and exposes DataContext through IView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.VerifyBallastCommunication
{
    /// <summary>
    /// Verify ballast communication view interaction logic
    /// </summary>
    public partial class VerifyBallastCommunicationView : UserControl, IView
    {
        /// <summary>
        /// Constructor that initializes the view.
        /// </summary>
        public VerifyBallastCommunicationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit IView member that lets code holding only an IView set the view model on this
        /// control.
        /// </summary>
        object IView.DataContext { get => base.DataContext; set => base.DataContext = value; }
    }
}
