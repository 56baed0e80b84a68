/*
 * Shows the zone grid and subscribes to BringNewZoneIntoView messages when constructed. The filter
 * passes only events whose UIContext equals this view's UIContext to BringCellIntoFocus.
 * BringCellIntoFocus reads two integers from the payload and asks the grid to focus that cell.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class ZonesView : UserControl, IView, IUIContextAware
    {
        public ZonesView(UIContext uiContext)
        {
            // This is set before InitializeComponent so that the "UIContext" resource already
            // exists while the markup loads.
            UIContext = uiContext;
            InitializeComponent();

            //Access the generic event messenger and register for the BringNewZoneIntoView event
            CoreInfrastructure.Singleton<ServiceLocator>.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, BringCellIntoFocus, QuantumResiUICommunicationType.BringNewZoneIntoView, delegate(UICommunicationEventArgs args)
            {
                return args.UIContext == this.UIContext;
            }, true);
        }
        /// <summary>
        /// Current uiContext for the view
        /// </summary>
        public UIContext UIContext
        {
            get { return (UIContext)Resources["UIContext"]; }
            private set { Resources["UIContext"] = value; }
        }

        private void BringCellIntoFocus(UIEventArgs args)
        {
            object[] dataSent = ((UIEventArgs<object>)args).Data as object[];

            if (dataSent != null)
            {
                // Both payload entries are unboxed as int, so the sender must put at least two
                // boxed ints in the object array.
                ZoneGrid.BringCellIntoFocus((int)dataSent[0], (int)dataSent[1]);
            }
        }
    }
}
