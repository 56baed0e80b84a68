/*
 * Hosts the editable merged-row grid for segmented fixture assignment and scrolls it to a cell on
 * request. The constructor records the UI context and loads the markup, then subscribes to the
 * messenger. The handler passes the event's two indices to the grid.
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
    /// Interaction logic for SegmentedFixtureAssignmentView.xaml
    /// </summary>
    public partial class SegmentedFixtureAssignmentView : UserControl, IView
    {
        public SegmentedFixtureAssignmentView(UIContext uiContext)
        {
            // Set before InitializeComponent, so the UIContext resource entry already exists when
            // the markup loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
            // The filter lets through only events that carry this view's own UI context, so a
            // request raised for another open screen leaves this grid alone.
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<Events.UICommunicationEvent>(this, this.BringCellIntoFocus, QuantumResiUICommunicationType.BringNewSwithLegIntoView, (args) => args.UIContext == this.UIContext);
        }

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
            if (args.Data is object[] data)
            {
                StandaloneQSSwitchLegGrid.BringCellIntoFocus((int)data[0], (int)data[1]);
            }
        }
    }
}
