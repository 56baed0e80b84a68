/*
 * Hosts the embedded fixture schedule grid and scrolls it to a requested cell when asked. The
 * constructor subscribes to the BringNewFixtureScheduleIntoView UI communication event. The view
 * model publishes that event after adding a fixture, and the handler passes the row and column to
 * the grid's FocusCellAndBringIntoView.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.CommonWpfControls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for SaveAsEmergencyTemplate.xaml
    /// </summary>
    public partial class EcosystemEmbeddedFixtureScheduleView : UserControl, IView
    {
        public EcosystemEmbeddedFixtureScheduleView()
        {
            InitializeComponent();
            // Subscribes once, when the view is built, with this instance's handler.
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, FocusCellAndBringIntoView, QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView);
        }
        
        /// <summary>
        /// Eventhandler for UI Communication Event to bring new Fixture Schedule  into view.
        /// </summary>
        /// <param name="args"> parameters(type of object : Selected Index, column Index) </param>
        private void FocusCellAndBringIntoView(UIEventArgs args)
        {
            // Expects an object array of two boxed ints, row then column; data that is not an
            // array is ignored.
            Object[] data = ((UIEventArgs<object>)args).Data as Object[];
            if (data != null)
            {
                EcosystemFixtureScheduleViewDataGrid.FocusCellAndBringIntoView((int)data[0], (int)data[1]);
            }
        }
    }
}
