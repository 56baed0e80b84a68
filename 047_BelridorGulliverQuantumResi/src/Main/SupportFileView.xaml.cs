/*
 * Code-behind for the support-file screen, whose layout holds two checkboxes and two hyperlink
 * text blocks. It exposes the control's DataContext through IView so a composer can attach the
 * view model.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Unity;


namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// Interaction logic for SupportFileView.xaml
    /// </summary>
    public partial class SupportFileView : UserControl, IView
    {
        public SupportFileView()
        {
            InitializeComponent();
        }

        #region Interface implementation
        /// <summary>
        /// Data context of the view.
        /// </summary>
        object IView.DataContext { get { return base.DataContext; } set { base.DataContext = value; } }

        #endregion Interface implementation
    }
}
