/*
 * Code-behind of the LSI fixture schedule grid. On construction it subscribes to the
 * BringNewFixtureScheduleIntoView UI message, which the view model publishes after adding a
 * fixture, and it moves grid focus to the row and column that message carries.
 */
using System;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.Controls;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for LSIFixtureScheduleView.xaml
    /// </summary>
    public partial class LSIFixtureScheduleView : UserControl, IView
    {
        public LSIFixtureScheduleView()
        {
            this.InitializeComponent();

            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, FocusCellAndBringIntoView, QuantumResiUICommunicationType.BringNewFixtureScheduleIntoView);
        }

        private void FocusCellAndBringIntoView(UIEventArgs args)
        {
            // The payload is expected as an object array of two ints, row then column. A payload
            // that is not an array is ignored, but a different event args type would make this
            // cast throw.
            object[] dataArray = ((UIEventArgs<Object>)args).Data as object[];

            if (dataArray != null)
            {
                this.LSIFixtureScheduleViewDataGrid.FocusCellAndBringIntoView((int)dataArray[0],(int)dataArray[1]);
            }
        }

        #region IView Members
        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
        #endregion
    }
}
