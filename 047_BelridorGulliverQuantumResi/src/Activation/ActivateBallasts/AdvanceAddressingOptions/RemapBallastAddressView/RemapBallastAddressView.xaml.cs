/*
 * Defines the WPF user control for the remap driver address view and a composer that resolves this
 * control through ServiceLocator. The composer passes a RemapBallastAddressViewModel to the base
 * ViewComposer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions.RemapBallastAddressView
{
    /// <summary>
    /// Interaction logic for RemapBallastAddressView.xaml
    /// </summary>
    public partial class RemapBallastAddressView : UserControl,IView
    {
        public RemapBallastAddressView()
        {
            InitializeComponent();
        }


        #region IView Members

        /// <summary>
        /// Setting DataContext through the IView interface sets the control's own DataContext,
        /// which the WPF bindings in the XAML resolve against.
        /// </summary>
        System.Object IView.DataContext
        {
            get
            {
                return base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Class for handling RemapBallastAddress view.
    /// </summary>
    public class RemapBallastAddressViewComposer : ViewComposer
    {
        public RemapBallastAddressViewComposer(RemapBallastAddressViewModel remapBallastAddressViewModel)
            : base(remapBallastAddressViewModel)
        {
        }

        /// <summary>
        /// The view is created through ServiceLocator instead of being constructed directly with
        /// new.
        /// </summary>
        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(RemapBallastAddressView));
        }
    }
}
