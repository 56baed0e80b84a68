/*
 * Code-behind for the popup offering to generate or cancel an automatic sequence of operation for
 * an area template, routing mouse clicks to commands on the
 * GenerateSOOForAreaTemplatePopupViewModel in the DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for GenerateSOOForAreaTemplatePopupView.xaml
    /// </summary>
    public partial class GenerateSOOForAreaTemplatePopupView : System.Windows.Controls.UserControl, Belridor.Gulliver.FloorPlan.Drawing.ICallOutView, IView
    {
        public GenerateSOOForAreaTemplatePopupView()
        {
            InitializeComponent();
        }

        private void Rectangle_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (DataContext as GenerateSOOForAreaTemplatePopupViewModel).GenerateTemplateCommand.Execute(null);
        }

        /// <summary>
        /// The second button reuses the cancel handler, which marks the event handled so it does
        /// not bubble to the control and cancel a second time.
        /// </summary>
        private void Rectangle_MouseLeftButtonUp_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.UserControl_MouseLeftButtonUp(sender, e);
        }

        private void UserControl_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (DataContext as GenerateSOOForAreaTemplatePopupViewModel).CancelTemplateAutoGenerateCommand.Execute(null);
            // Marking the event handled stops it from bubbling further up the visual tree.
            e.Handled = true;
        }

        /// <summary>
        /// Kept for the ICallOutView contract; nothing in this class calls it.
        /// </summary>
        public Func<bool> Close
        {
            get; set;
        }

        /// <summary>
        /// A right-button press anywhere on the control also cancels.
        /// </summary>
        private void UserControl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Right && e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
            {
                (DataContext as GenerateSOOForAreaTemplatePopupViewModel).CancelTemplateAutoGenerateCommand.Execute(null);
            }
        }

        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}
