/*
 * Shows the switch leg grid, which has a phase control combo box column, and scrolls it to a cell
 * when a matching event arrives. Construction order and the context filter work as in the
 * segmented fixture view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Events = Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for SwitchLegsView.xaml
    /// </summary>
    public partial class SwitchLegsView : UserControl, IView
    {
        public SwitchLegsView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            this.InitializeComponent();
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<Events.UICommunicationEvent>(this, this.BringCellIntoFocus, QuantumResiUICommunicationType.BringNewSwithLegIntoView, (args) => args.UIContext == this.UIContext);
        }

        /// <summary>
        /// Kept in the control's resource dictionary under the key UIContext rather than in a
        /// field, and only this class can set it.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                return (UIContext)this.Resources["UIContext"];
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        private void BringCellIntoFocus(Events.UIEventArgs args)
        {
            // Data that is not an object array is ignored. An array must hold boxed ints in its
            // first two items, otherwise the cast or the index throws.
            if (args.Data is object[] data)
            {
                SwitchLegGrid.BringCellIntoFocus((int)data[0], (int)data[1]);
            }
        }
    }
}
